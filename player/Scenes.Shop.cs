// Scene parts of the shop area: the coin store, the free coins menu, the settings and language
// screens and the classic/extreme board, placed in the scenes the game opens them from, with a
// Button for each of their observer names (each acting on its screen's input layer).
using System.Collections.Generic;
using UnityEngine;
using GarviZoTranslator;

public static partial class Scenes
{
    /// <summary>
    /// Builds the store, free coins and settings screens first, then puts the settings button and
    /// the mode board under the menu's own parent object. When the scene has no MainMenu,
    /// menuParent stays null and those two are placed at the scene root instead.
    /// </summary>
    public static void MainMenu_Shop()
    {
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        Transform menuParent = menu != null ? menu.MainMenuParentObj.transform : null;
        ShopStore();
        ShopFreeCoins();
        ShopSettings();
        // The settings button sits at (-2, -4.4) under the menu's parent on the MainMenu layer,
        // just above the mode board's row at -4.2 below it.
        ShopButton("ShowSettingMenu", menuParent, "ShowSettingMenu", "MainMenu", "settingsTitle", -2f, -4.4f);
        ShopChooseModeBoard(menuParent);
    }

    /// <summary>
    /// The game scene gets only the store and the free coins menu; the settings screen and the mode
    /// board are built only by MainMenu_Shop.
    /// </summary>
    public static void GamePlay_Shop()
    {
        ShopStore();
        ShopFreeCoins();
        // UnlockExtremeScreen is called only when the scene has no ScreenExtremeMode yet, so a
        // scene that already has one keeps its own.
        if (Object.FindObjectOfType<ScreenExtremeMode>() == null)
        {
            UnlockExtremeScreen();
        }
        // Over the board: on the UI layer, the HUD camera shows them (the board's camera looks at the board).
        SetLayer(Object.FindObjectOfType<StoreMenu>().gameObject, "UI");
        SetLayer(Object.FindObjectOfType<FreeCoinMenu>().gameObject, "UI");
        SetLayer(Object.FindObjectOfType<ScreenExtremeMode>().gameObject, "UI");
    }

    /// <summary>The store: coins, the five coin packs with their prices, remove ads, free coins and close.</summary>
    static void ShopStore()
    {
        // The store root sits at z -6. The settings and language menus share that depth, and the
        // free coins menu sits at -6.5.
        StoreMenu store = Add<StoreMenu>("StoreMenu");
        store.transform.position = new Vector3(0f, 0f, -6f);
        // StoreMenuParentObj holds the whole screen, so the store shows and hides through this one
        // object, which is switched off at the end.
        store.StoreMenuParentObj = Obj("StoreMenuParent", store.transform);
        Transform panel = ShopPanel(store.StoreMenuParentObj.transform, "storeTitle");
        store.PumpInOutObjects = new List<GameObject> { panel.gameObject };
        store.StoreCoins = ShopLabel("StoreCoins", panel, 3.4f);
        // RewardAds gets its value label before it is switched off, so the label is already under
        // it whenever it is turned on.
        store.RewardAds = Obj("RewardAds", panel);
        store.RewardsAdsValue = ShopLabel("RewardsAdsValue", store.RewardAds.transform, 2.8f);
        store.RewardAds.SetActive(false);

        // The pack order fixes both the layout and the field mapping. Index 0 (MINI) sits at y 2.2
        // and each next pack is 0.8 lower, so HUGE at index 4 sits at y -1.0, above Remove Ads at
        // -2.
        string[] packs = { "MINI", "SMALL", "MEDIUM", "BIG", "HUGE" };
        TextTranslator[] prices = new TextTranslator[packs.Length];
        for (int i = 0; i < packs.Length; i++)
        {
            Button buy = ShopButton("INAPP_COINS_" + packs[i], panel, "BuyInApp", "Store", "price", 0f, 2.2f - i * 0.8f);
            // The click data is the button's object name, for example "INAPP_COINS_MINI", so
            // BuyInApp receives the id the loop built. The remove-ads button sets its id by hand
            // because its object name is only "RemoveAds".
            buy.ClickEvent[0].EventData.Data = buy.name;
            // ToLower turns "MINI" into the sprite name "coins_mini".
            buy.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "coins_" + packs[i].ToLower() };
            // Each price text is the TextTranslator found under its buy button, stored at its
            // pack's index so the assignments below hand them out by position.
            prices[i] = buy.GetComponentInChildren<TextTranslator>();
        }
        store.inappMiniPackPrice = prices[0];
        store.inappSmallPackPrice = prices[1];
        store.inappMediumPackPrice = prices[2];
        store.inappBigPackPrice = prices[3];
        store.inappHugePackPrice = prices[4];

        store.RemoveAdsButton = ShopButton("RemoveAds", panel, "BuyInApp", "Store", "removeAds", 0f, -2f);
        store.RemoveAdsButton.ClickEvent[0].EventData.Data = "INAPP_REMOVE_ADS";
        // Free Coins and Close share y -3, 1.5 to either side of the centre.
        ShopButton("ShowFreeCoinMenu", panel, "ShowFreeCoinMenu", "Store", "freeCoinsTitle", -1.5f, -3f);
        ShopButton("CloseStore", panel, "CloseStore", "Store", "close", 1.5f, -3f);
        // The store is hidden only after every field is wired, so it starts closed with all
        // references in place.
        store.StoreMenuParentObj.SetActive(false);
    }

    /// <summary>The free coins menu: the video offer with its cooldown, and close. The menu scales its panel in
    /// and out instead of switching it on and off, so the panel starts at scale 0.</summary>
    static void ShopFreeCoins()
    {
        FreeCoinMenu free = Add<FreeCoinMenu>("FreeCoinMenu");
        free.transform.position = new Vector3(0f, 0f, -6.5f);
        Transform panel = Obj("FreeCoinPanel", free.transform).transform;
        panel.localScale = new Vector3(0f, 0f, 1f);
        free.PumpObjects = new List<GameObject> { panel.gameObject };
        // Btn is used directly here rather than ShopButton, so ignoreScroll is not set and there
        // is no translated label or set position. The detail label goes at local y 0 and the timer
        // at -0.5 under this button.
        free.VideoRewardButton = Btn("GetVideoReward", panel, "GetVideoReward", "", "FreeCoin");
        free.VRewardDetail = ShopLabel("VRewardDetail", free.VideoRewardButton.transform, 0f);
        free.VRewardTimer = ShopLabel("VRewardTimer", free.VideoRewardButton.transform, -0.5f);
        free.OtherSharePObj = Obj("OtherShare", panel);
        // Nothing is deactivated here, unlike the store and settings; the panel's zero scale is
        // what keeps this menu out of sight.
        ShopButton("CloseFreeCoinMenu", panel, "CloseFreeCoinMenu", "FreeCoin", "close", 0f, -3f);
    }

    /// <summary>The settings screen with its language picker.</summary>
    static void ShopSettings()
    {
        SettingMenu settings = Add<SettingMenu>("SettingMenu");
        settings.transform.position = new Vector3(0f, 0f, -6f);
        settings.SettingMenuParentObj = Obj("SettingMenuParent", settings.transform);
        Transform panel = ShopPanel(settings.SettingMenuParentObj.transform, "settingsTitle");
        settings.PumpObjects = new List<GameObject> { panel.gameObject };
        settings.SettingCoins = ShopLabel("SettingCoins", panel, 3.4f);

        // Sound and Music get an empty label key. Their state is carried by the on/off sprite
        // children and by the TextTranslator stored in soundTT and musicTT.
        Button sound = ShopButton("Sound", panel, "Sound", "Settings", "", -1f, 2.4f);
        settings.soundTT = sound.GetComponentInChildren<TextTranslator>();
        settings.soundOn = SpriteObj("SoundOn", sound.transform, "sound_on").gameObject;
        settings.soundOff = SpriteObj("SoundOff", sound.transform, "sound_off").gameObject;
        Button music = ShopButton("Music", panel, "Music", "Settings", "", 1f, 2.4f);
        settings.musicTT = music.GetComponentInChildren<TextTranslator>();
        settings.musicOn = SpriteObj("MusicOn", music.transform, "music_on").gameObject;
        settings.musicOff = SpriteObj("MusicOff", music.transform, "music_off").gameObject;

        // The language button is kept in lang because the language menu's flag renderer is placed
        // on it further down.
        Button lang = ShopButton("ShowLangMenu", panel, "ShowLangMenu", "Settings", "languageTitle", 0f, 1.4f);
        ShopButton("ReplayTutorial", panel, "ReplayTutorial", "Settings", "replayTutorial", 0f, 0.6f);
        ShopButton("RateNow", panel, "RateNow", "Settings", "rateUs", 0f, -0.2f);
        settings.reedemButton = ShopButton("Reedem", panel, "Reedem", "Settings", "redeem", 0f, -1f).gameObject;
        // RemoveAds here is a plain sprite object, not a Button, placed by hand at y -1.8, between
        // Redeem at -1 and the social block at -2.6.
        settings.RemoveAdsButton = SpriteObj("RemoveAds", panel, "remove_ads").gameObject;
        settings.RemoveAdsButton.transform.localPosition = new Vector3(0f, -1.8f, 0f);

        // The social rows share one parent at y -2.6: facebook at local 0, twitter at -0.4 and the
        // logout text at -0.8. That puts them at panel offsets -2.6, -3.0 and -3.4.
        Transform social = Obj("Social", panel).transform;
        social.localPosition = new Vector3(0f, -2.6f, 0f);
        settings.facebook = ShopLabel("Facebook", social, 0f);
        settings.facebook.text = "facebook";
        settings.facebookReward = Obj("FacebookReward", settings.facebook.transform);
        settings.facebookRewardTM = ShopLabel("Amount", settings.facebookReward.transform, 0f);
        settings.twitter = ShopLabel("Twitter", social, -0.4f);
        settings.twitter.text = "twitter";
        settings.twitterReward = Obj("TwitterReward", settings.twitter.transform);
        settings.twitterRewardTM = ShopLabel("Amount", settings.twitterReward.transform, 0f);
        settings.FBIcon = SpriteObj("FBIcon", social, "facebook_icon").gameObject;
        // This Add overload takes the label's GameObject and puts a TextTranslator on it; its key
        // is set right after.
        settings.FBLogoutTex = Add<TextTranslator>(ShopLabel("FBLogout", social, -0.8f).gameObject);
        settings.FBLogoutTex.key = "LabelLogIn";
        settings.facebookLoginButton = Obj("FacebookLogin", social);
        ShopButton("CloseSettingMenu", panel, "CloseSettingMenu", "Settings", "close", 0f, -4f);
        // The settings screen is hidden before the language menu is built; the two screens are
        // separate roots, each at z -6.
        settings.SettingMenuParentObj.SetActive(false);

        LangMenu langMenu = Add<LangMenu>("LangMenu");
        langMenu.transform.position = new Vector3(0f, 0f, -6f);
        langMenu.LangMenuParentObj = Obj("LangMenuParent", langMenu.transform);
        panel = ShopPanel(langMenu.LangMenuParentObj.transform, "languageTitle");
        langMenu.PumpObjects = new List<GameObject> { panel.gameObject };
        // The flag renderer lives on the settings screen's language button, not inside the
        // language menu itself.
        langMenu.LangFlag = Add<SpriteRenderer>("Flag", lang.transform);
        // languages and names are parallel arrays: index i gives both the button's object name and
        // the text shown on it, so they must keep the same length. The buttons land at y 2 and 1.
        string[] languages = { "English", "French" };
        string[] names = { "English", "Français" };
        for (int i = 0; i < languages.Length; i++)
        {
            Button b = Btn(languages[i], panel, "ChangeLang", "", "Localization");
            b.transform.localPosition = new Vector3(0f, 2f - i, 0f);
            ShopLabel("Name", b.transform, 0f).text = names[i];
        }
        ShopButton("CloseLangMenu", panel, "CloseLangMenu", "Localization", "close", 0f, -3f);
        langMenu.LangMenuParentObj.SetActive(false);
        // The link is set last, once the language menu is complete and hidden.
        settings.LangMenuIntance = langMenu;
    }

    /// <summary>The classic/extreme board of the main menu: two pages switched by arrows, each with its start
    /// button, best score and page dot.</summary>
    static void ShopChooseModeBoard(Transform parent)
    {
        // The board sits at local y -4.2 under the given parent, with its arrow buttons 2.5 to
        // either side.
        ChooseModeBoard board = Add<ChooseModeBoard>("ChooseModeBoard", parent);
        Transform t = board.transform;
        t.localPosition = new Vector3(0f, -4.2f, 0f);
        board.leftArrowContainer = ShopButton("MainMenuLeftArrow", t, "MainMenuLeftArrow", "MainMenu", "", -2.5f, 0f).gameObject;
        // Each arrow container holds both an active and an inactive sprite as siblings under the
        // same button.
        board.leftArrowActive = SpriteObj("Active", board.leftArrowContainer.transform, "arrow_left").gameObject;
        board.leftArrowInactive = SpriteObj("Inactive", board.leftArrowContainer.transform, "arrow_left_off").gameObject;
        board.rightArrowContainer = ShopButton("MainMenuRightArrow", t, "MainMenuRightArrow", "MainMenu", "", 2.5f, 0f).gameObject;
        board.rightArrowActive = SpriteObj("Active", board.rightArrowContainer.transform, "arrow_right").gameObject;
        board.rightArrowInactive = SpriteObj("Inactive", board.rightArrowContainer.transform, "arrow_right_off").gameObject;

        // Boards holds three pages: Classic, ExtremeUnlocked and ExtremeLocked. All three sit at
        // the board's origin and are not offset from each other here.
        board.boardsContainer = Obj("Boards", t);
        board.classicModeContainer = Obj("Classic", board.boardsContainer.transform);
        ShopButton("StartClassicMode", board.classicModeContainer.transform, "StartClassicMode", "MainMenu", "classic", 0f, 0f);
        board.highscoreClassicModeTT = Text("Highscore", board.classicModeContainer.transform, "bestScore", -0.4f);
        board.extremeModeUnlockedContainter = Obj("ExtremeUnlocked", board.boardsContainer.transform);
        ShopButton("StartExtremeMode", board.extremeModeUnlockedContainter.transform, "StartExtremeMode", "MainMenu", "extreme", 0f, 0f);
        board.highScoreExtremeModeTT = Text("Highscore", board.extremeModeUnlockedContainter.transform, "bestScore", -0.4f);
        board.extremeModeLockedContainer = Obj("ExtremeLocked", board.boardsContainer.transform);
        SpriteObj("Padlock", board.extremeModeLockedContainer.transform, "padlock");
        board.reachXTT = Text("ReachX", board.extremeModeLockedContainer.transform, "reachX", -0.4f);

        // The title starts with an empty key, 0.5 above the board's centre.
        board.titleTT = Text("Title", t, "", 0.5f);
        // The two page dots sit 0.25 to either side of the centre and 0.6 below it.
        board.dot1Active = SpriteObj("Dot1", t, "dot_active").gameObject;
        board.dot1Active.transform.localPosition = new Vector3(-0.25f, -0.6f, 0f);
        board.dot2Active = SpriteObj("Dot2", t, "dot_active").gameObject;
        board.dot2Active.transform.localPosition = new Vector3(0.25f, -0.6f, 0f);
    }

    /// <summary>The punched panel of a screen, with its background and title.</summary>
    static Transform ShopPanel(Transform parent, string titleKey)
    {
        // Every screen panel gets its background and a title 4.2 above its centre. Callers place
        // their contents relative to this Panel object.
        Transform panel = Obj("Panel", parent).transform;
        SpriteObj("Background", panel, "panel_bg");
        Text("Title", panel, titleKey, 4.2f);
        return panel;
    }

    /// <summary>A screen Button on its layer with a translated label; a board press on it does not scroll the
    /// screen behind.</summary>
    static Button ShopButton(string name, Transform parent, string notification, string layer, string labelKey, float x, float y)
    {
        // The layer is passed through to Btn with an empty fourth argument. ShopButton then adds
        // the placement and the label.
        Button b = Btn(name, parent, notification, "", layer);
        b.ignoreScroll = true;
        b.transform.localPosition = new Vector3(x, y, 0f);
        // An empty labelKey still creates the Label child, as it does for the sound, music and
        // arrow buttons.
        Text("Label", b.transform, labelKey, 0f);
        return b;
    }

    static TextMesh ShopLabel(string name, Transform parent, float y)
    {
        // ShopLabel sets only the vertical offset; x is always 0 and the label keeps whatever else
        // Label gives it.
        TextMesh tm = Label(name, parent);
        tm.transform.localPosition = new Vector3(0f, y, 0f);
        return tm;
    }
}
