/*
 * Drives the game's screen flow and power-up prompts in response to named notifications that Awake
 * registers with NotificationCentre and OnDestroy removes. Most handlers first check IsPopup and
 * do nothing while a popup, the restart dialog or disabled input holds the screen. They then save
 * progress, tween the other screens away, wait, refresh translated text through RefreshLang and
 * tween the target screen in. Origin flags record whether the store or free-coins screen was
 * opened from gameplay or game over, so the matching back handler can return there. Sound handlers
 * keep the mute flags in PProgress and the button sprites in step, and SetTotalCoins animates the
 * coin label to the stored total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine.Notifications;
using IxlaVel.Gaming.Engine;

namespace CellConnect2
{
    public class UIButtonsScript : MonoBehaviour
    {
        #region Field Region

        /// <summary>
        /// Set to the component whose Awake ran last; SetMainMenuAdsNSettings and SwitchMode reach
        /// members through it rather than through this.
        /// </summary>
        public static UIButtonsScript Instance;

        public GameObject PowerUpMinusFiveButton,
                          PowerUpNewOptionsButton,
                          PowerUpSwitchTileButton;
        public Animator PowerUpMinusFiveButtonAnimator,
                        PowerUpNewOptionsButtonAnimator,
                        PowerUpSwitchTileButtonAnimator;
        /// <summary>
        /// Replaced in Awake by the scene object named "PowerUpTint", so any Inspector value here
        /// is overwritten.
        /// </summary>
        public GameObject PowerUpTint;
        public SpriteRenderer LangFlag;

        /// <summary>
        /// Each translator array under these headers is handed to RefreshLang for its own screen.
        /// The three switch-mode translators are also refreshed one by one in SwitchMode after the
        /// mode flips.
        /// </summary>
        [Header("MainMenu Tranlation fields"), Space(10f)]
        public TextTranslator[] MainMenuTTs;
        public GameObject MoreGames;
        public GameObject ReplyKitVideo;

        [Header("Store Tranlation fields"), Space(10f)]
        public TextTranslator[] StoreTTs;
        public TextMesh[] StoreReward, StoreCost;

        [Header("Free Coin Tranlation fields"), Space(10f)]
        public TextTranslator[] GetFreeTTs;

        [Header("Facebook Bribe Settings"), Space(5f)]
        public Transform FBLikeThumb;
        public Vector2 FBLikeThumbLocalY;
        public GameObject FBBribeGroup;
        public TextMesh FBBribeAmount;
        public TextTranslator FBBribeAmountTT;

        [Header("Twitter Bribe Settings"), Space(5f)]
        public Transform TwitterBird;
        public Vector2 TwitterBirdLocalY;
        public GameObject TwitterBribeGroup;
        public TextMesh TwitterBribeAmount;
        public TextTranslator TwitterBribeAmountTT;

        [Header("Video Bribe Settings"), Space(5f)]
        public Transform WatchVideo;
        public Vector2 WatchVideoLocalY;
        public GameObject VideoBribeGroup;
        public TextMesh VideoBribeAmount;
        public TextTranslator VideoBribeAmountTT;

        [Header("Language Tranlation fields"), Space(10f)]
        public TextTranslator[] LanguageTTs;

        [Header("InGame Setting Tranlation fields"), Space(10f)]
        public TextTranslator SettingSwitchMode;
        public TextTranslator[] SettingTTs;

        [Header("Gameplay Tranlation fields"), Space(10f)]
        public TextTranslator GameplaySwitchMode;

        [Header("GameOver Tranlation fields"), Space(10f)]
        public TextTranslator GameOverSwitchMode, EarnedCoinTT;
        public TextTranslator[] GameOverTTs;

        [Header("Popup Tranlation fields"), Space(10f)]
        public TextTranslator[] PopupTTs;

        /// <summary>
        /// In each of these arrays, index 0 is the audible icon and index 1 the muted icon. Start
        /// and the three sound handlers pick by that rule, so every array needs both entries.
        /// </summary>
        public Sprite []SoundSprites = new Sprite[2];
        public Sprite []SoundSpritesSettings = new Sprite[2];
        public Sprite []MusicSpritesSettings = new Sprite[2];

        /// <summary>
        /// Origin flags are set when leaving for the store or free-coins screen and cleared by the
        /// back handler that uses them; if none is set, the back handler only hides its own screen.
        /// IsStoreFromGameOver is public, so code outside this class can read or reset it too.
        /// </summary>
        bool IsStoreFromGamePlay, IsGetCoinsFromGameOver;
        public bool IsStoreFromGameOver;
        TextMesh tmEarnedCoins;

        /// <summary>
        /// Gate checked by most handlers. During the tutorial it always reports false, so those
        /// handlers run even with input off. Otherwise it is true while input is disabled,
        /// PopUpScript shows a popup or RestartGamePopup reports itself shown.
        /// </summary>
        public static  bool IsPopup
        {
            get
            {
                if (Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial)
                {
                    return false;
                }
                return !InputHandler.inputsEnabled || PopUpScript.Instance.IsPopupDisplayed || RestartGamePopup.Me.IsShowed();
            }
        }

        #endregion

        // Use this for initialization
        void Awake()
        {
            // Assigned in Awake so that other scripts can reach this component through Instance
            // from their own Start.
            Instance = this;

            // Each name is spelled exactly like a handler method below. OnDestroy removes this
            // same list, so a name added or dropped here must be changed there as well.
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CallGamePlaySettings");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GamePlaySettingsBack");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SoundButton");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SFXButton");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "MusicButton");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GoToStore");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CallStoreBack");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GoToLang");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ChangeLang");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CallLangBack");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SwitchMode");            
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RestartGame");            
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "PlayAgain");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GoToGameOver");            
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartClassicMode");            
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "StartExtremeMode");            
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GoToMenuFromTutorial");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GetFreeCoins");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GetCoinsBack");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ClearFiveTilesPopUp");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GenerateOptionSetsPopUp");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SwitchTileButtonPopUp");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GoToMenu");
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "UndoButtonPopUp");

            // GameObject.Find returns only active objects, so the tint must be active in the scene
            // when this Awake runs. It is then hidden until FadeInPowerUpTint(true) turns it on.
            PowerUpTint = GameObject.Find("PowerUpTint");
            PowerUpTint.SetActive(false);

        }

        /// <summary>
        /// Mirrors the Awake list name for name, removing every registration this component made.
        /// </summary>
        void OnDestroy()
        {
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "CallGamePlaySettings");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GamePlaySettingsBack");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "SoundButton");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "SFXButton");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "MusicButton");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GoToStore");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "CallStoreBack");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GoToLang");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "ChangeLang");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "CallLangBack");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "SwitchMode");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "RestartGame");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "PlayAgain");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GoToGameOver");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "StartClassicMode");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "StartExtremeMode");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GoToMenuFromTutorial");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GetFreeCoins");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GetCoinsBack");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "ClearFiveTilesPopUp");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GenerateOptionSetsPopUp");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "SwitchTileButtonPopUp");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GoToMenu");
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "UndoButtonPopUp");
        }

        /// <summary>
        /// Sets both sound buttons from the saved state at load. They show the audible icon if
        /// either effects or music is on, and the muted icon only when both are muted. Example:
        /// IsMute true and IsMuteBackgroundMusic false gives SoundSprites[0].
        /// </summary>
        void Start()
        {
            if (!Singleton<GUtility>.Me.PProgress.IsMute || !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic)
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
            }
            else
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
            }
        }

        #region API Region

        /// <summary>
        /// Refreshes one screen's translated text behind a short fake tint. The tint fades in over
        /// 0.1 s and the code waits 0.14 s, forces the screen's scale on and refreshes each
        /// translator. It then waits 0.1 s, forces the scale off, fades the tint out and waits 0.14
        /// s, about 0.38 s in all. Callers yield on it, so the screen they tween in afterwards
        /// already shows the current language.
        /// </summary>
        public IEnumerator RefreshLang(ScreenType screen)
        {

            // Screens without a case keep this empty array, so they still get the tint and scale
            // steps but no text refresh.
            TextTranslator[] translators = new TextTranslator[0];
            switch (screen)
            {
                case ScreenType.MainMenuScreen:
                    translators = MainMenuTTs;
                    break;
                case ScreenType.SettingsScreen:
                    translators = SettingTTs;
                    break;
                case ScreenType.StoreScreen:
                    translators = StoreTTs;
                    break;
                case ScreenType.GetFreeCoins:
                    translators = GetFreeTTs;
                    break;
                case ScreenType.GameOverScreen:
                    translators = GameOverTTs;
                    break;
                case ScreenType.GamePlay:
                    // Gameplay has a single translator, wrapped in a one-element array so the loop
                    // below needs no special case.
                    translators = new TextTranslator[1] { GameplaySwitchMode };
                    break;
                case ScreenType.Localization:
                    translators = LanguageTTs;
                    break;
                case ScreenType.Popup:
                    translators = PopupTTs;
                    break;
            }

            Singleton<GUtilityForCellConnect2>.Me.FadeInFakeTint(0.1f);
            yield return new WaitForSeconds(0.14f);
            TweenObject.ForceScale(screen, true);
            foreach(TextTranslator tt in translators) {
                tt.Refresh();
            }
            yield return new WaitForSeconds(0.1f);
            TweenObject.ForceScale(screen, false);
            Singleton<GUtilityForCellConnect2>.Me.FadeOutFakeTint(0.1f);
            yield return new WaitForSeconds(0.14f);
        }

        /// <summary>
        /// Called by CallLangBack after the main menu tweens back in: shows the flag of the
        /// language now in use and hides the banner.
        /// </summary>
        public void SetMainMenuAdsNSettings()
        {
            Instance.ChangeFlag();			
			Singleton<GUtility>.Me.HideBanner();
        }

        public void SetGameOverAdsNSetting()
        {
            // The banner is hidden on every game over, whether or not the interstitial below is
            // shown.
            Singleton<GUtility>.Me.HideBanner();

            // An interstitial is shown only when the best score of the mode played differs from
            // the current score, so a game that just set or equalled the best skips the ad.
            if((Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreClassic : Singleton<GUtilityForCellConnect2>.Me.PProgress.BestScoreExtreme) != GamePlayScriptCellConnect2.Instance.CurrentScore)
            {
                Singleton<GUtility>.Me.ShowInterstitial();
            }
        }

        /// <summary>
        /// Shows the in-game banner in normal play and hides banners during the tutorial.
        /// StartClassicMode, StartExtremeMode, PlayAgain, SwitchMode and GoToMenuFromTutorial call
        /// it once gameplay has started tweening in.
        /// </summary>
        public void SetGamePlayAdsNSettings()
        {
            if (Singleton<GUtilityForCellConnect2>.Me != null && ((!Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial) ))
            {
				Singleton<GUtility>.Me.ShowBannerGame();
            }
            else
            {
                PluginManager.HideBanner();
            }
        }

        /// <summary>
        /// Fades the power-up tint to 30% opacity over 0.3 s, or back to fully transparent over the
        /// same time. Fading in activates the object first because Awake leaves it inactive. Fading
        /// out leaves it active at alpha 0.
        /// </summary>
        public void FadeInPowerUpTint(bool fade)
        {
            if (fade)
            {
                PowerUpTint.SetActive(true);
            }

            iTween.FadeTo(PowerUpTint, fade ? 0.30f : 0.0f, 0.30f);

        }

        #endregion

        #region Helper Region

        /// <summary>
        /// Opens the confirmation for the clear-tiles power-up once enough tiles qualify. A cell
        /// qualifies when it has a linked object whose first child's sprite-font text has at most
        /// two characters, e.g. "8" or "64" but not "128". Classic needs 5 such cells and Extreme
        /// 10; with fewer, the notEnoughTiles popup is shown instead.
        /// </summary>
        void ClearFiveTilesPopUp()
        {
            if (IsPopup)
            {
                return;
            }
            List<GamePlayCell> clearableTiles = new List<GamePlayCell>();
            for (int i = 0; i < GamePlayScriptCellConnect2.Instance.GeneratedCells.Count; i++)
            {
                for (int j = 0; j < GamePlayScriptCellConnect2.Instance.GeneratedCells[i].Count; j++)
                {
                    if (GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].LinkedObject != null && GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text.Length <= 2)
                    {
                        clearableTiles.Add(GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j]);
                    }
                }
            }
            // Example: in Extreme with 7 qualifying cells, 7 < 10, so the player gets the
            // notEnoughTiles popup and no cost is shown.
            if (clearableTiles.Count < (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 5 : 10))
            {
                PopUpScript.Instance.popUpType = PopUpKind.Normal;
                // Empty arrays, so replacement text set for an earlier popup is not reused in this
                // one.
                PopUpScript.Instance.TextToReplace = new string[] { };
                PopUpScript.Instance.TextToInsert = new string[] { };
                PopUpScript.Instance.DisplayPopUp("notEnoughTiles", "notEnoughTile", 0, "0", true, false, false);
                return;
            }


            PopUpScript.Instance.popUpType = PopUpKind.PowerUpMinusFive;
            // X takes the cost and Y the tile count. The cost is formatted with "n0" in the
            // current locale for display, e.g. 2500 becomes "2,500" with comma grouping.
            // DisplayPopUp also receives the plain ToString form, "2500".
            PopUpScript.Instance.TextToReplace = new string[] { "X", "Y" };
            PopUpScript.Instance.TextToInsert = new string[] { GamePlayScriptCellConnect2.Instance.CurrentFiveTileCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale), Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? "5" : "10" };
            PopUpScript.Instance.DisplayPopUp("clearTile", "clearPowerConfirm", 0, GamePlayScriptCellConnect2.Instance.CurrentFiveTileCost.ToString(), false, false, false);
        }

        /// <summary>
        /// Uses the same qualifying-cell test as ClearFiveTilesPopUp but needs only one such cell.
        /// With none, it returns without any popup, so the button press has no visible effect.
        /// </summary>
        void SwitchTileButtonPopUp()
        {
            if (IsPopup)
            {
                return;
            }
            List<GamePlayCell> movableTiles = new List<GamePlayCell>();
            for (int i = 0; i < GamePlayScriptCellConnect2.Instance.GeneratedCells.Count; i++)
            {
                for (int j = 0; j < GamePlayScriptCellConnect2.Instance.GeneratedCells[i].Count; j++)
                {
                    if (GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].LinkedObject != null && GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].LinkedObject.transform.GetChild(0).GetComponent<exSpriteFont>().text.Length <= 2)
                    {
                        movableTiles.Add(GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j]);
                    }
                }
            }
            if (movableTiles.Count <= 0)
            {
                return;
            }
            PopUpScript.Instance.popUpType = PopUpKind.SwitchTile;
            PopUpScript.Instance.TextToReplace = new string[] { "X" };
            PopUpScript.Instance.TextToInsert = new string[] { GamePlayScriptCellConnect2.Instance.CurrentSwitchTileCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale) };
            PopUpScript.Instance.DisplayPopUp("placeTile", "placePowerConfirm", 0, GamePlayScriptCellConnect2.Instance.CurrentSwitchTileCost.ToString(), false, false, false);
        }

        /// <summary>
        /// Has no board condition: apart from the IsPopup gate, it always asks to confirm the
        /// new-options power-up, priced at CurrentNewSetsCost.
        /// </summary>
        void GenerateOptionSetsPopUp()
        {
            if (IsPopup)
            {
                return;
            }
            PopUpScript.Instance.popUpType = PopUpKind.PowerUpNewOptions;
            PopUpScript.Instance.TextToReplace = new string[] { "X" };
            PopUpScript.Instance.TextToInsert = new string[] { GamePlayScriptCellConnect2.Instance.CurrentNewSetsCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale) };
            PopUpScript.Instance.DisplayPopUp("genNewOption", "genPowerConfirm", 0, GamePlayScriptCellConnect2.Instance.CurrentNewSetsCost.ToString(), false, false, false);
        }

        /// <summary>
        /// Needs at least three entries in UndoOptions; with a count of 2 or fewer, it returns at
        /// once and nothing is shown.
        /// </summary>
        void UndoButtonPopUp()
        {
            if (IsPopup || GamePlayScriptCellConnect2.Instance.UndoOptions.Count < 3)
            {
                return;
            }
            PopUpScript.Instance.popUpType = PopUpKind.PowerUpUndo;
            PopUpScript.Instance.TextToReplace = new string[] { "X" };
            PopUpScript.Instance.TextToInsert = new string[] { GamePlayScriptCellConnect2.Instance.CurrentUndoCost.ToString("n0", Singleton<GUtility>.Me.CurrentLocale) };
            PopUpScript.Instance.DisplayPopUp("useUndo", "enoughCoinsUndoPowerX", 0, GamePlayScriptCellConnect2.Instance.CurrentUndoCost.ToString(), false, false, false);
        }

        /// <summary>
        /// Closes the options through HideOptionsWithDelay(3) and opens the restart dialog for this
        /// game. IsPopup reads that dialog's IsShowed, so other gated handlers are held back while
        /// the dialog is open.
        /// </summary>
        void RestartGame()
        {
            if (IsPopup)
            {
                return;
            }
            Singleton<GUtilityForCellConnect2>.Me.HideOptionsWithDelay(3);
            RestartGamePopup.Me.ShowScreen(RestartGamePopup.eGameType.CellConnect2);
        }

        /// <summary>
        /// Starts a fresh game in the current mode. Only that mode's saved board and options are
        /// reset to empty lists, so the other mode's saved game survives. The reset is written out
        /// by SavePProgres further down.
        /// </summary>
        public IEnumerator PlayAgain()
        {
            if (IsPopup)
            {
                yield break;
            }
            GamePlayScriptCellConnect2.DestroyOptionsPresent();

            if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
            {
                Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardClassic = new List<List<int>>();
                Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic = new List<OptionProperties>();
            }
            else
            {
                Singleton<GUtilityForCellConnect2>.Me.PProgress.SavedBoardExtreme = new List<List<int>>();
                Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme = new List<OptionProperties>();
            }
            
            // Not yielded on: this coroutine goes on at once, and the 0.3 s wait below comes
            // before the board is reactivated and rebuilt.
            StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(false));
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
            // GeneratedOptions is indexed 0 to 2 here and in GoToStore, CallStoreBack and
            // GoToMenu, so it must hold at least three slots. Empty slots are skipped.
            for (int i = 0; i < 3; i++)
            {
                if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[i] != null)
                {
                    GameObject.Destroy(GamePlayScriptCellConnect2.Instance.GeneratedOptions[i]);
                }
            }
            yield return new WaitForSeconds(0.3f);
            GamePlayScriptCellConnect2.Instance.BoardParent.SetActive(true);
            // The mode stays as it was; the branch rewrites the mode label to match, e.g. Extreme
            // keeps Extreme and shows "Extreme".
            if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Extreme)
            {
                Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Extreme;
                GamePlayScriptCellConnect2.Instance.ModeText.text = "Extreme";
            }
            else
            {
                Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Classic;
                GamePlayScriptCellConnect2.Instance.ModeText.text = "Classic";
            }
            TweenObject.SendBackTheTween(ScreenType.GameOverScreen);
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
            TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            TweenObject.SendBackTheTween(ScreenType.StoreScreen);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            GamePlayScriptCellConnect2.Instance.CreateNewGrid();
            yield return new WaitForSeconds(0.5f);
            // The text refresh finishes before progress is saved and gameplay tweens in, and
            // CurMenu is set only after that.
            yield return StartCoroutine(RefreshLang(ScreenType.GamePlay));
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.StartTheTween(ScreenType.GamePlay);
            Singleton<GUtility>.Me.CurMenu = Menus.CellConnect2GamePlay;
            SetGamePlayAdsNSettings();

        }

        /// <summary>
        /// Saves first, clears every other screen, then waits 2 s in Classic or 3 s in Extreme
        /// before the game-over text is refreshed and its screen tweens in. SetGameOverAdsNSetting
        /// then decides on the interstitial. There is no IsPopup gate here.
        /// </summary>
        IEnumerator GoToGameOver()
        {
          
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.SendBackTheTween(ScreenType.GamePlay);
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
            TweenObject.SendBackTheTween(ScreenType.StoreScreen);
			TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 2f : 3f);
            yield return StartCoroutine(RefreshLang(ScreenType.GameOverScreen));
            TweenObject.StartTheTween(ScreenType.GameOverScreen);
            SetGameOverAdsNSetting();            
        }

        /// <summary>
        /// Sets Classic first, before any wait, so every later step of this coroutine runs with
        /// that mode. The disposal is yielded on, so CreateNewGrid runs only once it has completed.
        /// </summary>
        IEnumerator StartClassicMode()
        {

            Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Classic;
			TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(RefreshLang(ScreenType.GamePlay));
            TweenObject.StartTheTween(ScreenType.GamePlay);
            // A board left for the language screen is cleared first; it was saved on the way out.
            GamePlayScriptCellConnect2.DestroyOptionsPresent();
            yield return StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(false));
            GamePlayScriptCellConnect2.Instance.CreateNewGrid();
			SetGamePlayAdsNSettings();


        }

        /// <summary>
        /// Differs from StartClassicMode in two ways: it saves progress before the mode changes,
        /// and it skips RefreshLang. Gameplay therefore tweens in with whatever text its translator
        /// already shows.
        /// </summary>
        IEnumerator StartExtremeMode()
        {
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Extreme;
             TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            yield return new WaitForSeconds(0.5f); 
            TweenObject.StartTheTween(ScreenType.GamePlay);
            GamePlayScriptCellConnect2.DestroyOptionsPresent();
            yield return StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(false));
            GamePlayScriptCellConnect2.Instance.CreateNewGrid();
			SetGamePlayAdsNSettings();
        }

        /// <summary>
        /// An iterator, so its body runs only when enumerated, as through StartCoroutine; calling
        /// it directly runs nothing.
        /// </summary>
        IEnumerator CallGamePlaySettings()
        {
            if (IsPopup)
            {
                yield break;
            }
            Singleton<GUtilityForCellConnect2>.Me.ShowOptions();
        }


        /// <summary>
        /// SwitchMode also starts this when the settings screen is active, so the IsPopup gate
        /// applies there too.
        /// </summary>
        IEnumerator GamePlaySettingsBack()
        {
            if (IsPopup)
            {
                yield break;
            }


            Singleton<GUtilityForCellConnect2>.Me.HideOptions();
        }

        /// <summary>
        /// Toggles effects and music together. If either is audible, both become muted; only when
        /// both are already muted are both unmuted. Example: effects muted and music on gives both
        /// muted. The menu icons then follow the combined state and the settings icons follow each
        /// flag. The options close after HideOptionsWithDelay(3) before progress is saved.
        /// </summary>
        void SoundButton()
        {
            if (IsPopup)
            {
                return;
            }            
            if (!Singleton<GUtility>.Me.PProgress.IsMute || !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic)
            {
                Singleton<GUtility>.Me.PProgress.IsMute = true;
                Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic = true;
            }
            else
            {
                Singleton<GUtility>.Me.PProgress.IsMute = false;
                Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic = false;
            }

            if (!Singleton<GUtility>.Me.PProgress.IsMute || !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic)
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
            }
            else
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
            }
            GameObject.Find("uiTexSoundSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMute == false ? SoundSpritesSettings[0] :SoundSpritesSettings[1]);
            GameObject.Find("uiTexMusicSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic == false ? MusicSpritesSettings[0] : MusicSpritesSettings[1]);
            Singleton<GUtilityForCellConnect2>.Me.HideOptionsWithDelay(3);
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
        }

        /// <summary>
        /// Flips only the effects flag and redraws all four icons by the same rules as SoundButton.
        /// The main buttons show the muted icon only if music is also muted.
        /// </summary>
        void SFXButton()
        {
            Singleton<GUtility>.Me.PProgress.IsMute = !Singleton<GUtility>.Me.PProgress.IsMute;

            if (!Singleton<GUtility>.Me.PProgress.IsMute || !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic)
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
            }
            else
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
            }
            GameObject.Find("uiTexSoundSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMute == false ? SoundSpritesSettings[0] : SoundSpritesSettings[1]);
            GameObject.Find("uiTexMusicSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic == false ? MusicSpritesSettings[0] : MusicSpritesSettings[1]);
        }

        /// <summary>
        /// Music counterpart of SFXButton: flips IsMuteBackgroundMusic and redraws the icons the
        /// same way.
        /// </summary>
        void MusicButton()
        {
            Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic = !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic;
            if (!Singleton<GUtility>.Me.PProgress.IsMute || !Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic)
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[0];
            }
            else
            {
                GameObject.Find("btnSoundGamePlay").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
                GameObject.Find("btnSoundMenu").GetComponent<SpriteRenderer>().sprite = SoundSprites[1];
            }
            GameObject.Find("uiTexSoundSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMute == false ? SoundSpritesSettings[0] : SoundSpritesSettings[1]);
            GameObject.Find("uiTexMusicSettings").GetComponent<SpriteRenderer>().sprite = (Singleton<GUtility>.Me.PProgress.IsMuteBackgroundMusic == false ? MusicSpritesSettings[0] : MusicSpritesSettings[1]);
        }

        /// <summary>
        /// Opens the store. From gameplay, the board and option objects are deactivated rather than
        /// destroyed, so CallStoreBack can reactivate them; from game over, only the flag is set.
        /// Every other screen is sent back and the store text is refreshed. The engine layer is set
        /// to "Store", and an OpenStore notification is posted after the store tween starts.
        /// </summary>
        IEnumerator GoToStore()
        {
            if (IsPopup)
            {
                yield break;
            }

            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();

            // From any other screen, neither flag is set, so CallStoreBack will only hide the
            // store.
            if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.GamePlay)
            {
                IsStoreFromGamePlay = true;
                GamePlayScriptCellConnect2.Instance.BoardParent.SetActive(false);
                for (int i = 0; i < 3; i++)
                {
                    if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[i] != null)
                    {
                        GamePlayScriptCellConnect2.Instance.GeneratedOptions[i].SetActive(false);
                    }
                }
             
            }
            else if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.GameOverScreen)
            {
                IsStoreFromGameOver = true;
            }
            TweenObject.SendBackTheTween(ScreenType.GamePlay);
            TweenObject.SendBackTheTween(ScreenType.GameOverScreen);
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
			TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            TweenObject.SendBackTheTween(ScreenType.GetFreeCoins);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(RefreshLang(ScreenType.StoreScreen));
            GameEngine.CurrentLayer = "Store";
            TweenObject.StartTheTween(ScreenType.StoreScreen);
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "OpenStore", new ButtonEventArgs()));
        }

        /// <summary>
        /// Returns to where the store was opened from. It checks the gameplay flag before the
        /// game-over one and clears whichever it uses. Returning to gameplay restarts
        /// CheckForMatches on the restored board.
        /// </summary>
        IEnumerator CallStoreBack()
        {
            if (IsPopup)
            {
                yield break;
            }

            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.SendBackTheTween(ScreenType.StoreScreen);
            yield return new WaitForSeconds(0.5f);

            if (IsStoreFromGamePlay)
            {
                IsStoreFromGamePlay = false;
                Singleton<GUtility>.Me.CurMenu = Menus.CellConnect2GamePlay;
                GamePlayScriptCellConnect2.Instance.BoardParent.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[i] != null)
                    {
                        GamePlayScriptCellConnect2.Instance.GeneratedOptions[i].SetActive(true);
                    }
                }
                TweenObject.StartTheTween(ScreenType.GamePlay);
                // Started, not yielded on, so this coroutine ends while the match check keeps
                // running.
                StartCoroutine(GamePlayScriptCellConnect2.Instance.CheckForMatches());                
            }
            else if (IsStoreFromGameOver)
            {
                // The game-over path restores the engine layer that GoToStore replaced with
                // "Store"; the gameplay path leaves the layer as it is.
                GameEngine.CurrentLayer = "Game Over";
                Singleton<GUtility>.Me.CurMenu = Menus.GameOver;
                IsStoreFromGameOver = false;
                TweenObject.StartTheTween(ScreenType.GameOverScreen);
            }
        }

        /// <summary>
        /// Opens the free-coins screen after saving, remembering the origin only when it is game
        /// over. The game-over screen is left out of the screens sent back here.
        /// </summary>
        IEnumerator GetFreeCoins()
        {
            if (IsPopup)
            {
                yield break;
            }
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.GameOverScreen)
            {
                IsGetCoinsFromGameOver = true;
            }
            TweenObject.SendBackTheTween(ScreenType.GamePlay);
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
			TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
			TweenObject.SendBackTheTween(ScreenType.StoreScreen);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(RefreshLang(ScreenType.GetFreeCoins));
            TweenObject.StartTheTween(ScreenType.GetFreeCoins);
        }

        /// <summary>
        /// Hides the free-coins screen. Only when it was opened from game over does it bring game
        /// over back and clear the flag; from any other origin, this handler tweens no screen in.
        /// </summary>
        IEnumerator GetCoinsBack()
        {
            if (IsPopup)
            {
                yield break;
            }
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.SendBackTheTween(ScreenType.GetFreeCoins);
            yield return new WaitForSeconds(0.5f);
            if (IsGetCoinsFromGameOver)
            {
                IsGetCoinsFromGameOver = false;
                TweenObject.StartTheTween(ScreenType.GameOverScreen);
            }
        }
        public void SetBribes()
        {
            SetFBBribe();
            SetTwitterBribe();
            SetRewardAds();
        }
        public void SetReplyKitShareButton()
        {    
        }

        /// <summary>
        /// Shows the more-games button only when GUtility reports more games available. Each call
        /// also hides the button again when they are not.
        /// </summary>
        public void SetMoreGames()
        {
            if (Singleton<GUtility>.Me.IsValvitixMoreGameAvail())
            {
                MoreGames.SetActive(true);
            }
            else
            {
                MoreGames.SetActive(false);
            }
        }

        public void SetFBBribe()
        {
            
        }

        public void SetTwitterBribe()
        {

        }

        
        public void SetRewardAds()
        {
           
        }

        #region Language

        /// <summary>
        /// SaveBoard runs before the main menu tweens out. The language list's text is refreshed
        /// before it tweens in.
        /// </summary>
        IEnumerator GoToLang()
        {
            if (IsPopup)
            {
                yield break;
            }
            GamePlayScriptCellConnect2.Instance.SaveBoard();
            TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(RefreshLang(ScreenType.Localization));
            TweenObject.StartTheTween(ScreenType.Localization);
        }

        /// <summary>
        /// Saves, hides the language list, refreshes the main menu text in the chosen language,
        /// tweens the menu in and then updates the flag and banner. ChangeLang also starts it
        /// directly, and the IsPopup check runs again there.
        /// </summary>
        IEnumerator CallLangBack()
        {
            if (IsPopup)
            {
                yield break;
            }
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(RefreshLang(ScreenType.MainMenuScreen));
            TweenObject.StartTheTween(ScreenType.MainMenuScreen);
            SetMainMenuAdsNSettings();
        }

        /// <summary>
        /// Takes the language from the name of the pressed button's GameObject. Each language
        /// button must therefore be named exactly as the language identifier passed to UseLanguage,
        /// which is also the flag sprite name ChangeFlag loads. Progress is saved and the button
        /// strings and flag are updated before the menu is shown again.
        /// </summary>
        void ChangeLang(ButtonEventArgs args)
        {
            if (IsPopup)
            {
                return;
            }
            string language = args.Container.name;
            GarviZoTranslator.Translator.UseLanguage(language);
            Translator.UseLanguage(language);
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            Singleton<GUtility>.Me.UpdateButtonStrings();
            ChangeFlag();
            Singleton<GUtility>.Me.GetCurrentLocale();

			// Rebuilt with CurrentLocale after GetCurrentLocale has run, e.g. 12000 coins as
			// "12,000" with comma grouping. It uses the same colour-tag prefix that SetTotalCoins
			// strips before parsing.
			GamePlayScriptCellConnect2.Instance.CoinsText.text = "<color=#23B72D>+</color>" + Singleton<GUtility>.Me.PProgress.Coins.ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
			StartCoroutine(CallLangBack());
        }

        /// <summary>
        /// Loads the sprite at "LangFlag/" plus the language in use from a Resources folder.
        /// Resources.Load returns null when no sprite exists at that path, so a missing flag blanks
        /// the renderer. An unset LangFlag is skipped.
        /// </summary>
        public void ChangeFlag()
        {
            string flag = "LangFlag/" + GarviZoTranslator.Translator.usedLanguage;
            Sprite spFlag = Resources.Load<Sprite>(flag);
            if (LangFlag != null)
            {
                LangFlag.sprite = spFlag;
            }
        }

        #endregion

        IEnumerator SwitchMode()
        {
            // Refused while tiles are joining, as GoToMenu is: a merge cut off by the new board leaves the game busy.
            if (IsPopup || GamePlayScriptCellConnect2.Instance.IsJoiningTiles)
            {
                yield break;
            }
            // Options are removed and progress is saved before the wait. If the settings screen is
            // open, its back handler is started so the overlay closes alongside.
            GamePlayScriptCellConnect2.DestroyOptionsPresent();
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
			 if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.SettingsScreen)
			 {
				 StartCoroutine(GamePlaySettingsBack());
			 }
            // The gameplay camera stays off from here until the new grid exists, so the old board
            // is not rendered while it is torn down.
            GamePlayScriptCellConnect2.Instance.GamePlayCamera.enabled = false;

            yield return new WaitForSeconds(0.3f);
            StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(false));
            // Example: Classic becomes Extreme with the label "Extreme"; any other mode becomes
            // Classic. The switch-mode translators are refreshed right after the flip, before the
            // grid is built.
            if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic)
            {
                Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Extreme;
                GamePlayScriptCellConnect2.Instance.ModeText.text = "Extreme";
            }
            else
            {
                Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Classic;
                GamePlayScriptCellConnect2.Instance.ModeText.text = "Classic";
            }
            Instance.SettingSwitchMode.Refresh();
            Instance.GameOverSwitchMode.Refresh();
            Instance.GameplaySwitchMode.Refresh();
            GamePlayScriptCellConnect2.Instance.CreateNewGrid();
            GamePlayScriptCellConnect2.Instance.GamePlayCamera.enabled = true;

            TweenObject.SendBackTheTween(ScreenType.GameOverScreen);
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
            TweenObject.SendBackTheTween(ScreenType.MainMenuScreen);
            TweenObject.SendBackTheTween(ScreenType.StoreScreen);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(RefreshLang(ScreenType.GamePlay));
            TweenObject.StartTheTween(ScreenType.GamePlay);
            SetGamePlayAdsNSettings();
        }

        /// <summary>
        /// Leaves for the home screen, refused while IsJoiningTiles is set, and saves the board
        /// before the options are destroyed. From gameplay, the cells are disposed with true. From
        /// settings, the camera is turned off, settings hidden, the board activated, option objects
        /// destroyed and the cells disposed with false. Every path past the gate ends by posting
        /// GoToHome.
        /// </summary>
        IEnumerator GoToMenu()
        {
            if (IsPopup ||GamePlayScriptCellConnect2.Instance.IsJoiningTiles)
            {
                yield break;
            }
            GamePlayScriptCellConnect2.Instance.SaveBoard();
            
            GamePlayScriptCellConnect2.DestroyOptionsPresent();

            if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.GamePlay)
            {
                StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(true));
            }
            else if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.SettingsScreen)
            {
                GamePlayScriptCellConnect2.Instance.GamePlayCamera.enabled = false;

                TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
                GamePlayScriptCellConnect2.Instance.BoardParent.SetActive(true);
                for (int i = 0; i < 3; i++)
                {
                    if (GamePlayScriptCellConnect2.Instance.GeneratedOptions[i] != null)
                    {
                        GameObject.Destroy(GamePlayScriptCellConnect2.Instance.GeneratedOptions[i]);
                    }
                }
                StartCoroutine(GamePlayScriptCellConnect2.Instance.DisposeAndDestroyCurrentCells(false));
            }
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "GoToHome", new ButtonEventArgs()));
        }

        /// <summary>
        /// Ends the tutorial. IsTutorial is cleared and saved first, which lets IsPopup report
        /// popups again and makes SetGamePlayAdsNSettings show the game banner at the end. The wait
        /// is 2 s or 3 s by the mode before the mode is forced to Classic. All cells are then
        /// enabled and gameplay tweens in. There is no IsPopup check here.
        /// </summary>
        IEnumerator GoToMenuFromTutorial()
        {
            Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial = false;
            Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
            TweenObject.SendBackTheTween(ScreenType.SettingsScreen);
            TweenObject.SendBackTheTween(ScreenType.GameOverScreen);
            TweenObject.SendBackTheTween(ScreenType.StoreScreen);
            TweenObject.SendBackTheTween(ScreenType.Localization);
            yield return new WaitForSeconds(Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? 2f : 3f);
            Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode = GamePlayModes.Classic;
            yield return new WaitForSeconds(0.1f);
            GamePlayScriptCellConnect2.Instance.EnableAllCells();

            TweenObject.StartTheTween(ScreenType.GamePlay);
            SetGamePlayAdsNSettings();
        }

        /// <summary>
        /// Writes the earned coins into EarnedCoinTT, replacing both "X" and "x" with the amount
        /// rounded up and padded by a space on each side, e.g. 12.2 becomes " 13 ".
        /// </summary>
        void AnimateEarnedScore(float val)
        {
            string paddedAmount = " " + Mathf.CeilToInt(val).ToString("n0", Singleton<GUtility>.Me.CurrentLocale) + " ";
            EarnedCoinTT.textToReplace = new string[2] { "X" , "x"};
            EarnedCoinTT.textToInsert = new string[2] { paddedAmount, paddedAmount };
            EarnedCoinTT.Refresh();            
        }

        /// <summary>
        /// Animates the coin label toward PProgress.Coins over 0.5 s. Progress is saved with the
        /// award panel update straight away, before the animation has finished.
        /// </summary>
        public void SetTotalCoins()
        {
            // Stays 0 when parsing fails, since TryParse then sets its out value to 0, so the
            // count starts from zero.
            float shownCoins = 0;
            // The coins text carries a colour-tag prefix and locale group separators, so the
            // prefix is dropped and the number read in that locale; the tween then counts from
            // the shown value.
            float.TryParse(GamePlayScriptCellConnect2.Instance.CoinsText.text.Replace("<color=#23B72D>+</color>", string.Empty), System.Globalization.NumberStyles.Number, Singleton<GUtility>.Me.CurrentLocale, out shownCoins);
            // The value tween is attached to the coins text object, but onupdatetarget sends each
            // step to AnimateTotalCoins on this gameObject. Example: a label of "+1,200" and 1,500
            // stored coins count from 1200 to 1500.
            iTween.ValueTo(GamePlayScriptCellConnect2.Instance.CoinsText.gameObject, iTween.Hash("from", shownCoins, "to", Singleton<GUtility>.Me.PProgress.Coins, "time", 0.5f, "onupdate", "AnimateTotalCoins", "onupdatetarget", gameObject, "oncompletetarget", gameObject));
            Singleton<GUtility>.Me.SavePProgres(updateAwardPanel : true);
        }

        /// <summary>
        /// Rounds each step up, e.g. 1349.3 shows as "1,350" with comma grouping. The same text
        /// goes to CoinsText and to the object named tmCoinsGamePlay, which is looked up by name on
        /// every update.
        /// </summary>
        void AnimateTotalCoins(float val)
        {
            GamePlayScriptCellConnect2.Instance.CoinsText.text = "<color=#23B72D>+</color>" + Mathf.CeilToInt(val).ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
            GameObject.Find("tmCoinsGamePlay").GetComponent<TextMesh>().text = "<color=#23B72D>+</color>" + Mathf.CeilToInt(val).ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
        }

        #endregion
    }
}
