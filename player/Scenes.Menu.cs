// Scene parts of the menu area: the splash, the persistent GUtility object (progress, tints, custom
// message popup, sounds) and the main menu with its mode carousel and popups.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GarviZoTranslator;

public static partial class Scenes
{
    /// <summary>The splash images fade out, then the main menu loads.</summary>
    public static void Splash_Core()
    {
        MenuCamera();
        EnsureGUtility();
        SplashFade splash = Add<SplashFade>("Splash");
        // The splash list holds a single Image, SplashLogo, which is a child of the SplashFade
        // object.
        splash.listSplashes = new List<Image> { Add<Image>("SplashLogo", splash.transform) };
        splash.time = 2f;
        // The watcher holds the splash object and checks whether it is still active.
        Add<SplashToMainMenu>("SplashToMainMenu").splash = splash.gameObject;
    }

    public static void MainMenu_Core()
    {
        Camera cam = MenuCamera();
        EnsureGUtility();
        // A ModeManager is created only when ModeManager.Me is null, so reloading the menu while
        // one is alive does not add a second one.
        if (ModeManager.Me == null)
        {
            Add<ModeManager>("ModeManager");
        }

        MainMenu menu = Add<MainMenu>("MainMenu");
        GameObject parent = Obj("MainMenuParent", menu.transform);
        menu.MainMenuParentObj = parent;
        // MenusParents holds only the one parent object.
        menu.MenusParents = new List<GameObject> { parent };

        GameObject top = Obj("TopBar", parent.transform);
        top.transform.localPosition = new Vector3(0f, 4.2f, 0f);
        menu.MainMenuCoins = Label("Coins", top.transform);
        menu.MainMenuCoins.transform.localPosition = new Vector3(1.5f, 0f, 0f);
        // The store button is made with Btn on the layer "MainMenu" with empty data, and it sits
        // at the far right of the top bar.
        Icon(Btn("OpenStoreButtonMainMenu", top.transform, "OpenStoreButtonMainMenu", "", "MainMenu"), "store").transform.localPosition = new Vector3(2.5f, 0f, 0f);
        menu.ExtremeModeIcon = SpriteObj("ExtremeModeIcon", top.transform, "extreme_icon_locked");
        menu.ExtremeModeIcon.transform.localPosition = new Vector3(-2.5f, 0f, 0f);
        // The icon starts on the locked sprite, and ExtremeLockIcon is that same Sprite instance.
        // The regular icon is a separate new Sprite named extreme_icon.
        menu.ExtremeLockIcon = menu.ExtremeModeIcon.sprite;
        menu.ExtremeRegularIcon = new Sprite();
        menu.ExtremeRegularIcon.name = "extreme_icon";
        menu.ReplyKitVideo = Obj("ReplyKitVideo", parent.transform);

        ModeChooser chooser = ModeCarousel(parent.transform, cam);
        // Only the top bar and the carousel are listed to pump in and out; ReplyKitVideo is not.
        menu.PumpInOutObjects = new List<GameObject> { top, chooser.gameObject };

        MenuPopups();
    }

    /// <summary>The GUtility object (kept across scenes) when none is alive yet; other scenes' parts may call it
    /// too when they are loaded first (tests).</summary>
    public static GUtility EnsureGUtility()
    {
        // When a GUtility is already alive it is returned unchanged, so calling this from several
        // scene parts builds only one.
        if (Singleton<GUtility>.Me != null)
        {
            return Singleton<GUtility>.Me;
        }
        GUtility gu = Add<GUtility>("GUtility");
        Transform t = gu.transform;
        Add<BackButtonManager>(gu.gameObject);
        // Both tints start clear. The blocking tint at z -9 lies in front of the fake tint at z
        // -8.
        gu.FakeTint = Add<TintHandler>(Tint("FakeTint", t, -8f).gameObject);
        gu.BlockingTint = Add<TintHandler>(Tint("BlockingTint", t, -9f).gameObject);
        // The selected-tile marker, the line renderer and the block cross all start hidden.
        gu.SelectedTile = SpriteObj("SelectedTile", t, "selected_tile").transform;
        gu.SelectedTile.gameObject.SetActive(false);
        gu.LineRend = Add<LineRenderer>("LineRend", t);
        gu.LineRend.material = new Material();
        gu.LineRend.gameObject.SetActive(false);
        gu.BlockImage = SpriteObj("BlockImage", t, "block_cross").transform;
        gu.BlockImage.gameObject.SetActive(false);
        // PColors and PShadowColors have three entries each and match by index; each shadow is a
        // darker version of its colour, for example (0.95, 0.55, 0.1) pairs with (0.6, 0.35,
        // 0.05).
        gu.PColors = new Color[] { Color.white, new Color(0.95f, 0.55f, 0.1f, 1f), new Color(0.2f, 0.6f, 0.95f, 1f) };
        gu.PShadowColors = new Color[] { Color.gray, new Color(0.6f, 0.35f, 0.05f, 1f), new Color(0.1f, 0.35f, 0.6f, 1f) };
        gu.DefaultProPoc = new Texture2D[] { new Texture2D(), new Texture2D(), new Texture2D() };
        gu.BotTypes = new List<BotType>();

        gu.MoveObj = Prefab("MoveObj");
        // The text label on MoveObj gets an extra MeshRenderer, and its Trail child gets a new
        // material.
        Label("Text", gu.MoveObj.transform).gameObject.AddComponent<MeshRenderer>();
        Add<TrailRenderer>("Trail", gu.MoveObj.transform).material = new Material();
        gu.ScoreParticle = Prefab("ScoreParticle", typeof(ParticleSystem));
        gu.SmokeParticle = Prefab("SmokeParticle", typeof(ParticleSystem));
        gu.StartBurstParticle = Prefab("StartBurstParticle", typeof(ParticleSystem));
        gu.BestScoreParticle = Prefab("BestScoreParticle", typeof(ParticleSystem));

        gu.CustPopup = Obj("CustPopup", t);
        gu.CustPopup.transform.localPosition = new Vector3(0f, 0f, -10f);
        gu.CustTitleTT = Text("Title", gu.CustPopup.transform, "", 1f);
        gu.CustMessageTT = Text("Message", gu.CustPopup.transform, "", 0f);
        // The three custom-popup buttons share the layer "Custom Popup" and one row at y -1.5: Yes
        // at x -1, OK at 0 and No at 1.
        gu.CustOKButton = PopupButton("CustomPopupOK", gu.CustPopup.transform, "CustomPopupOK", "Custom Popup", "ok", 0f).gameObject;
        gu.CustYesButton = PopupButton("CustomPopupYes", gu.CustPopup.transform, "CustomPopupYes", "Custom Popup", "Yes", -1f).gameObject;
        gu.CustNoButton = PopupButton("CustomPopupNo", gu.CustPopup.transform, "CustomPopupNo", "Custom Popup", "No", 1f).gameObject;
        gu.CustPopup.SetActive(false);
        // Shown over any screen: on the UI layer, the game's HUD camera shows it over the board too.
        SetLayer(gu.CustPopup, "UI");

        SFX sfx = Add<SFX>("SFX", t);
        Add<AudioSource>(sfx.gameObject);
        sfx.Clips = new List<AudioClip>();
        // There is one clip per SFXType value, loaded from "SFX/" plus the value's name in the
        // order GetValues returns them. A missing clip still adds a null entry, so each value
        // keeps its index in Clips.
        foreach (SFXType type in System.Enum.GetValues(typeof(SFXType)))
        {
            sfx.Clips.Add(Resources.Load<AudioClip>("SFX/" + type));
        }
        BGSound bg = Add<BGSound>("BGSound", t);
        Add<AudioSource>(bg.gameObject);
        bg.Tracks = new List<AudioClip>();
        // Five music tracks are loaded, Track0 to Track4, and a missing one adds a null entry.
        for (int i = 0; i < 5; i++)
        {
            bg.Tracks.Add(Resources.Load<AudioClip>("Music/Track" + i));
        }
        return gu;
    }

    static Camera MenuCamera()
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.orthographic = true;
        // An orthographic size of 5 shows 10 world units from the bottom of the screen to the top.
        cam.orthographicSize = 5f;
        cam.transform.position = new Vector3(0f, 0f, -10f);
        return cam;
    }

    /// <summary>A screen-wide tint sprite, clear until faded in.</summary>
    static SpriteRenderer Tint(string name, Transform parent, float z)
    {
        SpriteRenderer sr = SpriteObj(name, parent, "tint");
        // The tint is black with alpha 0. It is scaled 20 by 30 so that it covers far more than
        // the 10-unit-tall view of the menu camera.
        sr.color = new Color(0f, 0f, 0f, 0f);
        sr.transform.localPosition = new Vector3(0f, 0f, z);
        sr.transform.localScale = new Vector3(20f, 30f, 1f);
        return sr;
    }

    /// <summary>A label whose text comes from the string table key.</summary>
    static TextTranslator Text(string name, Transform parent, string key, float y)
    {
        TextMesh tm = Label(name, parent);
        tm.transform.localPosition = new Vector3(0f, y, 0f);
        TextTranslator tt = Add<TextTranslator>(tm.gameObject);
        tt.key = key;
        return tt;
    }

    static Button PopupButton(string name, Transform parent, string notification, string layer, string labelKey, float x, string data = "")
    {
        Button b = Btn(name, parent, notification, data, layer);
        // Every popup button sits at y -1.5; callers choose only x.
        b.transform.localPosition = new Vector3(x, -1.5f, 0f);
        // The button's label is a child named "Label", which PopupButtonText later finds by that
        // name.
        Text("Label", b.transform, labelKey, 0f);
        return b;
    }

    static ModeChooserButton CarouselButton(string name, Transform parent, ModeChooserButton.ModeChooserButtonType type, int step, string sprite)
    {
        SpriteRenderer sr = SpriteObj(name, parent, sprite);
        BoxCollider2D box = Add<BoxCollider2D>(sr.gameObject);
        ModeChooserButton b = Add<ModeChooserButton>(sr.gameObject);
        b.modeChooserType = type;
        b.intParam1 = step;
        b.Layer = "MainMenu";
        // Scrolling is ignored by every button except a TargetChar button with step 0, which is
        // what each board is. Those boards get a 5 by 6 collider. The arrows, with steps -1 and 1,
        // and the SelectChar play icons ignore scrolling.
        b.ignoreScroll = type != ModeChooserButton.ModeChooserButtonType.TargetChar || step != 0;
        if (!b.ignoreScroll)
        {
            box.size = new Vector2(5f, 6f);
        }
        return b;
    }

    /// <summary>The mode carousel: boards 0 event, 1 classic, 2 the second game, 3 extreme.</summary>
    static ModeChooser ModeCarousel(Transform parent, Camera cam)
    {
        ModeChooser chooser = Add<ModeChooser>("ModeChooser", parent);
        Transform t = chooser.transform;
        chooser.orthoCam = cam;
        // Boards that are not selected are drawn at 0.8 of their size.
        chooser.notSelectedScale = 0.8f;
        // Negative: board i sits at (i - selected) * 12, the lower boards on the left, as the dots and the arrows
        // (left shown while a lower board exists) place them; a drag then brings in the board it pulls.
        chooser.modeOffsetX = -12f;
        chooser.modeOffsetY = 6f;
        chooser.dotsOffsetX = 0.5f;
        chooser.sensivity = 0.005f;
        chooser.deltaSensivity = 0.05f;

        GameObject boards = Obj("Boards", t);
        // names and titleColors match by index: 0 is the event board, 1 classic, 2 the second game
        // and 3 extreme.
        string[] names = { "EventBoard", "ClassicBoard", "BlockLockBoard", "ExtremeBoard" };
        Color[] titleColors = { new Color(0.98f, 0.6f, 0.15f, 1f), new Color(0.3f, 0.75f, 0.3f, 1f), new Color(0.3f, 0.55f, 0.95f, 1f), new Color(0.9f, 0.25f, 0.25f, 1f) };
        chooser.modes = new ModeChooser.ModeSettings[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            ModeChooserButton board = CarouselButton(names[i], boards.transform, ModeChooserButton.ModeChooserButtonType.TargetChar, 0, names[i]);
            ModeChooserButton play = CarouselButton("PlayIcon", board.transform, ModeChooserButton.ModeChooserButtonType.SelectChar, 0, "play");
            play.transform.localPosition = new Vector3(0f, -2f, -0.5f);
            // Each play icon starts fully transparent, and the TintHandler added below on the same
            // object controls it.
            play.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            chooser.modes[i].mode = board.gameObject;
            chooser.modes[i].playIcon = Add<TintHandler>(play.gameObject);
            chooser.modes[i].titleColor = titleColors[i];
            // Only the event board shows a subtitle.
            chooser.modes[i].showSubTitle = i == 0;
            // Only boards 1 and 2 get a highscore text here. The extreme board's highscore text
            // goes under its Unlocked child below.
            if (i == 1 || i == 2)
            {
                chooser.modes[i].highscoreTT = Text("Highscore", board.transform, "bestScore", 1f);
            }
        }

        Transform extreme = chooser.modes[3].mode.transform;
        chooser.unlockedExtreme = Obj("Unlocked", extreme);
        chooser.modes[3].highscoreTT = Text("Highscore", chooser.unlockedExtreme.transform, "bestScore", 1f);
        chooser.lockedExtreme = Obj("Locked", extreme);
        SpriteObj("Padlock", chooser.lockedExtreme.transform, "padlock");
        chooser.reachXTT = Text("ReachX", chooser.lockedExtreme.transform, "reachX", 1f);

        // The event information labels are children of board 0.
        BrawlBoardHandler brawl = Add<BrawlBoardHandler>("BrawlInfo", chooser.modes[0].mode.transform);
        brawl.nameTT = Text("Name", brawl.transform, "", 1.5f);
        brawl.timeLeft = Label("TimeLeft", brawl.transform);
        brawl.score = Label("Score", brawl.transform);
        brawl.rank = Label("Rank", brawl.transform);
        chooser.brawlBoardHandler = brawl;

        chooser.titleTT = Text("Title", t, "", 3.2f);
        chooser.subTitle = Obj("SubTitle", t);
        chooser.dotsParent = Obj("Dots", t);
        chooser.dotsParent.transform.localPosition = new Vector3(0f, -3.5f, 0f);
        chooser.dotPrefab = Prefab("Dot", typeof(SpriteRenderer));
        // The dot prefab gets a new sprite named "dot" and an "Active" child sprite named
        // "dot_active".
        chooser.dotPrefab.GetComponent<SpriteRenderer>().sprite = new Sprite();
        chooser.dotPrefab.GetComponent<SpriteRenderer>().sprite.name = "dot";
        SpriteObj("Active", chooser.dotPrefab.transform, "dot_active");

        chooser.leftArrow = CarouselButton("LeftArrow", t, ModeChooserButton.ModeChooserButtonType.TargetChar, -1, "arrow_left").gameObject;
        // The arrows sit 2.4 units either side of the carousel centre at z -1, nearer the camera
        // than the boards.
        chooser.leftArrow.transform.localPosition = new Vector3(-2.4f, 0f, -1f);
        chooser.rightArrow = CarouselButton("RightArrow", t, ModeChooserButton.ModeChooserButtonType.TargetChar, 1, "arrow_right").gameObject;
        chooser.rightArrow.transform.localPosition = new Vector3(2.4f, 0f, -1f);
        return chooser;
    }

    /// <summary>The popups the main menu opens, each with its content hidden and a button per observer name.</summary>
    static void MenuPopups()
    {
        RewardPopup reward = Add<RewardPopup>("RewardPopup");
        // Each popup's content comes from PopupContent, so it starts hidden with its own
        // background.
        GameObject content = PopupContent(reward.transform);
        reward.content = content;
        reward.titleGT = Text("Title", content.transform, "rewardTitle", 2f);
        reward.message1GT = Text("Message1", content.transform, "", 1f);
        reward.message2GT = Text("Message2", content.transform, "", 0f);
        reward.coins = Label("Coins", content.transform);
        // Each popup's buttons use the popup's own name as their layer.
        PopupButton("RewardPopupClose", content.transform, "RewardPopupClose", "RewardPopup", "ok", 0f);

        ExtremeModePopup invite = Add<ExtremeModePopup>("ExtremeModePopup");
        content = PopupContent(invite.transform);
        invite.content = content;
        invite.titleGT = Text("Title", content.transform, "tryExtremeTitle", 2f);
        invite.messageGT = Text("Message", content.transform, "tryExtremeMessage", 1f);
        PopupButton("PlayExtremeMode", content.transform, "PlayExtremeMode", "ExtremeModePopup", "extreme", -1f);
        PopupButton("HideExtremeModePopup", content.transform, "HideExtremeModePopup", "ExtremeModePopup", "noThanks", 1f);

        RateMePopup rate = Add<RateMePopup>("RateMePopup");
        content = PopupContent(rate.transform);
        rate.content = content;
        rate.textsGT = new List<TextTranslator> { Text("Title", content.transform, "rateMeTitle", 2f), Text("Message", content.transform, "rateMeMessage", 1f) };
        rate.version5Stars = SpriteObj("FiveStars", content.transform, "five_stars").gameObject;
        rate.versionOfficial = SpriteObj("Official", content.transform, "rate_official").gameObject;
        PopupButton("RateMePopupYes", content.transform, "RateMePopupYes", "RateMePopup", "Yes", -1f);
        PopupButton("RateMePopupNo", content.transform, "RateMePopupNo", "RateMePopup", "No", 1f);

        UnlockExtremeScreen();
    }

    /// <summary>The unlock-extreme screen (pay coins or watch a video), hidden until shown.</summary>
    static void UnlockExtremeScreen()
    {
        ScreenExtremeMode unlock = Add<ScreenExtremeMode>("ScreenExtremeMode");
        GameObject content = PopupContent(unlock.transform);
        unlock.content = content;
        unlock.titleGT = Text("Title", content.transform, "extreme", 2.5f);
        unlock.messageGT = Text("Message", content.transform, "reachX", 1.5f);
        unlock.coinsTM = Label("Coins", content.transform);
        unlock.coinsTM.transform.localPosition = new Vector3(0f, 3.5f, 0f);
        // These buttons take their notification names from the Notifications constants instead of
        // string literals, and all share the layer "UnlockExtreme".
        unlock.unlock1GT = PopupButtonText(PopupButton("ExtremeModeScreenUseCoins", content.transform, Notifications.ExtremeModeScreenUseCoins, "UnlockExtreme", "unlockForCoins", -1f));
        unlock.videoButton = PopupButton("ExtremeModeScreenVideo", content.transform, Notifications.ExtremeModeScreenVideo, "UnlockExtreme", "unlockForVideo", 1f).gameObject;
        unlock.unlock2GT = PopupButtonText(unlock.videoButton.GetComponent<Button>());
        unlock.noThanksGT = PopupButtonText(PopupButton("NoThanksExtremeModeScreen", content.transform, Notifications.NoThanksExtremeModeScreen, "UnlockExtreme", "noThanks", 0f));
        // The label's parent is the NoThanks button. Moving it to y -3 places it below the two
        // unlock buttons, which sit at y -1.5.
        unlock.noThanksGT.transform.parent.localPosition = new Vector3(0f, -3f, 0f);
    }

    static TextTranslator PopupButtonText(Button b)
    {
        // If the button has no child named "Label", Transform.Find returns null and GetComponent
        // then throws.
        return b.transform.Find("Label").GetComponent<TextTranslator>();
    }

    static GameObject PopupContent(Transform popup)
    {
        GameObject content = Obj("Content", popup);
        // The content sits at z -5, and it is hidden so every popup starts closed.
        content.transform.localPosition = new Vector3(0f, 0f, -5f);
        SpriteObj("Background", content.transform, "popup_bg");
        content.SetActive(false);
        return content;
    }
}

/// <summary>The start's glue for the first scene: once the splash has hidden itself, the main menu loads.</summary>
public class SplashToMainMenu : MonoBehaviour
{
    public GameObject splash;

    void Update()
    {
        // The splash is checked on every frame. The component disables itself before loading, so
        // the MainMenu load is requested only once.
        if (!splash.activeSelf)
        {
            enabled = false;
            Application.LoadLevel("MainMenu");
        }
    }
}
