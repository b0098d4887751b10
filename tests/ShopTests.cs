/*
 * Drives the store, free coins, settings, language and extreme-unlock screens through the engine's
 * test runtime, as a player would. Each test clicks objects by name, lets simulated time pass,
 * then checks the current layer, label texts and the progress data held by GUtility. The
 * constructor resets the runtime and the static flags these screens read, then loads the main menu
 * and waits for it. Every test therefore starts on the main menu with purchases set to fail. The
 * tests share static engine state, so the class sits in the Engine collection, whose tests xUnit
 * runs one at a time.
 */
using System;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;
using static Play;

/// <summary>The store, free coins, settings, language picker, unlock-extreme screen and classic/extreme board,
/// driven from the main menu as a player would.</summary>
[Collection("Engine")]
public class ShopTests
{
    public ShopTests()
    {
        // Reset comes before the flags are set, so each test starts from English text, extreme
        // locked and unpaid purchases, whatever an earlier test left.
        Runtime.Reset();
        GarviZoTranslator.Translator.UseLanguage("English");
        ModeManager.IsExtremeTemporaryUnlocked = false;
        InAppBilling.PayNext = false;
        Runtime.LoadScene("MainMenu");
        Runtime.Run(3f);
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
    }

    /// <summary>
    /// Shortcut to the shared GUtility singleton, which holds the progress data that the screens
    /// read and write.
    /// </summary>
    private static GUtility GU { get { return Singleton<GUtility>.Me; } }

    [Fact]
    public void StoreOpensFromTheMainMenuWithThePackPricesAndClosesBackToIt()
    {
        Click("OpenStoreButtonMainMenu");

        Assert.Equal("Store", GameEngine.CurrentLayer);
        string price = PluginManager.GetInappPriceWithoutSpecialCharacters("INAPP_COINS_HUGE");
        // The pack button shows the price with special characters stripped, so the expected text
        // is built the same way.
        Assert.Equal(price, Text("StoreMenuParent/Panel/INAPP_COINS_HUGE/Label"));
        Assert.Equal(GU.PProgress.Coins.ToString(), Text("StoreMenuParent/Panel/StoreCoins"));

        Click("CloseStore");
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
        // Closing hides only the inner StoreMenuParent; StoreMenu itself can still be found.
        Assert.False(GameObject.Find("StoreMenu").transform.Find("StoreMenuParent").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("OpenStoreButtonMainMenu"));
    }

    [Fact]
    public void UnpaidPurchaseAddsNoCoinsAndSaysSo()
    {
        int coins = GU.PProgress.Coins;
        Click("OpenStoreButtonMainMenu");

        // PayNext is still false from the constructor, so this purchase fails.
        Click("INAPP_COINS_BIG");

        Assert.Equal(coins, GU.PProgress.Coins);
        Assert.Equal("Custom Popup", GameEngine.CurrentLayer);
        Assert.Equal(GarviZoTranslator.Translator.GetString("purchaseFailed"), Text("CustPopup/Message"));
        Click("CustomPopupOK");
        Assert.Equal("Store", GameEngine.CurrentLayer);
    }

    [Fact]
    public void PaidPackAddsItsCoinsAndPaidRemoveAdsTurnsTheStoreButtonOff()
    {
        int coins = GU.PProgress.Coins;
        Click("OpenStoreButtonMainMenu");

        // PayNext is set again before each purchase, so both the coin pack and remove-ads go
        // through paid.
        InAppBilling.PayNext = true;
        Click("INAPP_COINS_MINI");
        InAppBilling.PayNext = true;
        Click("RemoveAds");

        // The coins gained equal the pack's remote parameter, parsed as an integer.
        Assert.Equal(coins + int.Parse(GU.GetValvitixRemoteParameter("INAPP_COINS_MINI")), GU.PProgress.Coins);
        Assert.True(GU.PProgress.IsRemoveAds);
        // Pressing RemoveAds once it is owned leaves the store showing and opens no popup.
        Click("RemoveAds");
        Assert.Equal("Store", GameEngine.CurrentLayer);
    }

    [Fact]
    public void FreeCoinsVideoWaitsOutItsCooldownAndThenSaysNoVideoIsReady()
    {
        // The last reward is set VideoRewardTime hours ago plus 30 minutes, so 30 minutes of
        // cooldown remain. After the load time the timer reads 0:29:ss.
        GU.PProgress.LastVideoReward = DateTime.UtcNow.AddHours(-GU.VideoRewardTime).AddMinutes(30);
        Click("OpenStoreButtonMainMenu");
        Click("ShowFreeCoinMenu");

        Assert.Equal("FreeCoin", GameEngine.CurrentLayer);
        Assert.StartsWith("0:29:", Text("GetVideoReward/VRewardTimer"));
        Assert.Equal("", Text("GetVideoReward/VRewardDetail"));

        // Moving the last reward back by exactly the cooldown ends it. Running 0.6 s then lets the
        // screen refresh its texts.
        GU.PProgress.LastVideoReward = DateTime.UtcNow.AddHours(-GU.VideoRewardTime);
        Runtime.Run(0.6f);
        Assert.Equal("Get 50 Coins", Text("GetVideoReward/VRewardDetail"));
        Click("GetVideoReward");
        Assert.Equal(GarviZoTranslator.Translator.GetString("videoNotAvailable"), Text("CustPopup/Message"));

        Click("CustomPopupOK");
        Click("CloseFreeCoinMenu");
        Assert.Equal("MainMenu", GameEngine.CurrentLayer);
    }

    [Fact]
    public void SoundAndMusicTogglesAreSavedInProgress()
    {
        Click("ShowSettingMenu");
        Click("Sound");
        Click("Music");

        // Reloading the progress checks that the toggles were saved, not only changed in memory.
        // The reload must also report success.
        Assert.True(GU.LoadPProgres());
        Assert.True(GU.PProgress.IsMute);
        Assert.True(GU.PProgress.IsMuteBackgroundMusic);
        Assert.Equal("Sound off", Text("Sound/Label"));
    }

    [Fact]
    public void TutorialReplaysFromTheSettings()
    {
        Click("ShowSettingMenu");
        // Only 0.1 s is run, yet the gameplay scene is already loaded, with the tutorial flagged
        // as started from the options.
        Click("ReplayTutorial", 0.1f);

        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.True(GU.IsTutorailFromOption);
        Assert.Equal(GameModes.Classic, GU.curMode);
    }

    [Fact]
    public void LanguageButtonSwitchesTheShownTextsAndTheFlagAndIsSaved()
    {
        Click("ShowSettingMenu");
        Click("ShowLangMenu");

        // Three seconds give the picker time to close and the texts time to be re-translated.
        Click("French", 3f);

        Assert.Equal("Settings", GameEngine.CurrentLayer);
        Assert.Equal(GarviZoTranslator.Translator.GetString("settingsTitle"), Text("SettingMenuParent/Panel/Title"));
        // Both the translator's string and the literal French text are checked, so the title must
        // really be in French.
        Assert.Equal("Réglages", Text("SettingMenuParent/Panel/Title"));
        Assert.Equal("LangFlag/French", GameObject.Find("ShowLangMenu/Flag").GetComponent<SpriteRenderer>().sprite.name);
        // Progress is reloaded, so the language check reads the saved value.
        GU.LoadPProgres();
        Assert.Equal("French", GU.PProgress.UserLang);
    }

    [Fact]
    public void UnlockingExtremeWithCoinsTakesThemAndStartsExtreme()
    {
        // Exactly 20 coins above the unlock cost, so the cost is proved by what remains
        // afterwards.
        GU.PProgress.Coins = ModeManager.Me.CoinsToUnlockExtreme + 20;
        ScreenExtremeMode.Me.ShowScreen("MainMenu");
        Runtime.Run(0.5f);
        // Only the coin option is used; the video variant of the screen is not shown.
        Assert.Null(GameObject.Find("ExtremeModeScreenVideo"));

        // Within a second of opening: until extreme's scene loads, the hidden screen does not take the layer back.
        Click("ExtremeModeScreenUseCoins", 0f);
        // Polls frame by frame, at most 10 frames, while the main-menu scene is still loaded. On
        // each of those frames the layer must remain MainMenu.
        for (int i = 0; i < 10 && Application.loadedLevelName == "MainMenu"; i++)
        {
            Assert.Equal("MainMenu", GameEngine.CurrentLayer);
            Runtime.Frame();
        }
        Runtime.Run(1f);

        Assert.Equal(20, GU.PProgress.Coins);
        Assert.True(ModeManager.IsExtremeTemporaryUnlocked);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        // Extreme play runs as GameModes.Challenge.
        Assert.Equal(GameModes.Challenge, GU.curMode);
    }

    [Fact]
    public void TooFewCoinsForExtremeLeadToTheStoreAndBackToTheUnlockScreen()
    {
        // One coin short, so the purchase is refused and the store is offered instead.
        GU.PProgress.Coins = ModeManager.Me.CoinsToUnlockExtreme - 1;
        ScreenExtremeMode.Me.ShowScreen("MainMenu");
        Runtime.Run(0.5f);

        Click("ExtremeModeScreenUseCoins");
        Assert.Equal(ModeManager.Me.CoinsToUnlockExtreme - 1, GU.PProgress.Coins);
        Click("CustomPopupYes", 2f);
        Assert.Equal("Store", GameEngine.CurrentLayer);

        Click("CloseStore", 2f);
        // Closing the store returns to the unlock screen, not to the main menu, and extreme stays
        // locked.
        Assert.Equal("UnlockExtreme", GameEngine.CurrentLayer);
        Assert.True(ScreenExtremeMode.Me.isShowed);
        Assert.False(ModeManager.IsExtremeTemporaryUnlocked);
    }

    [Fact]
    public void ModeBoardArrowsSwitchPagesEachShowingOnlyItsMode()
    {
        Click("MainMenuRightArrow");
        Assert.Equal("Extreme", Text("ChooseModeBoard/Title"));
        Assert.NotNull(GameObject.Find("ChooseModeBoard/Boards/ExtremeLocked"));
        // While extreme is locked, its page shows the locked board and no start button.
        Assert.Null(GameObject.Find("StartExtremeMode"));

        Click("MainMenuLeftArrow");
        Assert.Equal("Classic", Text("ChooseModeBoard/Title"));
        Assert.Null(GameObject.Find("ChooseModeBoard/Boards/ExtremeUnlocked"));
        Click("StartClassicMode", 0.5f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(GameModes.Classic, GU.curMode);
    }

    private static void PlayClassic()
    {
        // Turning off the tutorial lets classic mode start straight into play. Three seconds let
        // the board load.
        GU.PProgress.IsTutorial = false;
        GU.StartClassicMode();
        Runtime.Run(3f);
    }

    [Fact]
    public void PauseShowsThePauseBoardAndAPressResumes()
    {
        PlayClassic();
        // Sending the app to the background and back leaves the game paused, with the pause board
        // waiting for a tap.
        Runtime.Pause(true);
        Runtime.Pause(false);
        Runtime.Run(0.5f);
        Assert.True(PauseBoard.IsGamePaused);
        Assert.Equal("Tap to resume", Text("PauseBoard/Resume"));

        Click("PauseBoard/Background");
        Assert.False(PauseBoard.IsGamePaused);
        Assert.Null(GameObject.Find("PauseBoard/Resume"));
    }

    [Fact]
    public void StoreOpensFromTheGameHudAndClosesBackToPlay()
    {
        PlayClassic();
        Assert.Equal("Game Play", GameEngine.CurrentLayer);

        Click("GPTopRegular/OpenStore");
        Assert.Equal("Store", GameEngine.CurrentLayer);
        Click("StoreMenuParent/Panel/CloseStore");

        Assert.Equal("Game Play", GameEngine.CurrentLayer);
        // The menu state returns to GamePlay as well as the layer.
        Assert.Equal(Menus.GamePlay, GU.CurMenu);
    }

    [Fact]
    public void CoinUnlockFromGameOverHidesItBeforeExtremeStarts()
    {
        PlayClassic();
        // Posting ShowGameOver with default data brings up the game-over screen without playing a
        // game to the end.
        NotificationCentre.Me.PostNotification(new Notification(null, "ShowGameOver", new GameOverData()));
        Runtime.Run(4f);
        Assert.Equal("Game Over", GameEngine.CurrentLayer);
        // Exactly the unlock cost, so a successful unlock leaves 0 coins.
        GU.PProgress.Coins = ModeManager.Me.CoinsToUnlockExtreme;
        Click("SwitchToExtreme", 0.5f);
        Assert.True(ScreenExtremeMode.Me.isShowed);

        Click("ExtremeModeScreenUseCoins", 0.1f);

        // Before extreme starts, the game-over layer is remembered and its panel is hidden.
        Assert.Equal("Game Over", GU.LastLayer);
        Assert.False(GameOverMenu.ins.GameOverParentObj.activeSelf);
        Runtime.Run(1f);
        Assert.Equal(GameModes.Challenge, GU.curMode);
        Assert.Equal(0, GU.PProgress.Coins);
    }
}
