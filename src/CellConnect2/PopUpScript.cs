using System;
using System.Collections;
using GarviZoTranslator;
using UnityEngine;

namespace CellConnect2
{
    /// <summary>
    ///    PopUpScript is a Singleton responsible for managing PopUps in the game. This includes loading,
    ///     showing, hiding, etc.
    /// </summary>
    public class PopUpScript : MonoBehaviour
    {
        /// <summary>
        ///     Singleton for the PopUpScript.
        /// </summary>
        public static PopUpScript Instance;

        /// <summary>
        ///     Reference to the Parent Object of the PopUp.
        /// </summary>
        private GameObject popupParent;

        private GameObject popupBottomParent;

        /// <summary>
        ///     Reference to the Title Text.
        /// </summary>
        private TextMesh Title;

        /// <summary>
        ///     Reference to the Title Text.
        /// </summary>
        private TextMesh TitleBottom;

        /// <summary>
        ///     Reference to the Message Text.
        /// </summary>
        private TextMesh Message;

        /// <summary>
        ///     Reference to the Message Text.
        /// </summary>
        private TextMesh MessageBottom;

        /// <summary>
        ///     Reference to the MessageBig Text.
        /// </summary>
        private TextMesh MessageBig;

        /// <summary>
        ///     Reference to the Tint.
        /// </summary>
        private GameObject Tint;

        /// <summary>
        ///     Reference to the Tint.
        /// </summary>
        private GameObject TintBottom;

        /// <summary>
        ///     Reference to the OkayButton.
        /// </summary>
        private GameObject OkButton;

        /// <summary>
        ///     Reference to the NoButton.
        /// </summary>
        private GameObject NoButton;

        /// <summary>
        ///     Reference to the default params of the popup. This is used when we change
        ///     the popup type to some other type, and want to reset it back to the default. When
        ///     we have the same PopUp for multiple times, it reverts to it's default parameters set
        /// </summary>
        private ParamSet defaultParams;

        /// <summary>
        ///     Bool to indicate if Popup is being Displayed.
        /// </summary>
        public bool IsPopupDisplayed;

        /// <summary>
        ///     The PopUp Type for which we want to display the PopUp.
        /// </summary>
        public PopUpKind popUpType;

        /// <summary>
        ///     This is reference to dictionary created on Editor, so that we can associate a
        ///     typeParam for a particual PopUp Type via Editor.
        /// </summary>
        public TypeParamSetDictionary ParametersSets;

        /// <summary>
        ///     Reference to the Title Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator TitleTT;

        /// <summary>
        ///     Reference to the Message Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator MessageTT;

        /// <summary>
        ///     Reference to the Title Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator TitleBottomTT;

        /// <summary>
        ///     Reference to the Message Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator MessageBottomTT;

        /// <summary>
        ///     Reference to the Okay Button Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator OkButtonTT;

        /// <summary>
        ///     Reference to the No Button Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator NoButtonTT;

        /// <summary>
        ///     Reference to the MessageBig Text Component and TextTranslator Component.
        /// </summary>
        public TextTranslator messageBigTT;

        /// <summary>
        ///     Reference to the background so that we can color it appropriately.
        /// </summary>
        public SpriteRenderer Background;

        /// <summary>
        ///     This is array is used with TextToInsert to replace the string in the message.
        ///     Just fill TextToReplace with the substring you want to replace, and the value to be
        ///     replaced in TextToInsert
        /// </summary>
        public string[] TextToReplace;

        /// <summary>
        ///     This is array is used with TextToReplace to replace the string in the message.
        ///     Just fill TextToReplace with the substring you want to replace, and the value to be
        ///     replaced in TextToInsert
        /// </summary>
        public string[] TextToInsert;

        /// <summary>
        ///     This holds the scale of the Tint, which is like the background for the popup.
        /// </summary>
        private Vector3 TintScale = new Vector3(2.59f, 1.5f, 1f);

        /// <summary>
        ///     This is used to stop the popUp for which it is set, because someone has touched
        ///     on the screen forcefully and we need to hide the popup
        /// </summary>
        private float showPopUpTime = 0f;

        /// <summary>
        ///     Bool to indicate if popup is being hidden.
        /// </summary>
        public bool IsHiding;

        /// <summary>
        ///     The pending auto-hide of the popup shown, which the swap path stops.
        /// </summary>
        private Coroutine hidePopUpCoro;

        /// <summary>
        ///     Counter for the DisplayPopUpCoroutine.
        /// </summary>
        private int counter = 0;

        /// <summary>
        ///     Awake this instance.
        /// </summary>
        private void Awake()
        {
            // The last instance to wake becomes Instance, and the observers are registered for the
            // "PopUpOkayClicked" and "PopUpNoClicked" notifications that the Ok and No buttons
            // post.
            Instance = this;
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PopUpOkayClicked");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PopUpNoClicked");
            // The hierarchy is fixed by name: a "PopUp" child and a "PopUpBottom" child, each with
            // a Tint and a first child holding the texts and buttons. Renaming any of them makes
            // FindChild return null and Awake throw.
            popupParent = transform.FindChild("PopUp").gameObject;
            Title = popupParent.transform.GetChild(0).FindChild("Title").GetComponent<TextMesh>();
            Message = popupParent.transform.GetChild(0).FindChild("Message").GetComponent<TextMesh>();
            MessageBig = popupParent.transform.GetChild(0).FindChild("MessageBig").GetComponent<TextMesh>();
            OkButton = popupParent.transform.GetChild(0).FindChild("OkayButton").gameObject;
            NoButton = popupParent.transform.GetChild(0).FindChild("NoButton").gameObject;
            OkButton.SetActive(false);
            NoButton.SetActive(false);
            Tint = popupParent.transform.FindChild("Tint").gameObject;
            popupBottomParent = transform.FindChild("PopUpBottom").gameObject;
            TitleBottom = popupBottomParent.transform.GetChild(0).FindChild("Title").GetComponent<TextMesh>();
            MessageBottom = popupBottomParent.transform.GetChild(0).FindChild("Message").GetComponent<TextMesh>();
            TintBottom = popupBottomParent.transform.FindChild("Tint").gameObject;

            // The defaults are captured from the scene before any ParamSet is applied, so
            // HidePopUpCoroutine can restore the look after a typed popup has recoloured it.
            defaultParams.titleColor = Title.color;
            defaultParams.messageColor = Message.color;
            defaultParams.backgroundColor = Background.color;
            defaultParams.backgroundScale = Background.transform.localScale;
            // Both popups start hidden, so nothing shows until DisplayPopUp is called.
            popupParent.SetActive(false);
            popupBottomParent.SetActive(false);
        }

        /// <summary>
        /// This mirrors Awake so that the notification centre keeps no observer pointing at a
        /// destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "PopUpOkayClicked");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "PopUpNoClicked");
        }

        /// <summary>
        ///    Displays a Generic Popup.
        /// </summary>
        /// <param name="title">The title for the Popup you would like to Display.</param>
        /// <param name="message">The message for the Popup you would like to Display.</param>
        /// <param name="waittime">The time for which you would like the PopUp to display, before it gets hidden automatically.</param>
        public void DisplayPopUp(string title, string message, float waittime = 4, string costToPassInOk = "0",
            bool OnlyOkayButton = false, bool NoButtons = false, bool BottomPopUp = false)
        {
            // An untyped call made while another popup is showing is dropped, not queued.
            if(IsPopupDisplayed)
                return;

            // The message and big-message texts and keys are cleared so text from the previous
            // popup cannot show in whichever field this one leaves unused.
            MessageBottom.text = string.Empty;
            MessageBig.text = string.Empty;
            MessageTT.key = string.Empty;
            messageBigTT.key = string.Empty;

            // This stops any pending auto-hide or display coroutine and any scheduled final hide,
            // so the new popup is not torn down by the old popup's timers.
            StopAllCoroutines();
            CancelInvoke("HidePopUpCoroutine");
            IsHiding = false;
            IsPopupDisplayed = true;
            StartCoroutine(DisplayPopUpCoroutine(title, message, waittime, costToPassInOk, OnlyOkayButton, NoButtons, BottomPopUp));
        }

        /// <summary>
        ///     Displays a PopUp of the type specefied.
        /// </summary>
        /// <param name="type">The Type of PopUp which we want to be displayed.</param>
        /// <param name="title">The title for the Popup you would like to Display.</param>
        /// <param name="message">The message for the Popup you would like to Display</param>
        /// <param name="waittime">The time for which you would like the PopUp to display, before it gets hidden automatically.</param>
        public void DisplayPopUp(PopUpKind type, string title, string message, float waittime = 4,
            string costToPassInOk = "0", bool OnlyOkayButton = false, bool NoButtons = false, bool BottomPopUp = false)
        {
            // If a popup of a different type is showing, it is swapped for this one after a 1.5
            // second gap. A repeat request for the same type is ignored.
            if (IsPopupDisplayed)
            {
                if (popUpType != type)
                {
                    StartCoroutine(DisplayPopUpCoroutine(type, 1.5f, title, message, waittime, costToPassInOk, OnlyOkayButton, NoButtons, BottomPopUp));
                }
                return;
            }

            MessageBottom.text = string.Empty;
            MessageBig.text = string.Empty;
            MessageTT.key = string.Empty;
            messageBigTT.key = string.Empty;

            StopAllCoroutines();
            CancelInvoke("HidePopUpCoroutine");
            IsHiding = false;
            popUpType = type;
            IsPopupDisplayed = true;
            StartCoroutine(DisplayPopUpCoroutine(title, message, waittime, costToPassInOk, OnlyOkayButton, NoButtons, BottomPopUp));
        }

        /// <summary>
        /// This is the swap path. It stops the old popup's pending auto-hide, resets both popups to
        /// hidden and empty, then waits preWait seconds before showing the new type.
        /// </summary>
        private IEnumerator DisplayPopUpCoroutine(PopUpKind type, float preWait, string title, string message, float waittime = 4,
            string costToPassInOk = "0", bool OnlyOkayButton = false, bool NoButtons = false, bool BottomPopUp = false)
        {
            if (hidePopUpCoro != null)
                StopCoroutine(hidePopUpCoro);
            CancelInvoke("HidePopUpCoroutine");
            IsHiding = false;
            popupParent.SetActive(false);
            popupBottomParent.SetActive(false);
            // IsPopupDisplayed stays false during the preWait gap, so an untyped DisplayPopUp
            // arriving in that window is accepted as well.
            IsPopupDisplayed = false;
            Title.text = string.Empty;
            Message.text = string.Empty;
            TitleBottom.text = string.Empty;
            MessageBottom.text = string.Empty;
            MessageBig.text = string.Empty;
            TitleTT.key = string.Empty;
            MessageTT.key = string.Empty;
            messageBigTT.key = string.Empty;
            TitleBottomTT.key = string.Empty;
            MessageBottomTT.key = string.Empty;
            // An x scale of 0 collapses the tint horizontally, ready for the scale-in tween.
            Tint.transform.localScale = new Vector3(0, TintScale.y, TintScale.z);
            TintBottom.transform.localScale = new Vector3(0, TintScale.y, TintScale.z);
            yield return new WaitForSeconds(preWait);
            popUpType = type;
            IsPopupDisplayed = true;
            StartCoroutine(DisplayPopUpCoroutine(title, message, waittime, costToPassInOk, OnlyOkayButton, NoButtons, BottomPopUp));
        }

        /// <summary>
        ///    This Coroutine is called to display the PopUp.
        /// </summary>
        /// <returns>The coroutine.</returns>
        /// <param name="title">The title for the Popup you would like to Display.</param>
        /// <param name="message">The message for the Popup you would like to Display</param>
        /// <param name="waittime">The time for which you would like the PopUp to display, before it gets hidden automatically.</param>
        private IEnumerator DisplayPopUpCoroutine(string title, string message, float waittime = 4, string costToPassInOk = "0",
            bool OnlyOkayButton = false, bool NoButtons = false, bool BottomPopUp = false)
        {
            // For 0.7 seconds after showing, the tap-to-dismiss in Update is ignored, so the same
            // tap that opened the popup cannot close it at once.
            showPopUpTime = Time.realtimeSinceStartup + 0.7f;
            // Coin-cost popups slide in the CommonScreen elements, and HidePopUp slides them back
            // out.
            if (IsPopupWithCoins())
            {
                TweenObject.StartTheTween(ScreenType.CommonScreen);
            }
            Tint.transform.localScale = new Vector3(0, TintScale.y, TintScale.z);
            // A type without an entry in ParametersSets keeps whatever look is currently applied.
            if (ParametersSets.ContainsKey(popUpType))
            {
                SetupParametersSet(ParametersSets[popUpType]);
            }
            if (!BottomPopUp)
            {
                popupParent.SetActive(true);
            }
            else
            {
                popupBottomParent.SetActive(true);
            }
            // The text is set one short frame after activation, so the TextTranslator components
            // are active when the keys are assigned.
            yield return new WaitForSeconds(0.05f);
            if (!BottomPopUp)
            {
                TitleTT.SetKey(title);
                // With an empty title and Yes/No buttons, the message goes into the larger
                // MessageBig text instead of Message.
                if (string.IsNullOrEmpty(title) && NoButton && !OnlyOkayButton)
                {
                    messageBigTT.SetKey(message, TextToInsert, TextToReplace);
                }
                else
                {
                    MessageTT.SetKey(message, TextToInsert, TextToReplace);
                }
                if (popUpType != PopUpKind.PurchaseFailed && !NoButtons)
                {
                    OkButton.SetActive(true);
                    // The cost string rides on the Ok button's first click event and comes back as
                    // args.Data in PopUpOkayClicked. It must therefore parse as an int once commas
                    // are removed.
                    OkButton.GetComponent<Button>().ClickEvent[0].EventData.Data = costToPassInOk;
                    if (!OnlyOkayButton)
                    {
                        OkButtonTT.SetKey("Yes");
                        // With the No button present, Ok sits at a small x offset from centre. In
                        // Ok-only mode it is centred.
                        OkButton.transform.localPosition = new Vector3(0.006330667f, -0.01f, -0.78f);
                        NoButton.SetActive(true);
                    }
                    else
                    {
                        OkButtonTT.SetKey("ok");
                        OkButton.transform.localPosition = new Vector3(0F, -0.01f, -0.78f);
                        NoButton.SetActive(false);
                    }
                }
                else
                {
                    OkButton.SetActive(false);
                    NoButton.SetActive(false);
                }
                // The tint only scales in after RefreshLang has finished and restored the popup
                // layer.
                yield return StartCoroutine(RefreshLang(true));
                iTween.ScaleTo(Tint, TintScale, 0.1f);
            }
            else
            {
                TitleBottomTT.SetKey(title);
                MessageBottomTT.SetKey(message, TextToInsert, TextToReplace);
                MessageBottom.transform.localPosition = new Vector3(0f, 0f, -0.25f);
                OkButton.SetActive(false);
                NoButton.SetActive(false);
                yield return StartCoroutine(RefreshLang(true));
                iTween.ScaleTo(TintBottom, TintScale, 0.1f);
            }
            Singleton<SFX>.Me.AudioPlaySFX(SFXType.FrameAppear, false);

            // Only tutorial popups and popups without buttons auto-hide after waittime. Popups
            // with buttons stay until a button or a tap closes them.
            if (Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial || NoButtons)
            {
                if (!BottomPopUp)
                {
                    // StopCoroutine by name affects only coroutines started by name. "HidePopUp"
                    // is a method, not a coroutine, so this call does not stop earlier
                    // HidePopUpCoro runs.
                    StopCoroutine("HidePopUp");
                    hidePopUpCoro = StartCoroutine(HidePopUpCoro(waittime, false));
                }
                else
                    hidePopUpCoro = StartCoroutine(HidePopUpCoro(waittime, true));
            }
            if (Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
            {
                switch (GamePlayScriptCellConnect2.Instance.CurrentState) {
                case TutorialStates.PlacedOne:
                    yield break;
                // At this tutorial step, the hand hint is shown and only cells "02", "03" and "13"
                // are left tappable.
                case TutorialStates.RotatedSecondOption:
                    {
                        AnimateHand.Instance.TutorialState = "Rotated";
                        AnimateHand.Instance.Animate();
                        GamePlayScriptCellConnect2.Instance.EnableColliderOfOnlyOneCell(new System.Collections.Generic.List<string> {
                            "02",
                            "03",
                            "13"
                        });
                        yield break;
                    }
                }
            }
            yield break;
        }

        private IEnumerator HidePopUpCoro(float waitTime, bool BottomPopup = false)
        {
            yield return new WaitForSeconds(waitTime);
            HidePopUp(BottomPopup);
        }

        /// <summary>
        /// This returns true only after the 0.7 second guard set in DisplayPopUpCoroutine has
        /// passed.
        /// </summary>
        private bool AllowHidePopUp()
        {
            if (showPopUpTime < Time.realtimeSinceStartup)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     This is called to hide the PopUp.
        /// </summary>
        public void HidePopUp(bool BottomPopup = false)
        {
            // The guard makes repeat calls harmless while a hide is in progress. IsHiding is
            // cleared only in HidePopUpCoroutine, 0.5 seconds later.
            if (IsHiding)
            {
                return;
            }
            IsHiding = true;
            IsPopupDisplayed = false;
            Title.text = string.Empty;
            Message.text = string.Empty;
            TitleBottom.text = string.Empty;
            MessageBottom.text = string.Empty;
            TitleTT.key = string.Empty;
            MessageTT.key = string.Empty;
            TitleBottomTT.key = string.Empty;
            MessageBottomTT.key = string.Empty;
            if (!BottomPopup)
            {
                // The tint collapses over 0.2 seconds. The popup object itself is deactivated 0.5
                // seconds later by HidePopUpCoroutine.
                iTween.ScaleTo(Tint, new Vector3(0, TintScale.y, TintScale.z), 0.2f);
            }
            else
            {
                iTween.ScaleTo(TintBottom, new Vector3(0, TintScale.y, TintScale.z), 0.2f);
            }
            // This check must run before HidePopUpCoroutine resets popUpType to None, otherwise
            // the coin bar would never slide back.
            if (IsPopupWithCoins())
            {
                TweenObject.SendBackTheTween(ScreenType.CommonScreen);
            }
            Invoke("HidePopUpCoroutine", 0.5f);
            if (GamePlayScriptCellConnect2.Instance != null)
            {
                GamePlayScriptCellConnect2.Instance.DisableHands();
            }
        }

        /// <summary>
        /// Despite its name, this is an Invoke target, not a coroutine. It finishes the hide,
        /// restores the default look and advances the tutorial.
        /// </summary>
        private void HidePopUpCoroutine()
        {
            CancelInvoke("HidePopUpCoroutine");
            popupParent.SetActive(false);
            popupBottomParent.SetActive(false);
            if (ParametersSets.ContainsKey(popUpType))
            {
                SetupParametersSet(defaultParams);
            }
            if (Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
            {
                switch (GamePlayScriptCellConnect2.Instance.CurrentState) {
                // After the first tutorial message closes, the second hint is shown, the options
                // are moved in 2 seconds later, and only cell "23" is left tappable. DisplayPopUp
                // is called before popUpType is reset below, so it runs as a new popup.
                case TutorialStates.None:
                    // The substitution arrays are emptied so "helpMsg02" is translated without the
                    // previous popup's replacements.
                    Instance.TextToReplace = new string[0];
                    Instance.TextToInsert = new string[0];
                    Instance.DisplayPopUp(string.Empty, "helpMsg02", 10f);
                    Invoke("ScaleUpOptions", 2f);
                    GamePlayScriptCellConnect2.Instance.CurrentState = TutorialStates.MessageSecondDone;
                    AnimateHand.Instance.Animate();
                    GamePlayScriptCellConnect2.Instance.EnableColliderOfOnlyOneCell(new System.Collections.Generic.List<string> {
                        "23"
                    });
                    break;

                case TutorialStates.TutorialFinished:
                    GamePlayScriptCellConnect2.Instance.EnableAlphaOnCells();
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToMenuFromTutorial");
                    break;
                }
            }
            // Closing the switch-tile select prompt hands control to DragAndMatchScript's
            // selection mode.
            if (popUpType == PopUpKind.SwitchTileSelect)
            {
                DragAndMatchScript.Instance.IsSwitchTileSelectRunning = true;
            }
            IsHiding = false;
            // These resets come last because the steps above still read popUpType and IsHiding.
            popUpType = PopUpKind.None;
        }

        private void ScaleUpOptions()
        {
            OptionsManager.Instance.MoveGeneratedOptionsForTutorial();
        }

        /// <summary>
        /// Each of the three generated options is returned to unit scale. Null slots are skipped.
        /// </summary>
        private void ScaleDownOptions()
        {
            if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[0] != null)
            {
                iTween.ScaleTo(GamePlayScriptCellConnect2.Instance.GeneratedOptions[0], new Vector3(1, 1, 1), 0.4f);
            }
            if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[1] != null)
            {
                iTween.ScaleTo(GamePlayScriptCellConnect2.Instance.GeneratedOptions[1], new Vector3(1, 1, 1), 0.4f);
            }
            if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[2] != null)
            {
                iTween.ScaleTo(GamePlayScriptCellConnect2.Instance.GeneratedOptions[2], new Vector3(1, 1, 1), 0.4f);
            }
        }

        private void Update()
        {
            if (IsPopupDisplayed)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Only these informational types close on any tap. SwitchTileSelect is shown
                    // as the bottom popup, so it hides that one.
                    if (popUpType == PopUpKind.PurchaseFailed || popUpType == PopUpKind.SwitchTileSelect
                                                              || popUpType == PopUpKind.SwitchTilePlace)
                    {
                        if (AllowHidePopUp())
                        {
                            if (popUpType == PopUpKind.SwitchTileSelect)
                            {
                                HidePopUp(true);
                            }
                            else
                            {
                                HidePopUp(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     This is called when clicked on "Ok", depending upon the type, appropriate event is called.
        /// </summary>
        private void PopUpOkayClicked(ButtonEventArgs args)
        {
            // The popup is hidden first, but popUpType is not reset until HidePopUpCoroutine runs
            // 0.5 seconds later, so the switch below still sees the clicked type.
            HidePopUp(false);
            switch (popUpType)
            {
                case PopUpKind.PowerUpMinusFive:
                    // This strips grouping commas from the cost shown on the button, so "1,200"
                    // becomes 1200. Any other non-digit character makes int.Parse throw.
                    int costToGive1 = int.Parse(args.Data.Replace(",", string.Empty));
                    if (Singleton<GUtility>.Me.PProgress.Coins >= costToGive1)
                    {
                        Singleton<GUtility>.Me.PProgress.Coins -= costToGive1;
                        UIButtonsScript.Instance.SetTotalCoins();
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ClearFiveTiles");
                        // Each purchase doubles the next price, so costs of 50, 100, 200 follow
                        // one another.
                        GamePlayScriptCellConnect2.Instance.CurrentFiveTileCost *= 2;
                    }
                    else
                    {
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToStore");
                    }
                    break;
                case PopUpKind.PowerUpNewOptions:
                    int costToGive2 = int.Parse(args.Data.Replace(",", string.Empty));
                    if (Singleton<GUtility>.Me.PProgress.Coins >= costToGive2)
                    {
                        UIButtonsScript.Instance.SetTotalCoins();
                        Singleton<GUtility>.Me.PProgress.Coins -= costToGive2;
                        UIButtonsScript.Instance.SetTotalCoins();
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GenerateOptionSets");
                        GamePlayScriptCellConnect2.Instance.CurrentNewSetsCost *= 2;
                    }
                    else
                    {
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToStore");
                    }
                    break;
                case PopUpKind.SwitchTile:
                    int costToGive3 = int.Parse(args.Data.Replace(",", string.Empty));
                    if (Singleton<GUtility>.Me.PProgress.Coins >= costToGive3)
                    {
                        UIButtonsScript.Instance.SetTotalCoins();
                        Singleton<GUtility>.Me.PProgress.Coins -= costToGive3;
                        UIButtonsScript.Instance.SetTotalCoins();
                        DragAndMatchScript.Instance.StartSwitchTile();
                        GamePlayScriptCellConnect2.Instance.CurrentSwitchTileCost *= 2;
                    }
                    else
                    {
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToStore");
                    }
                    break;
                // Continuing after game over uses the same clear-five-tiles effect and cost
                // counter as the minus-five power-up.
                case PopUpKind.GameOverPopUp:
                    int costToGive4 = int.Parse(args.Data.Replace(",", string.Empty));
                    if (Singleton<GUtility>.Me.PProgress.Coins >= costToGive4)
                    {
                        UIButtonsScript.Instance.SetTotalCoins();
                        Singleton<GUtility>.Me.PProgress.Coins -= costToGive4;
                        UIButtonsScript.Instance.SetTotalCoins();
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ClearFiveTiles");
                        GamePlayScriptCellConnect2.Instance.CurrentFiveTileCost *= 2;
                    }
                    else
                    {
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToStore");
                    }
                    break;
                case PopUpKind.PowerUpUndo:
                    int costToGive5 = int.Parse(args.Data.Replace(",", string.Empty));
                    if (Singleton<GUtility>.Me.PProgress.Coins >= costToGive5)
                    {
                        UIButtonsScript.Instance.SetTotalCoins();
                        Singleton<GUtility>.Me.PProgress.Coins -= costToGive5;
                        UIButtonsScript.Instance.SetTotalCoins();
                        StartCoroutine(GamePlayScriptCellConnect2.Instance.UndoCurrentMove());
                        GamePlayScriptCellConnect2.Instance.CurrentUndoCost *= 2;
                    }
                    else
                    {
                        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "GoToStore");
                    }
                    break;
                case PopUpKind.PowerUpHelp:
                    GamePlayScriptCellConnect2.Instance.CheckMinimumNumberOfOptionToPlace();
                    GamePlayScriptCellConnect2.Instance.HideHands();
                    break;
                default:
                    break;
            }
            // This runs for every Ok click, including non-coin types, and then saves progress.
            GamePlayScriptCellConnect2.Instance.CoinsText.text = "<color=#23B72D>+</color>" + Singleton<GUtility>.Me.PProgress.Coins.ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();

        }

        /// <summary>
        ///     This is always called when clicked on "No", whenever this button is shown on the PopUp.
        /// </summary>
        private void PopUpNoClicked(ButtonEventArgs args)
        {
            HidePopUp(false);
            switch (popUpType)
            {
                // Declining the continue offer ends the game at once. For other types, No only
                // closes the popup.
                case PopUpKind.GameOverPopUp:
                    GamePlayScriptCellConnect2.Instance.CallGameOverNow();
                    break;
            }
        }

        /// <summary>
        ///     This method setups the PopUp with appropriate params.
        /// </summary>
        /// <param name="paramSet">Parameter set for which we need to setup the PopUp.</param>
        private void SetupParametersSet(ParamSet paramSet)
        {
            // Only colours and background scale vary per type. Layout and texts are untouched.
            Title.color = paramSet.titleColor;
            Message.color = paramSet.messageColor;
            Background.color = paramSet.backgroundColor;
            Background.transform.localScale = paramSet.backgroundScale;
        }

        /// <summary>
        ///     Determines whether this PopUp has Coins.
        /// </summary>
        /// <returns><c>true</c> if this instance is popup with coins; otherwise, <c>false</c>.</returns>
        bool IsPopupWithCoins()
        {
            switch (popUpType)
            {
                case PopUpKind.PowerUpMinusFive:
                case PopUpKind.PowerUpNewOptions:
                case PopUpKind.PowerUpUndo:
                case PopUpKind.GameOverPopUp:
                case PopUpKind.SwitchTile:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        ///     This method is also called whenever we run this PopUp, so that localization is done, after our Pop-Up appears.
        ///     We just set the layer to other than our PopUp layer, and then after the invokation of all these
        ///     methods are done, we then re-set it back.
        /// </summary>
        private IEnumerator RefreshLang(bool IsPopup = false)
        {
            // The popup renders on the "NoRender" layer while translations refresh, and the tints
            // are briefly set to full scale. This hides the text relayout for 0.05 seconds, after
            // which the tints collapse and the "10_CHPopup" layer is restored.
            BoardBehaviour.SetLayerOnAll(gameObject, LayerMask.NameToLayer("NoRender"));
            Tint.transform.localScale = TintScale;
            TintBottom.transform.localScale = TintScale;
            TitleTT.Refresh();
            TitleBottomTT.Refresh();
            MessageTT.Refresh();
            MessageBottomTT.Refresh();
            messageBigTT.Refresh();
            OkButtonTT.Refresh();
            NoButtonTT.Refresh();
            yield return new WaitForSeconds(0.05f);
            Tint.transform.localScale = new Vector3(0, TintScale.y, TintScale.z);
            TintBottom.transform.localScale = new Vector3(0, TintScale.y, TintScale.z);
            BoardBehaviour.SetLayerOnAll(gameObject, LayerMask.NameToLayer("10_CHPopup"));
        }

        /// <summary>
        /// Type param set dictionary.
        /// </summary>
        [Serializable]
        public class TypeParamSetDictionary : SerializableDictionaries.SerializableDictionary<PopUpKind, ParamSet>
        {
        }

        /// <summary>
        /// Param set.
        /// </summary>
        [Serializable]
        public struct ParamSet
        {
            public Color titleColor;

            public Color messageColor;

            public Color backgroundColor;

            public Vector3 backgroundScale;
        }
    }
}
