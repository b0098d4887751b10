/*
 * Runs the in-game coin store screen. Awake registers this component with the NotificationCentre
 * under the names of its handlers, and OnDestroy removes the same registrations. OpenStore records
 * the screen it came from in GUtility.LastMenu, hides that screen and animates the store in. It
 * then starts timers that keep the coin total, pack prices and reward video button current.
 * CloseStore hides the store, restores the screen named by LastMenu and cancels those timers.
 * Purchases go to InAppBilling with PurchaseAnswered as the callback, which grants coins or
 * removes ads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class StoreMenu : MonoBehaviour
{
    /// <summary>
    /// Filled on each OpenStore from the TextTranslator components under StoreMenuParentObj, and
    /// each one is refreshed once.
    /// </summary>
    GarviZoTranslator.TextTranslator[] StoreMenuTTrans;

    /// <summary>
    /// Rewritten every 0.25 s by UpdateCoins while the store is open.
    /// </summary>
    public TextMesh StoreCoins;
    /// <summary>
    /// Shown by RefreshVideoButton only while GUtility reports video coins available.
    /// </summary>
    public GameObject RewardAds;
    public TextMesh RewardsAdsValue;

    /// <summary>
    /// Disabled by AdsChange once ads are removed.
    /// </summary>
    public Button RemoveAdsButton;

    public GameObject StoreMenuParentObj;

    /// <summary>
    /// Scaled and punched in by OpenStore, and punched out by HideStore, outside CellConnect2 mode.
    /// </summary>
    public List<GameObject> PumpInOutObjects;

    public static StoreMenu ins = null;

    /// <summary>
    /// Refreshed by UpdatePrices with the store price of the matching INAPP_COINS_ product, or with
    /// an empty string.
    /// </summary>
    public TextTranslator inappMiniPackPrice;
    public TextTranslator inappSmallPackPrice;
    public TextTranslator inappMediumPackPrice;
    public TextTranslator inappBigPackPrice;
    public TextTranslator inappHugePackPrice;

    void Awake()
    {
        // Set to the latest instance before observers are added under names matching this class's
        // handlers; OnDestroy removes the same six names.
        ins = this;
        // Adding observers for store notifications
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenStore");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenStoreButton");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CloseStore");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "HideStore");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "AdsChange");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BuyInApp");
    }

    // Removing the observers for store notifications
    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "OpenStore");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "OpenStoreButton");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "CloseStore");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "HideStore");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "AdsChange");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "BuyInApp");
    }

    private void OnApplicationPause(bool pause)
    {
        // Prices are re-read from PluginManager only on resume, when pause is false.
        if (pause == false)
        {
            UpdatePrices();
        }
    }

    void UpdateCoins()
    {
        // Plain ToString here, while the CellConnect2 label below uses the n0 format with the
        // current locale; e.g. 12345 becomes "12,345" in an English locale.
        StoreCoins.text = Singleton<GUtility>.Me.PProgress.Coins.ToString();

        // Label [ CellConnect2.GamePlayScriptCellConnect2.Instance.CoinsText ] exists in GP screen for CellConnect2 only
        if (Singleton<GUtility>.Me.curMode == GameModes.CellConnect2)
        {
            CellConnect2.GamePlayScriptCellConnect2.Instance.CoinsText.text = Singleton<GUtility>.Me.PProgress.Coins.ToString("n0", Singleton<GUtility>.Me.CurrentLocale);
        }
    }

    public void AdsChange()
    {
        // Runs when the store opens and on each AdsChange notification, including the one
        // PurchaseAnswered posts after a remove-ads purchase.
        if (Singleton<GUtility>.Me.PProgress.IsRemoveAds)
        {
            RemoveAdsButton.SetDisable(true);
        }
        else
        {
            RemoveAdsButton.SetDisable(false);
        }
    }

    /// <summary>
    /// A pack's buy button (product id in Data) goes to billing. Paid: a coin pack adds the coins
    /// the remote settings give it, remove ads turns the ads off. Unpaid: nothing changes and the
    /// player is told.
    /// </summary>
    public void BuyInApp(ButtonEventArgs args)
    {
        InAppBilling.Purchase(args.Data, PurchaseAnswered);
    }

    void PurchaseAnswered(string productId, bool paid)
    {
        // Any unpaid result shows the purchaseFailed message and changes nothing, whatever the
        // product.
        if (!paid)
        {
            Singleton<GUtility>.Me.ShowCustMessage("oops", "purchaseFailed", string.Empty, MessageButtonStyle.OK);
        }
        else if (productId == "INAPP_REMOVE_ADS")
        {
            // The flag is saved at once, and AdsChange is posted so this store's button and any
            // other observer update.
            Singleton<GUtility>.Me.PProgress.IsRemoveAds = true;
            Singleton<GUtility>.Me.SavePProgres(false, true);
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "AdsChange");
        }
        else
        {
            int coins;
            // A pack's coin count is the remote parameter named by its product id. If that
            // parameter is missing or not a number, TryParse leaves coins at 0: e.g. "500" adds
            // 500 but "" adds 0, and InAppSucess is still called.
            int.TryParse(Singleton<GUtility>.Me.GetValvitixRemoteParameter(productId), out coins);
            Singleton<GUtility>.Me.AddInCoin(coins);
            Singleton<GUtility>.Me.InAppSucess(productId);
        }
    }

    public IEnumerator OpenStoreButton(ButtonEventArgs args)
    {
        // OpenStore runs as its own coroutine on this component, so this one ends after one frame
        // without waiting for the store to finish opening.
        StartCoroutine(OpenStore(args));
        yield return null;
    }

    public IEnumerator OpenStore(ButtonEventArgs args)
    {
        // The busy-board check applies only in scenes whose name contains GamePlay; elsewhere the
        // store opens without it.
        if (Application.loadedLevelName.Contains("GamePlay"))//  if is GamePlay Screen
        {
            if (Singleton<BoardBehaviour>.Me.IsMoving)//  if Board is moving
            {
                //Board update message
                Singleton<GUtility>.Me.Alert = AlertType.BoardUpdate;
                Singleton<GUtility>.Me.ShowCustMessage("wait", "boardUpdate", string.Empty, MessageButtonStyle.OK);
                // Leaving here changes no state, so the store stays closed and LastMenu keeps its
                // old value.
                yield break;
            }
        }

        PluginManager.SetGameState(PMGameState.store);
        // The current layer is saved in LastMenu before it becomes Wait; CloseStore picks which
        // screen to restore from this value.
        Singleton<GUtility>.Me.LastMenu = GameEngine.CurrentLayer;
        Singleton<GUtility>.Me.LastLayer = GameEngine.CurrentLayer;
        GameEngine.CurrentLayer = "Wait";

        Singleton<GUtility>.Me.UpdateReplyKitIndicator();

        // Only one branch runs: LastMenu is matched against known screen names, and StoreVia
        // BetScreen is the fallback when none match. Each branch hides the previous screen before
        // the store animates in.
        if (Singleton<GUtility>.Me.LastMenu.Equals("Game Play"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "OutAllGPMenu"));
            Singleton<BoardBehaviour>.Me.FadeOutCells();
            // Game Play switches the camera and tint to CmnMenuBGColor; CloseStore puts back
            // BGColor.
            Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor;
            Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor);
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("Game Over"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "HideGameOver");
            // These waits (0.14 s here, 0.29 s for MainMenu) delay the store's own animation after
            // the hide is posted.
            yield return StartCoroutine(GameEngine.Wait(0.14f));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("MainMenu"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideMainMenu"));
            yield return StartCoroutine(GameEngine.Wait(0.29f));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("BetScreen"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideBetScreen", new ButtonEventArgs()));
            yield return StartCoroutine(GameEngine.Wait(0.14f));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("UnlockExtreme"))
        {
            // The board, its camera and its tint are each checked for null before use on this
            // path.
            if (Singleton<BoardBehaviour>.Me != null)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "OutAllGPMenu"));
                Singleton<BoardBehaviour>.Me.FadeOutCells();
                if (Singleton<BoardBehaviour>.Me.GPCam != null)
                {
                    Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor;
                }

                if (Singleton<BoardBehaviour>.Me.GPBGTint != null)
                {
                    Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor);
                }
            }

            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "HideGameOver");
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideMainMenu", new ButtonEventArgs()));
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideUnlockExtremeModeScreen", new ButtonEventArgs()));
            // Reassigned after the hide notifications so that CloseStore still takes its
            // UnlockExtreme branch.
            Singleton<GUtility>.Me.LastMenu = "UnlockExtreme"; // to set last menu value here again.
            yield return StartCoroutine(GameEngine.Wait(0.14f));
        }
        else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.BetScreen))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideBetScreen", new ButtonEventArgs()));
            yield return StartCoroutine(GameEngine.Wait(0.14f));
        }

        if (Singleton<GUtility>.Me.curMode != GameModes.CellConnect2) // [ Not for CellConnect2 mode]
        {
            // Outside CellConnect2 the fake tint fades in and PumpInOutObjects are scaled;
            // CellConnect2 starts its common-screen tween instead.
            Singleton<GUtility>.Me.FadeInFakeTint(0.05f);
            yield return StartCoroutine(GameEngine.Wait(0.09f));
            Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(PumpInOutObjects);
        }
        else
        {
            CellConnect2.TweenObject.StartTheTween(CellConnect2.ScreenType.CommonScreen);
            // Re-enabled at the end of CloseStore in CellConnect2 mode.
            CellConnect2.GamePlayScriptCellConnect2.Instance.CoinsButton.enabled = false;
        }
        // isOpen must be true before the video coroutine starts, because RefreshVideoButton does
        // nothing while it is false.
        this.isOpen = true;
        StoreMenuParentObj.SetActive(true);
        AdsChange();
        UpdatePrices();
        // Translating
        StoreMenuTTrans = StoreMenuParentObj.transform.GetComponentsInChildren<GarviZoTranslator.TextTranslator>();
        foreach (var item in StoreMenuTTrans)
        {
            item.Refresh();
        }
        // Update Video Button
        StopCoroutine("RefreshVideoButtonCoro");
        // Both calls use the string name because StopCoroutine with a string only stops coroutines
        // started with that string; stopping first keeps a reopened store from running two refresh
        // loops.
        StartCoroutine("RefreshVideoButtonCoro");
        yield return new WaitForEndOfFrame();
        // Prices are read again one frame after the panel becomes active.
        UpdatePrices();
        yield return StartCoroutine(GameEngine.Wait(0.1f));
        // PumpInOutObjects are scaled with ScaleObjTo_0_0_1_forLang just before PunchInObjects
        // animates them in.
        Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(PumpInOutObjects);
        Singleton<GUtility>.Me.FadeOutFakeTint(0.05f);
        yield return StartCoroutine(GameEngine.Wait(0.09f));

        GameEngine.CurrentLayer = "Store";
        Singleton<GUtility>.Me.CurMenu = Menus.Store;
        // Cancelling first keeps a reopened store from stacking a second set of repeats. The
        // repeats run until CloseStore cancels them, even after HideStore alone.
        CancelInvoke("UpdateCoins");
        CancelInvoke("UpdatePrices");
        // Invoked by name, so private methods work here; UpdateCoins runs about four times a
        // second and UpdatePrices about six or seven.
        InvokeRepeating("UpdateCoins", 0f, 0.25f);
        InvokeRepeating("UpdatePrices", 0f, 0.15f);
        yield return StartCoroutine(Singleton<GUtility>.Me.PunchInObjects(PumpInOutObjects, true));
        // Set again after the punch-in, so the layer is Store when OnScreenChange reports the
        // store open.
        GameEngine.CurrentLayer = "Store";
        Singleton<GUtility>.Me.OnScreenChange("Store", "Open");
        Singleton<GUtility>.Me.ShowBannerMenu();
        PluginManager.LogEvent("click_get_coins_button");
    }

    public bool isOpen;
    public void RefreshVideoButton()
    {
        // Returns early once the store is closed, so a call after HideStore leaves the button as
        // it is.
        if (!isOpen)
            return;

        if (Singleton<GUtility>.Me.IsVideoCoinsAvail())
        {
            int coins;
            string fetchCoins = Singleton<GUtility>.Me.GetValvitixRemoteParameter("GAME_REWARD_VIDEO");
            // A missing or non-numeric GAME_REWARD_VIDEO parameter shows "+0"; e.g. "25" shows
            // "+25".
            if (!int.TryParse(fetchCoins, out coins))
            {
                coins = 0;
            }

            RewardsAdsValue.text = "+" + coins;
            RewardAds.SetActive(true);
        }
        else
        {
            RewardAds.SetActive(false);
        }
    }

    IEnumerator RefreshVideoButtonCoro()
    {
        // Refreshes every 2 s until stopped by name in OpenStore or HideStore, or by
        // StopAllCoroutines in CloseStore.
        while (true)
        {
            RefreshVideoButton();
            yield return new WaitForSeconds(2f);
        }
    }

    public void UpdatePrices()
    {
        // Offline, every label is cleared instead of showing a price.
        if (GameEngine.IsInternetConnection())
        {
            var p = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_MINI");
            // A price of "0" shows as an empty label; e.g. "4.99" is shown as it is.
            inappMiniPackPrice.Refresh(p == "0" ? string.Empty : p);

            p = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_SMALL");
            inappSmallPackPrice.Refresh(p == "0" ? string.Empty : p);

            p = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_MEDIUM");
            inappMediumPackPrice.Refresh(p == "0" ? string.Empty : p);

            p = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_BIG");
            inappBigPackPrice.Refresh(p == "0" ? string.Empty : p);

            p = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_HUGE");
            inappHugePackPrice.Refresh(p == "0" ? string.Empty : p);
        }
        else
        {
            string p = string.Empty;
            inappMiniPackPrice.Refresh(p);
            inappSmallPackPrice.Refresh(p);
            inappMediumPackPrice.Refresh(p);
            inappBigPackPrice.Refresh(p);
            inappHugePackPrice.Refresh(p);
        }
    }

    public IEnumerator HideStore(ButtonEventArgs args)
    {
        // isOpen goes false first so the video refresh stops acting at once.
        isOpen = false;
        StopCoroutine("RefreshVideoButtonCoro");
        GameEngine.CurrentLayer = "Wait";
        if (Singleton<GUtility>.Me.curMode != GameModes.CellConnect2) // [ Not for CellConnect2 mode]
        {
            // Outside CellConnect2 the objects are punched out, then after 0.2 s scaled with
            // ScaleObjTo_0_0_1_forLang; CellConnect2 tweens the common screen back instead.
            yield return StartCoroutine(Singleton<GUtility>.Me.PunchOutObjects(PumpInOutObjects, 0, 0.1f, 0));
            yield return StartCoroutine(GameEngine.Wait(0.2f));
            Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(PumpInOutObjects);
        }
        else // For CellConnect2 mode
        {
            CellConnect2.TweenObject.SendBackTheTween(CellConnect2.ScreenType.CommonScreen);
        }
        // The panel is deactivated only after the exit animation has finished.
        StoreMenuParentObj.SetActive(false);
    }

    public IEnumerator CloseStore(ButtonEventArgs args)
    {
        // HideStore is awaited fully before the previous screen is restored.
        yield return StartCoroutine(HideStore(args));

        // The 0.04 s pause is skipped when LastMenu contains FreeCoin.
        if (!Singleton<GUtility>.Me.LastMenu.Contains("FreeCoin"))
        {
            yield return StartCoroutine(GameEngine.Wait(0.04f));
        }

        if (Singleton<GUtility>.Me.LastMenu.Equals("Game Play"))
        {
            // Game Play restores BGColor, returns CurrentLayer to LastMenu and sets the gameplay
            // state, reversing what OpenStore changed.
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "InRegularMenu"));

            if (Singleton<BoardBehaviour>.Me != null)
            {
                Singleton<BoardBehaviour>.Me.FadeInCells();
                if (Singleton<BoardBehaviour>.Me.GPCam != null)
                {
                    Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.BGColor;
                }

                if (Singleton<BoardBehaviour>.Me.GPBGTint != null)
                {
                    Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.BGColor);
                }
            }

            PluginManager.SetGameState(PMGameState.gameplay);
            GameEngine.CurrentLayer = Singleton<GUtility>.Me.LastMenu;
            Singleton<GUtility>.Me.CurMenu = Menus.GamePlay;
            if (Singleton<ScreenPowerUps>.Me != null)
            {
                Singleton<ScreenPowerUps>.Me.ShowScreenIfActivated();
            }

        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("Game Over"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "BackToGameOver", true));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("MainMenu"))
        {
            PluginManager.SetGameState(PMGameState.main_menu);
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowMainMenu"));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("BetScreen"))
        {
            PluginManager.SetGameState(PMGameState.main_menu);
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowBetScreen", new ButtonEventArgs()));
        }
        else if (Singleton<GUtility>.Me.LastMenu.Equals("UnlockExtreme"))
        {
            if (Singleton<BoardBehaviour>.Me != null)
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "InRegularMenu"));
                Singleton<BoardBehaviour>.Me.FadeInCells();
                if (Singleton<BoardBehaviour>.Me.GPCam != null)
                {
                    Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.BGColor;
                }

                if (Singleton<BoardBehaviour>.Me.GPBGTint != null)
                {
                    Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.BGColor);
                }
            }

            PluginManager.SetGameState(PMGameState.main_menu);
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowUnlockExtremeModeScreen", new ButtonEventArgs()));
        }
        else if (Singleton<GUtility>.Me.StoreVia.Equals(StoreOrigan.BetScreen))
        {
            // Reached only when LastMenu matched none of the screens above; it returns to the
            // multiplayer screen.
            PluginManager.SetGameState(PMGameState.main_menu);
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowMultiplayer", new ButtonEventArgs()));
        }

        if (Singleton<GUtility>.Me.curMode == GameModes.CellConnect2) // [ For CellConnect2 mode]
        {
            // CellConnect2 gets CallStoreBack and its coins button back, reversing what OpenStore
            // disabled.
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "CallStoreBack", new ButtonEventArgs()));
            CellConnect2.GamePlayScriptCellConnect2.Instance.CoinsButton.enabled = true;
        }
        Singleton<GUtility>.Me.OnScreenChange("Store", "Closed");
        Singleton<GUtility>.Me.UpdateReplyKitIndicator();
        // The coin and price repeats started in OpenStore end here.
        CancelInvoke("UpdateCoins");
        CancelInvoke("UpdatePrices");
        Singleton<BGSound>.Me.ResumeBGMusic();
        // Stops every coroutine this component started, including an OpenStore still in progress
        // and the video refresh loop.
        StopAllCoroutines();
    }
}
