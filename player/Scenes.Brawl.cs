// Scene parts of the weekly event ("brawl"): its data handler, the main menu's event popup and event
// leaderboard button, and in play the event timer, the Decorating spree tutorial and the event game-over panel.
using System.Collections.Generic;
using UnityEngine;
using GarviZoTranslator;

public static partial class Scenes
{
    /// <summary>
    /// Main-menu and gameplay scene parts for the weekly event. In the main menu it adds the event
    /// data handler, an event popup with play and close buttons, and a leaderboard button on the
    /// carousel's first board. In play it wires a timer into the HUD spot that BoardHud reserved, a
    /// three-step tutorial, mode art, and an event panel inside the existing game-over menu. The
    /// gameplay parts look up objects made by the board and popup parts, so those must be built
    /// first. BrawlModesArt then patches the event modes' data once the scene starts.
    /// </summary>
    public static void MainMenu_Brawl()
    {
        Add<BrawlsDataHandler>("BrawlsDataHandler");

        WeeklyBrawlPopup popup = Add<WeeklyBrawlPopup>("WeeklyBrawlPopup");
        GameObject content = PopupContent(popup.transform);
        popup.content = content;
        // Only the title has a fixed key; the name and description start empty. Play and close
        // post separate notifications on the "WeeklyBrawlPopup" layer.
        popup.titleTT = Text("Title", content.transform, "BrawlTitle", 2.5f);
        popup.nameTT = Text("Name", content.transform, "", 1.5f);
        popup.descriptionTT = Text("Description", content.transform, "", 0.5f);
        PopupButton("WeeklyBrawlPopupPlay", content.transform, "WeeklyBrawlPopupPlay", "WeeklyBrawlPopup", "ok", -1f);
        PopupButton("WeeklyBrawlPopupClose", content.transform, "WeeklyBrawlPopupClose", "WeeklyBrawlPopup", "noThanks", 1f);
    }

    /// <summary>The event leaderboard button on the carousel's event board (built by MainMenu_Core, hence this part's
    /// name), so it leaves with the main menu.</summary>
    public static void MainMenu_EventLeaderboard()
    {
        // This needs a ModeChooser in the scene with at least one mode, and modes[0] is taken as
        // the event board.
        Transform eventBoard = Object.FindObjectOfType<ModeChooser>().modes[0].mode.transform;
        ModeChooserButton leaderboard = CarouselButton("EventLeaderboard", eventBoard, ModeChooserButton.ModeChooserButtonType.Leaderboards, 0, "leaderboard");
        // z -1 sets the button in front of the board it is parented to.
        leaderboard.transform.localPosition = new Vector3(1.5f, -2f, -1f);
    }

    public static void GamePlay_Brawl()
    {
        Add<BrawlsDataHandler>("BrawlsDataHandler");

        // The HUD timer shows in place of the next values during an event game.
        MenuOptions options = Object.FindObjectOfType<MenuOptions>();
        BrawlsTimersHandler timers = Add<BrawlsTimersHandler>("BrawlsTimersHandler");
        timers.timer = options.BrawlTimer;
        timers.timerText = Label("Time", timers.timer.transform);
        // The label copies the timer's layer because it is created after BoardHud's SetLayer pass,
        // so that pass never reached it.
        timers.timerText.gameObject.layer = timers.timer.layer;
        // There are five durations, all 180, and one colour set per entry is built later in
        // GamePlay_PopupsBrawl.
        timers.gameDurations = new float[] { 180f, 180f, 180f, 180f, 180f };

        DecoratingSpreeTutorial tutorial = Add<DecoratingSpreeTutorial>("DecoratingSpreeTutorial");
        tutorial.content = Obj("Content", tutorial.transform);
        tutorial.content.transform.localPosition = new Vector3(0f, 0f, -6f);
        tutorial.popup = Obj("Popup", tutorial.content.transform);
        SpriteObj("Background", tutorial.popup.transform, "popup_bg");
        Text("Title", tutorial.popup.transform, "Brawl4Name", 2.5f);
        GameObject[] steps = new GameObject[3];
        // For i 0 to 2 this makes Step1 to Step3, each with the picture decorating_spree_step1 to
        // 3 and a page label from "1/3" to "3/3" at y -1. Every step starts inactive.
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i] = Obj("Step" + (i + 1), tutorial.popup.transform);
            SpriteObj("Picture", steps[i].transform, "decorating_spree_step" + (i + 1));
            Label("Page", steps[i].transform, (i + 1) + "/3").transform.localPosition = new Vector3(0f, -1f, 0f);
            steps[i].SetActive(false);
        }
        tutorial.step1 = steps[0];
        tutorial.step2 = steps[1];
        tutorial.step3 = steps[2];
        // Next and close post separate notifications on the "DecoratingSpree" layer.
        PopupButton("DecoratingSpreeNext", tutorial.popup.transform, "DecoratingSpreeNext", "DecoratingSpree", "ok", -1f);
        PopupButton("DecoratingSpreeClose", tutorial.popup.transform, "DecoratingSpreeClose", "DecoratingSpree", "noThanks", 1f);
        tutorial.content.SetActive(false);
        SetLayer(tutorial.gameObject, "UI");

        BrawlModesArt art = Add<BrawlModesArt>("BrawlModesArt");
        // The TileBehaviour sits on the prefab's Cylinder child, so it is found with
        // GetComponentInChildren, and the true argument includes inactive objects.
        art.tile = Object.FindObjectOfType<BoardBehaviour>().Tile.GetComponentInChildren<TileBehaviour>(true);
        art.cloud = Prefab("Cloud", typeof(SpriteRenderer));
        art.cloud.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "cloud" };
    }

    /// <summary>
    /// The event game-over panel of the game-over screen (built by GamePlay_Popups, hence this part's name), beside the
    /// regular panel's parent, which it shows for the wallet; one colour set per event mode. The regular panel starts
    /// hidden: BackToGameOver shows the one the mode uses.
    /// </summary>
    public static void GamePlay_PopupsBrawl()
    {
        GameOverMenu menu = Object.FindObjectOfType<GameOverMenu>();
        // The regular panel is hidden here, and the event panel is added as a child of the menu,
        // at z -6 like GameOverParent.
        menu.GRRegular.SetActive(false);
        BrawlGameOver panel = Add<BrawlGameOver>("BrawlGameOver", menu.transform);
        menu.BrawlGameOver = panel;
        panel.parent = menu;
        Transform t = panel.transform;
        t.localPosition = new Vector3(0f, 0f, -6f);

        panel.Background = SpriteObj("Background", t, "brawl_gameover_bg").gameObject;
        panel.content = Obj("Content", t);
        Transform c = panel.content.transform;
        panel.outerBackground = SpriteObj("OuterBackground", c, "brawl_outer_bg");
        panel.innerFrame = SpriteObj("InnerFrame", c, "brawl_inner_frame");
        panel.brawlNameBackground = SpriteObj("NameBackground", c, "brawl_name_bg");
        panel.ModeName = Text("ModeName", c, "", 3f);
        panel.scoreTitle = Text("ScoreTitle", c, "Score", 2f).GetComponent<TextMesh>();
        panel.Score = Label("Score", c);
        panel.Score.transform.localPosition = new Vector3(0f, 1.2f, 0f);
        panel.highscore = SpriteObj("Highscore", c, "crown");
        panel.HighscoreTT = Text("HighscoreText", c, "bestScore", 0.4f);
        panel.BestScoreTitle = Text("BestScoreTitle", c, "new highscore", 2.6f).gameObject;
        panel.BestScoreTitle.SetActive(false);

        panel.SPEarnCoinGroup = Obj("EarnCoinGroup", c);
        panel.SPEarnCoinGroup.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        panel.EarnedCoinTM = Label("EarnedCoins", panel.SPEarnCoinGroup.transform);
        // The coins label takes the spot (1.5, 4.2), the same place the regular wallet label uses.
        panel.coinsTM = Label("Coins", c);
        panel.coinsTM.transform.localPosition = new Vector3(1.5f, 4.2f, 0f);
        panel.animCoins = Add<AnimCoins>("AnimCoins", t);
        // Unlike the regular panel, the flying coin here is a separate prefab rather than an
        // inactive child sprite.
        panel.animCoins.coin = Prefab("Coin", typeof(SpriteRenderer));
        panel.animCoins.from = panel.SPEarnCoinGroup.transform;
        panel.animCoins.to = panel.coinsTM.transform;
        panel.animAddCoins = Add<AnimAddCoins>("AnimAddCoins", t);
        panel.animAddCoins.icon = SpriteObj("CoinIcon", panel.coinsTM.transform, "coin").transform;

        Button share = Btn("ShareScoreButton", c, "ShareScoreButton", "", "Game Over");
        share.transform.localPosition = new Vector3(1.5f, -2.5f, 0f);
        panel.ShareButton = share.gameObject;
        panel.ShareSprite = SpriteObj("ShareIcon", share.transform, "share");
        Button facebook = Btn("Facebook", c, "Facebook", "", "Game Over");
        facebook.transform.localPosition = new Vector3(-1.5f, -2.5f, 0f);
        // Two named sprites serve as login and logout pictures. The icon starts on facebook_login
        // and the text starts on the LabelLogIn key.
        panel.facebookLogIn = new Sprite();
        panel.facebookLogIn.name = "facebook_login";
        panel.facebookLogOut = new Sprite();
        panel.facebookLogOut.name = "facebook_logout";
        panel.facebookIcon = SpriteObj("FacebookIcon", facebook.transform, "facebook_login");
        panel.FacebookText = Text("FacebookText", facebook.transform, "LabelLogIn", -0.5f);
        Button reply = Btn("ReplyGame", c, "ReplyGame", "", "Game Over");
        reply.transform.localPosition = new Vector3(0f, -3.5f, 0f);
        SpriteObj("ReplyIcon", reply.transform, "replay");
        panel.CellReplyButton = reply.gameObject;
        Button home = Btn("GoToHome", c, "GoToHome", "", "Game Over");
        home.transform.localPosition = new Vector3(1.5f, -3.5f, 0f);
        SpriteObj("HomeIcon", home.transform, "home");

        // The punch list holds the mode name, score title, best text and crown.
        panel.PunchInOutObjects = new List<GameObject> { panel.ModeName.gameObject, panel.scoreTitle.gameObject, panel.HighscoreTT.gameObject, panel.highscore.gameObject };

        Color[] colors =
        {
            new Color(0.95f, 0.55f, 0.15f, 1f),
            new Color(0.3f, 0.6f, 0.9f, 1f),
            new Color(0.35f, 0.7f, 0.35f, 1f),
            new Color(0.85f, 0.35f, 0.6f, 1f),
            new Color(0.55f, 0.75f, 0.95f, 1f),
        };
        panel.brawlColorSet = new BrawlGameOver.BrawlColorSet[colors.Length];
        // Each colour fills every tinted part of one set, and the inner frame is always white; set
        // 1, for example, uses (0.3, 0.6, 0.9) throughout.
        for (int i = 0; i < colors.Length; i++)
        {
            panel.brawlColorSet[i] = new BrawlGameOver.BrawlColorSet
            {
                brawlNameBackgroundColor = colors[i],
                outerBackgroundColor = colors[i],
                innerFrameColor = Color.white,
                scoreTitleColor = colors[i],
                highscoreColor = colors[i],
                scoreColor = colors[i],
                shareColor = colors[i],
            };
        }
        // Content and background both start inactive, and the whole panel moves to the UI layer so
        // HUDCam draws it.
        panel.content.SetActive(false);
        panel.Background.SetActive(false);
        SetLayer(panel.gameObject, "UI");
    }
}

/// <summary>
/// The start's glue for the event modes: what the modes file cannot hold (Decorating spree's decorations in place of
/// the numbers, In the clouds' cloud prefab), set once GUtility has read the file and before the board is built.
/// </summary>
public class BrawlModesArt : MonoBehaviour
{
    public TileBehaviour tile;
    public GameObject cloud;

    void Start()
    {
        Mode spree = Singleton<GUtility>.Me.GetEMode(GameModes.Brawl4);
        // The icons are cleared before refilling, so each Start rebuilds them from the cell
        // colours.
        spree.ValuesIcons.Clear();
        foreach (ColorInfo info in spree.CellColors)
        {
            // Only positive cell values get a decoration, so a value of 8 is given a sprite named
            // decoration_8; zero and negative values are skipped.
            if (info.CellValue > 0)
            {
                spree.ValuesIcons.Add(info.CellValue, new Sprite { name = "decoration_" + info.CellValue });
            }
        }
        // The cell sprite of the shared tile prefab is set only when the current mode is this one.
        if (Singleton<GUtility>.Me.CurEMode == spree)
        {
            // Tiles compare their cell's sprite with a decoration before showing it, so here the cell has one.
            tile.cell.sprite = new Sprite { name = "hexagon" };
        }

        Mode clouds = Singleton<GUtility>.Me.GetEMode(GameModes.Brawl5);
        // Each addon is read, given the cloud prefab and stored back at the same index, so the
        // change reaches the list even if Mode.Addon is a value type.
        for (int i = 0; i < clouds.AddonsPrefabs.Count; i++)
        {
            Mode.Addon addon = clouds.AddonsPrefabs[i];
            addon.prefab = cloud;
            clouds.AddonsPrefabs[i] = addon;
        }
    }
}
