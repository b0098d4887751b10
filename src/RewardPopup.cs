/*
 * Shows the brawl reward popup and handles closing it. Opening credits the pending reward coins,
 * fills in the rank and next-brawl texts, and clears the reward data. Closing restores the
 * previous menu and the layer named by layerToExit. ShouldShowPopup reports whether a reward is
 * pending. Opening and closing use a two-frame hidden layout, a scale-in tween, a one-second guard
 * on the current layer, then a timed scale-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class RewardPopup : MonoBehaviour
{
    public static RewardPopup Me;
    public TextTranslator titleGT;
    public TextTranslator message1GT;
    public TextTranslator message2GT;
    public TextMesh coins;
    public GameObject content;
    [HideInInspector]
    public bool isShowed = false;
    private Menus lastMenu;
    /// <summary>
    /// Only "MainMenu", "Game Play" and "Game Over" change the layer in ActivateInputs.
    /// </summary>
    public string layerToExit = "MainMenu";


    #region Main Methods
    void Awake()
    {
        Me = this;
    }

    void Start()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RewardPopupClose");
    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "RewardPopupClose");
    }

    #endregion

    #region For CellConnect1 And CellMine Game

    public void ShowRewardPopup(ButtonEventArgs args)
    {
        ShowScreen();
    }

    public void ShowScreen(string layerToRet = "")
    {
        if (!string.IsNullOrEmpty(layerToRet))
        {
            layerToExit = layerToRet;
        }
        StartCoroutine("ShowScreenCoro");
    }

    IEnumerator ShowScreenCoro()
    {
        // When the GUtility singleton is missing, nothing happens at all: no coins are added and
        // no popup appears.
        if (Singleton<GUtility>.Me != null)
        {
            // Coins are credited on opening, so closing early or stopping the coroutine does not
            // undo or skip the grant.
            Singleton<GUtility>.Me.AddInCoin(BrawlsDataHandler.rewards);
            coins.text = "<color=#26b72cff>+</color>" + BrawlsDataHandler.rewards.ToString();
            InputHandler.inputsEnabled = false;

            isShowed = true;
            lastMenu = Singleton<GUtility>.Me.CurMenu;
            Singleton<GUtility>.Me.CurMenu = Menus.RewardPopup;

            BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));
            Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject> { content });
            content.SetActive(true);

            titleGT.Refresh();
            // Fills placeholders X and Y of the first message with the colored rank and the
            // translated brawl title. Z in the second message gets the current brawl name.
            string[] msg1 = new string[] { "<color=#fc9827ff>" + BrawlsDataHandler.rewardRank.ToString() + "</color>", Translator.GetString("BrawlTitle") };
            string[] keys1 = new string[] { "X", "Y" };
            message1GT.SetKey("BrawlEndWithReward", msg1, keys1);
            message2GT.SetKey("NewBrawlInviteText", "<color=#fc9827ff>" + Translator.GetString(BrawlsDataHandler.GetCurrentBrawlNameKey()) + "</color>", "Z");

            // Reward data is cleared only after every line above has read it.
            BrawlsDataHandler.ClearRewardData();

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject> { content });
            BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));
            bTween.instance.ScaleTo(content.transform, new Vector3(1.0f, 1.0f, 1.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

            yield return StartCoroutine(GameEngine.Wait(.2f));

            Singleton<GUtility>.Me.LastLayer = GameEngine.CurrentLayer;
            GameEngine.CurrentLayer = "RewardPopup";
            // For one second (10 checks, 0.1 s apart), any switch to "MainMenu" is undone, so the
            // popup stays the current layer.
            int counter = 10;
            while (counter-- > 0)
            {
                yield return new WaitForSeconds(0.1f);
                if (GameEngine.CurrentLayer.Equals("MainMenu"))
                {
                    GameEngine.CurrentLayer = "RewardPopup";
                }
            }
        }
    }

    public void RewardPopupClose(ButtonEventArgs args)
    {
        // Cancels the opening coroutine, including its layer guard, before hiding.
        this.StopAllCoroutines();
        StartCoroutine(HideRewardPopup());
    }

    public IEnumerator HideRewardPopup()
    {
        bTween.instance.ScaleTo(content.transform, new Vector3(0.0f, 0.0f, 0.0f), .2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        isShowed = false;
        yield return new WaitForSecondsRealtime(.5f);
        
        // Layer and input come back before CurMenu is restored, the reverse of the order
        // RateMePopup uses.
        ActivateInputs();
        Singleton<GUtility>.Me.CurMenu = lastMenu;
    }

    public bool ShouldShowPopup()
    {
        // True for any positive pending reward count.
        return BrawlsDataHandler.rewards > 0;
    }

    private void ActivateInputs()
    {
        if (layerToExit.Equals("MainMenu") && !GameEngine.CurrentLayer.Equals("MainMenu"))
        {
            GameEngine.CurrentLayer = "MainMenu";
            if (MainMenu.ins != null && !MainMenu.ins.isShowed)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(this, "ShowMainMenu");
            }
        }
        else if (layerToExit.Equals("Game Play"))
        {
            GameEngine.CurrentLayer = "Game Play";
        }
        else if (layerToExit.Equals("Game Over"))
        {
            GameEngine.CurrentLayer = "Game Over";
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowGameOver",
                                                                     GameOverMenu.ins.lastData));
        }

        InputHandler.inputsEnabled = true;
    }

    #endregion

}
