// Scene parts of the second hex game ("CellConnect2", started from the main menu carousel by
// GUtility.StartCellConnect2): its managers, the board prefabs, the screens with their TweenObjects,
// the popups, and a Button for each name the game's observers listen to.
using System.Collections.Generic;
using UnityEngine;
using GarviZoTranslator;
using CellConnect2;

public static partial class Scenes
{
    /// <summary>
    /// The order matters beyond GUtility: gu2's option bars must exist before their buttons are
    /// parented under them, gps must exist before CC2Board fills it, and the final FillReferences
    /// on the UIButtons object runs only after every TextTranslator of this scene part has been
    /// added.
    /// </summary>
    public static void CellConnect2_Core()
    {
        // GUtility first, then the game's own singleton: every script below reads them on waking.
        EnsureGUtility();
        // gu2 holds this game's fake tint and both option bars; the buttons further down are
        // parented under its GameplayOptions and Options objects, so those two must be set before
        // any of them is made.
        GUtilityForCellConnect2 gu2 = Add<GUtilityForCellConnect2>("GUtilityForCellConnect2");

        // With a cullingMask of 0, BGCam renders no layer at all. With depth -1 it draws before
        // cameras at the default depth 0, so the gameplay camera's image always lands on top of
        // it.
        Camera bg = Add<Camera>("BGCam");
        bg.cullingMask = 0;
        bg.depth = -1f;
        bg.transform.position = new Vector3(0f, 0f, -10f);
        // Tagged MainCamera so that Unity's Camera.main finds this camera rather than BGCam.
        Camera cam = Add<Camera>("03-GamePlay Camera");
        cam.tag = "MainCamera";
        cam.orthographicSize = 8.2f;
        cam.transform.position = new Vector3(0f, -0.5f, -9f);

        // The tint sits at local z -8 under gu2, nearer the camera than the screens at z -2 and
        // the popups at -5.
        gu2.FakeTint = Tint("FakeTint", gu2.transform, -8f).gameObject;
        // Only the settings row's switch-mode label is collected here; it becomes
        // UIButtonsScript.SettingTTs further down.
        List<TextTranslator> settingTTs = new List<TextTranslator>();
        GameObject bar = Obj("OptionsBar");
        bar.transform.position = new Vector3(0f, 7.2f, -2f);
        // GameplayOptions stays at the bar's origin. Options is lifted 2.5 units above it in the
        // bar's space, so with the bar at y 7.2 the Options row sits near y 9.7 until it is moved.
        gu2.GameplayOptions = Obj("GameplayOptions", bar.transform);
        gu2.Options = Obj("Options", bar.transform);
        gu2.Options.transform.localPosition = new Vector3(0f, 2.5f, 0f);

        UIButtonsScript ui = Add<UIButtonsScript>("UIButtons");
        // The power-up tint is parented to the UIButtons object at local z -1, just in front of
        // objects at that object's z 0.
        SpriteRenderer tint = Tint("PowerUpTint", ui.transform, -1f);
        ui.PowerUpTint = tint.gameObject;
        // Each pair is the on sprite then the off sprite, as indexes 0 and 1, because CC2Sprites
        // keeps the order of its arguments.
        ui.SoundSprites = CC2Sprites("sound_on", "sound_off");
        ui.SoundSpritesSettings = CC2Sprites("sfx_on", "sfx_off");
        ui.MusicSpritesSettings = CC2Sprites("music_on", "music_off");

        // The gameplay row has only two buttons, at x -3.5 and 3.5. The settings row below fills x
        // -3.5 to 3.5 in steps of 1, which is eight buttons, and puts its SwitchMode button one
        // row lower at y -1.
        CC2Button("CallGamePlaySettings", gu2.GameplayOptions.transform, "CallGamePlaySettings", -3.5f, 0f, "settings");
        // This SwitchMode label starts on the key "extreme", while the settings and game-over ones
        // start on "stExtreme".
        ui.GameplaySwitchMode = CC2Text("Label", CC2Button("SwitchMode", gu2.GameplayOptions.transform, "SwitchMode", 3.5f, 0f, "mode").transform, "extreme");
        Transform options = gu2.Options.transform;
        CC2Button("GamePlaySettingsBack", options, "GamePlaySettingsBack", -3.5f, 0f, "back");
        // The object is named btnSoundGamePlay, but it sends the same SoundButton notification as
        // btnSoundMenu on the main menu screen.
        CC2Button("btnSoundGamePlay", options, "SoundButton", -2.5f, 0f, "sound_on");
        // SFXButton and MusicButton pass a null sprite, so CC2Button adds no SpriteRenderer to
        // them; their icon is a separate child sprite that starts on the "on" image.
        CC2Sprite("uiTexSoundSettings", CC2Button("SFXButton", options, "SFXButton", -1.5f, 0f, null).transform, "sfx_on");
        CC2Sprite("uiTexMusicSettings", CC2Button("MusicButton", options, "MusicButton", -0.5f, 0f, null).transform, "music_on");
        CC2Button("RestartGame", options, "RestartGame", 0.5f, 0f, "restart");
        CC2Button("GoToMenu", options, "GoToMenu", 1.5f, 0f, "home");
        CC2Button("GoToLang", options, "GoToLang", 2.5f, 0f, "language");
        CC2Button("GoToStore", options, "GoToStore", 3.5f, 0f, "store");
        ui.SettingSwitchMode = CC2Text("Label", CC2Button("SwitchMode", options, "SwitchMode", 0f, -1f, "mode").transform, "stExtreme");
        settingTTs.Add(ui.SettingSwitchMode);
        // ToArray takes a copy of the list at this point, so TextTranslators added to settingTTs
        // afterwards would not reach SettingTTs.
        ui.SettingTTs = settingTTs.ToArray();

        // The game screen: score and coins on top, the powers below the tray.
        GamePlayScriptCellConnect2 gps = Add<GamePlayScriptCellConnect2>("GamePlayScriptCellConnect2");
        // The top HUD is a GamePlay screen at y 6.2 and the power bar a GamePlay screen at y -7.8,
        // both scaled in by their TweenObject.
        GameObject top = CC2Screen("GamePlayTop", ScreenType.GamePlay, TweenType.TweenScale, 0f, 6.2f);
        // The score sits 2 units to the left of the screen centre and the best score 2 to the
        // right; both start at "0".
        Label("tmscoreGamePlay", top.transform, "0").transform.localPosition = new Vector3(-2f, 0f, 0f);
        Label("tmbestscoreGamePlay", top.transform, "0").transform.localPosition = new Vector3(2f, 0f, 0f);
        gps.ModeText = Label("ModeText", top.transform, "Classic");
        gps.ModeText.transform.localPosition = new Vector3(0f, -0.8f, 0f);
        // The coin counter is itself a button that sends GoToStore, the same name the settings row
        // and the main menu store buttons send. Its tmCoinsGamePlay label sits at the button's own
        // origin.
        gps.CoinsButton = CC2Button("GoToStore", top.transform, "GoToStore", 0f, 0f, "coin");
        Label("tmCoinsGamePlay", gps.CoinsButton.transform, "0");

        GameObject bottom = CC2Screen("GamePlayBottom", ScreenType.GamePlay, TweenType.TweenScale, 0f, -7.8f);
        // The four powers are spaced 2 units apart, at x -3, -1, 1 and 3 of the bottom screen.
        Button clear = CC2Button("ClearFiveTilesPopUp", bottom.transform, "ClearFiveTilesPopUp", -3f, 0f, "power_clear");
        // The "-5" text is a child of the clear button, so it moves and scales with that button.
        Add<exSpriteFont>("MinusFiveText", clear.transform).text = "-5";
        Button fresh = CC2Button("GenerateOptionSetsPopUp", bottom.transform, "GenerateOptionSetsPopUp", -1f, 0f, "power_new");
        Button move = CC2Button("SwitchTileButtonPopUp", bottom.transform, "SwitchTileButtonPopUp", 1f, 0f, "power_move");
        Button undo = CC2Button("UndoButtonPopUp", bottom.transform, "UndoButtonPopUp", 3f, 0f, "undo");
        // This SpriteRenderer exists only because "undo" is a non-null sprite name, which makes
        // CC2Button add one.
        gps.btnUndo = undo.GetComponent<SpriteRenderer>();
        gps.btnUndoArrow = CC2Sprite("Arrow", undo.transform, "undo_arrow");
        // Each highlight starts inactive because active defaults to false. The button fields below
        // point at the same GameObjects as these animators, not at the power buttons themselves.
        ui.PowerUpMinusFiveButtonAnimator = CC2Highlight("PowerUpMinusFive", clear.transform);
        ui.PowerUpNewOptionsButtonAnimator = CC2Highlight("PowerUpNewOptions", fresh.transform);
        ui.PowerUpSwitchTileButtonAnimator = CC2Highlight("PowerUpSwitchTile", move.transform);
        ui.PowerUpMinusFiveButton = ui.PowerUpMinusFiveButtonAnimator.gameObject;
        ui.PowerUpNewOptionsButton = ui.PowerUpNewOptionsButtonAnimator.gameObject;
        ui.PowerUpSwitchTileButton = ui.PowerUpSwitchTileButtonAnimator.gameObject;
        // The hands pointing at the powers are found by name, so they start active.
        CC2Highlight("uiTexHandLeft", clear.transform, true).transform.localPosition = new Vector3(-0.5f, 0.8f, -0.1f);
        // Each hand sits 0.8 above its power, shifted half a unit toward that button's side of the
        // bar, and at z -0.1 so it draws in front of the button.
        CC2Highlight("uiTexHandRight", move.transform, true).transform.localPosition = new Vector3(0.5f, 0.8f, -0.1f);
        CC2Highlight("uiTexHandMiddle", fresh.transform, true).transform.localPosition = new Vector3(0f, 0.8f, -0.1f);
        // CC2Board needs gps, which is created above, and fills its prefabs, colours and option
        // arrays.
        CC2Board(gps);

        // The second game's own main menu, language list, free coins and store screens.
        List<TextTranslator> mainTTs = new List<TextTranslator>();
        // The menu screens of this game all sit at the origin with TweenScale, so only one of them
        // is meant to be scaled in at a time.
        GameObject main = CC2Screen("MainMenuScreen", ScreenType.MainMenuScreen, TweenType.TweenScale, 0f, 0f);
        mainTTs.Add(CC2Text("Title", main.transform, "BlockLockTitle"));
        mainTTs.Add(CC2Text("Label", CC2Button("StartClassicMode", main.transform, "StartClassicMode", 0f, 1f, "play").transform, "classic"));
        mainTTs.Add(CC2Text("Label", CC2Button("StartExtremeMode", main.transform, "StartExtremeMode", 0f, -0.5f, "play").transform, "extreme"));
        CC2Button("btnSoundMenu", main.transform, "SoundButton", -2f, -2f, "sound_on");
        CC2Button("GoToLang", main.transform, "GoToLang", 0f, -2f, "language");
        CC2Button("GoToStore", main.transform, "GoToStore", 2f, -2f, "store");
        ui.LangFlag = CC2Sprite("LangFlag", main.transform, "flag");
        ui.LangFlag.transform.localPosition = new Vector3(0f, -3f, 0f);
        ui.MainMenuTTs = mainTTs.ToArray();

        GameObject lang = CC2Screen("LocalizationScreen", ScreenType.Localization, TweenType.TweenScale, 0f, 0f);
        // Each language gets a button named after it that sends ChangeLang with the sprite "flag_"
        // plus its name. The buttons stack down from y 1 by one unit per index: English at 1 and
        // French at 0. A fourth entry, at index 3, would land at y -2 on top of CallLangBack.
        string[] languages = { "English", "French" };
        for (int i = 0; i < languages.Length; i++)
        {
            CC2Button(languages[i], lang.transform, "ChangeLang", 0f, 1f - i, "flag_" + languages[i]);
        }
        CC2Button("CallLangBack", lang.transform, "CallLangBack", 0f, -2f, "back");
        // LanguageTTs, and StoreTTs further down, are set to empty arrays, so they are never left
        // null.
        ui.LanguageTTs = new TextTranslator[0];

        GameObject free = CC2Screen("GetFreeCoinsScreen", ScreenType.GetFreeCoins, TweenType.TweenScale, 0f, 0f);
        // The free-coins screen has one translated text, which starts on the key
        // "videoNotAvailable".
        ui.GetFreeTTs = new[] { CC2Text("Message", free.transform, "videoNotAvailable") };
        CC2Button("GetCoinsBack", free.transform, "GetCoinsBack", 0f, -2f, "back");

        // The store screen this game tweens in; the coin store on it is the shop's, packs, free coins and close button included.
        CC2Screen("StoreScreen", ScreenType.StoreScreen, TweenType.TweenScale, 0f, 0f);
        ShopStore();
        ShopFreeCoins();
        ui.StoreTTs = new TextTranslator[0];
        // The coin bar is a CommonScreen placed at y 5.2, just below the gameplay top HUD at y
        // 6.2.
        GameObject coinBar = CC2Screen("CoinBar", ScreenType.CommonScreen, TweenType.TweenScale, 0f, 5.2f);
        CC2Sprite("Coin", coinBar.transform, "coin");

        // Both helpers receive ui so that they can fill its GameOverTTs, GameOverSwitchMode and
        // PopupTTs.
        CC2GameOver(ui);
        CC2Popups(ui);

        AnimateHand hand = Add<AnimateHand>("AnimateHand");
        // The hand sprite sits at local z -6, in front of the screens at z -2.
        CC2Sprite("Hand", hand.transform, "hand").transform.localPosition = new Vector3(0f, 0f, -6f);

        FillReferences(Add<PrefabsFactory>("PrefabsFactory").gameObject);
        CustomParticlesHandler particles = Add<CustomParticlesHandler>("CustomParticlesHandler");
        // Both floating-number prefabs come from CC2Particle with the same one-second,
        // rise-and-fade settings; only their names differ.
        particles.floatingTextParticleCC2 = CC2Particle("FloatingTextCC2");
        particles.growingNumberParticleCC2 = CC2Particle("GrowingNumberCC2");
        MSOnPSManager effects = Add<MSOnPSManager>("MSOnPSManager");
        // The star-burst and dust prefabs carry a ParticleSystem and a MeshRenderer and nothing
        // else.
        effects.SmallStarBurst = Prefab("SmallStarBurst", typeof(ParticleSystem), typeof(MeshRenderer));
        effects.Dust = Prefab("Dust", typeof(ParticleSystem), typeof(MeshRenderer));

        // The restart popup is built before the last FillReferences call, so its TextTranslators
        // already exist when that call runs.
        CC2RestartPopup();
        FillReferences(ui.gameObject, typeof(TextTranslator));
    }

    /// <summary>The board: a base cell and a number tile prefab, their colours and the tray ring.</summary>
    static void CC2Board(GamePlayScriptCellConnect2 gps)
    {
        // This "tile" sprite is reused below as the sprite of every number tile.
        gps.GamePlayCellsSprite = CC2Sprites("tile")[0];
        // One colour per number 1, 2, 4, ... 1024, in the order of GamePlayNumbers.
        gps.GamePlayCellColors = new List<Color>
        {
            new Color(0.55f, 0.8f, 0.95f), new Color(0.45f, 0.85f, 0.55f), new Color(0.95f, 0.85f, 0.35f),
            new Color(0.95f, 0.6f, 0.3f), new Color(0.95f, 0.4f, 0.4f), new Color(0.85f, 0.4f, 0.75f),
            new Color(0.6f, 0.45f, 0.9f), new Color(0.35f, 0.55f, 0.9f), new Color(0.3f, 0.75f, 0.75f),
            new Color(0.9f, 0.75f, 0.2f), new Color(0.95f, 0.3f, 0.2f)
        };

        // The BaseCell and NumberTile prefabs share layer 12. Their tags tell them apart, and
        // their collider radii differ: 0.25 for a cell and 0.5 for a tile.
        GameObject cellBase = Prefab("BaseCell", typeof(SpriteRenderer), typeof(CellConnect2.GamePlayCell), typeof(CircleCollider2D));
        cellBase.tag = "BaseTile";
        cellBase.layer = 12;
        cellBase.GetComponent<SpriteRenderer>().sprite = CC2Sprites("cell")[0];
        cellBase.GetComponent<CircleCollider2D>().radius = 0.25f;
        // The Hover sprite is a child of each cell and starts active, because CC2Sprite does not
        // hide it.
        CC2Sprite("Hover", cellBase.transform, "cell_hover");
        gps.GamePlayCellBase = cellBase;

        GameObject tile = Prefab("NumberTile", typeof(SpriteRenderer), typeof(CircleCollider2D));
        tile.tag = "NumberTile";
        tile.layer = 12;
        tile.GetComponent<SpriteRenderer>().sprite = gps.GamePlayCellsSprite;
        tile.GetComponent<CircleCollider2D>().radius = 0.5f;
        // The number text sits 0.1 in front of the tile and is given sorting order 12. Its Outline
        // child has only a MeshRenderer.
        GameObject text = Obj("Text", tile.transform, typeof(exSpriteFont), typeof(MeshRenderer), typeof(SetSortingOrder), typeof(RefreshText));
        text.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        text.GetComponent<SetSortingOrder>().SortingOrder = 12;
        Obj("Outline", text.transform, typeof(MeshRenderer));
        gps.GamePlayCell = tile;

        gps.AnimTextMesh = Prefab("AnimText");
        Label("Text", gps.AnimTextMesh.transform);
        // The animated text prefab carries a label and a TrailRenderer child, so it leaves a trail
        // as it moves.
        Add<TrailRenderer>("Trail", gps.AnimTextMesh.transform);
        gps.OptionRing = Prefab("OptionRing", typeof(SpriteRenderer), typeof(RotateRing));
        gps.OptionRing.GetComponent<SpriteRenderer>().sprite = CC2Sprites("ring")[0];
        // GeneratedOptions has exactly three slots, all null until the game fills them.
        // UndoOptions starts empty.
        gps.GeneratedOptions = new GameObject[3];
        gps.UndoOptions = new List<OptionProperties>();
    }

    /// <summary>The game-over screen and its GameOver presenter.</summary>
    static void CC2GameOver(UIButtonsScript ui)
    {
        // The game-over presenter and an AudioSource live on the screen root itself, which is
        // where the HighscoreBeat clip below belongs.
        GameObject screen = CC2Screen("GameOverScreen", ScreenType.GameOverScreen, TweenType.TweenScale, 0f, 0f);
        GameOver over = Add<GameOver>(screen);
        Add<AudioSource>(screen);
        List<TextTranslator> tts = new List<TextTranslator>();
        tts.Add(CC2Text("Title", screen.transform, "gameOver"));
        over.Background = Obj("Background", screen.transform);
        // Both background sprites are children of Background, so moving or hiding Background
        // affects both.
        over.InnerBgSprite = CC2Sprite("InnerBg", over.Background.transform, "gameover_inner");
        over.OuterBgSprite = CC2Sprite("OuterBg", over.Background.transform, "gameover_outer");
        over.Score = Label("Score", screen.transform, "0");
        over.Score.transform.localPosition = new Vector3(0f, 2f, -0.5f);
        over.BestScoreTitle = CC2Text("BestScoreTitle", screen.transform, "new highscore").gameObject;
        // The new-highscore title starts hidden.
        over.BestScoreTitle.SetActive(false);
        over.HighscoreTT = CC2Text("Highscore", screen.transform, "bestScore");
        over.HighscoreTT.transform.localPosition = new Vector3(0f, 1f, -0.5f);
        // The earned coins sit at x -1 and the total coins at x 1. AnimCoins runs from the first
        // to the second, and its coin sprite starts hidden.
        over.EarnedCoinTM = Label("Earned Value", screen.transform, "0");
        over.EarnedCoinTM.transform.localPosition = new Vector3(-1f, 0f, -0.5f);
        over.TotalCoins = Label("TotalCoins", screen.transform, "0");
        over.TotalCoins.transform.localPosition = new Vector3(1f, 0f, -0.5f);
        over.animCoins = Add<AnimCoins>("AnimCoins", screen.transform);
        over.animCoins.coin = CC2Sprite("Coin", over.animCoins.transform, "coin").gameObject;
        over.animCoins.coin.SetActive(false);
        over.animCoins.from = over.EarnedCoinTM.transform;
        over.animCoins.to = over.TotalCoins.transform;
        over.animAddCoins = Add<AnimAddCoins>("AnimAddCoins", screen.transform);
        // The coin icon is a child of TotalCoins, so it follows that label.
        over.animAddCoins.icon = CC2Sprite("Icon", over.TotalCoins.transform, "coin").transform;
        over.ShareButton = CC2Button("ShareScoreButton", screen.transform, "ShareScoreButton", 2f, -3f, "share").gameObject;
        over.ShareSprite = over.ShareButton.GetComponent<SpriteRenderer>();
        // The share label starts with an empty key.
        over.ShareTT = CC2Text("Label", over.ShareButton.transform, "");
        // Resources.Load returns null when no clip exists at SFX/HighscoreBeat; the field is then
        // null.
        over.HighscoreBeat = Resources.Load<AudioClip>("SFX/HighscoreBeat");
        // The buttons form two rows at x -2, 0 and 2: PlayAgain, SwitchMode and store at y -2,
        // then free coins, share and home at y -3.
        tts.Add(CC2Text("Label", CC2Button("PlayAgain", screen.transform, "PlayAgain", -2f, -2f, "play").transform, "moveAhead"));
        ui.GameOverSwitchMode = CC2Text("Label", CC2Button("SwitchMode", screen.transform, "SwitchMode", 0f, -2f, "mode").transform, "stExtreme");
        tts.Add(ui.GameOverSwitchMode);
        CC2Button("GoToStore", screen.transform, "GoToStore", 2f, -2f, "store");
        CC2Button("GetFreeCoins", screen.transform, "GetFreeCoins", -2f, -3f, "free_coins");
        CC2Button("GoToMenu", screen.transform, "GoToMenu", 0f, -3f, "home");
        ui.GameOverTTs = tts.ToArray();
    }

    /// <summary>The game's popup (top and bottom forms, in the child layout PopUpScript looks up).</summary>
    static void CC2Popups(UIButtonsScript ui)
    {
        PopUpScript popups = Add<PopUpScript>("PopUpScript");
        // The popup root sits at z -5, in front of the screens at z -2.
        popups.transform.position = new Vector3(0f, 0f, -5f);
        popups.ParametersSets = new PopUpScript.TypeParamSetDictionary();
        Transform top = Obj("PopUp", popups.transform).transform;
        Transform content = Obj("Content", top).transform;
        popups.Background = CC2Sprite("Background", content, "popup_bg");
        popups.TitleTT = CC2Text("Title", content, "", 1.5f);
        popups.MessageTT = CC2Text("Message", content, "", 0.5f);
        popups.messageBigTT = CC2Text("MessageBig", content, "", 0.5f);
        // Okay is at x 0 and No at 1.5 on the same row at y -1.5.
        Button ok = CC2Button("OkayButton", content, "PopUpOkayClicked", 0f, -1.5f, "button");
        popups.OkButtonTT = CC2Text("Label", ok.transform, "ok");
        Button no = CC2Button("NoButton", content, "PopUpNoClicked", 1.5f, -1.5f, "button");
        popups.NoButtonTT = CC2Text("Label", no.transform, "No");
        CC2Sprite("Tint", top, "tint");
        Transform bottom = Obj("PopUpBottom", popups.transform).transform;
        // The bottom form sits 6 units below the top one and has only a title and a message, with
        // no buttons.
        bottom.localPosition = new Vector3(0f, -6f, 0f);
        content = Obj("Content", bottom).transform;
        popups.TitleBottomTT = CC2Text("Title", content, "", 0.5f);
        popups.MessageBottomTT = CC2Text("Message", content, "", 0f);
        CC2Sprite("Tint", bottom, "tint");
        // Only the top form's five texts go into PopupTTs; the bottom title and message are left
        // out of it.
        ui.PopupTTs = new[] { popups.TitleTT, popups.MessageTT, popups.messageBigTT, popups.OkButtonTT, popups.NoButtonTT };
    }

    /// <summary>The shared restart confirmation, shown over this game on its popup layer.</summary>
    static void CC2RestartPopup()
    {
        // Both buttons are made with Btn on the layer "RestartGamePopup" with empty data, not with
        // CC2Button, so they get no sprite.
        RestartGamePopup restart = Add<RestartGamePopup>("RestartGamePopup");
        restart.content = Obj("Content", restart.transform);
        // The content sits at local z -6 and is hidden at the end, so the popup starts closed.
        restart.content.transform.localPosition = new Vector3(0f, 0f, -6f);
        restart.titleGT = CC2Text("Title", restart.content.transform, "restartTitle", 1.5f);
        restart.messageGT = CC2Text("Message", restart.content.transform, "restartMessage", 0.5f);
        Button yes = Btn("RestartOKButton", restart.content.transform, "RestartOKButton", "", "RestartGamePopup");
        yes.transform.localPosition = new Vector3(-1f, -1.5f, 0f);
        restart.yesGT = CC2Text("Label", yes.transform, "Yes");
        Button no = Btn("RestartCloseButton", restart.content.transform, "RestartCloseButton", "", "RestartGamePopup");
        no.transform.localPosition = new Vector3(1f, -1.5f, 0f);
        restart.noGT = CC2Text("Label", no.transform, "No");
        restart.content.SetActive(false);
    }

    /// <summary>A screen root that TweenObject slides or scales in for screenType.</summary>
    static GameObject CC2Screen(string name, ScreenType screenType, TweenType tweenType, float x, float y)
    {
        // Every screen root gets z -2 whatever x and y are passed in.
        TweenObject tween = Add<TweenObject>(name);
        tween.screenType = screenType;
        tween.tweenType = tweenType;
        tween.transform.localPosition = new Vector3(x, y, -2f);
        return tween.gameObject;
    }

    static Button CC2Button(string name, Transform parent, string notification, float x, float y, string sprite)
    {
        // Btn is called here without data or a layer.
        Button b = Btn(name, parent, notification);
        b.transform.localPosition = new Vector3(x, y, 0f);
        // A null sprite leaves the button without a renderer; the callers that pass null add a
        // child sprite instead.
        if (sprite != null)
        {
            Add<SpriteRenderer>(b.gameObject).sprite = CC2Sprites(sprite)[0];
        }
        return b;
    }

    static TextTranslator CC2Text(string name, Transform parent, string key, float y = 0f)
    {
        TextMesh tm = Label(name, parent);
        // The label sits 0.1 in front of its parent, which puts it over a sibling sprite at z 0.
        // Menu's Text helper leaves z at 0.
        tm.transform.localPosition = new Vector3(0f, y, -0.1f);
        TextTranslator tt = Add<TextTranslator>(tm.gameObject);
        tt.key = key;
        return tt;
    }

    static SpriteRenderer CC2Sprite(string name, Transform parent, string sprite)
    {
        return SpriteObj(name, parent, sprite);
    }

    static Sprite[] CC2Sprites(params string[] names)
    {
        // The array has the same length and order as names, and each entry is a new Sprite that
        // carries only its name. A call with no names returns an empty array, and [0] on that
        // array throws.
        Sprite[] sprites = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sprites[i] = new Sprite();
            sprites[i].name = names[i];
        }
        return sprites;
    }

    /// <summary>A glow or a pointing hand over a power button, with the animator the game drives.</summary>
    static Animator CC2Highlight(string name, Transform parent, bool active = false)
    {
        // The sprite name is the object name itself, for example "PowerUpMinusFive".
        SpriteRenderer sr = SpriteObj(name, parent, name);
        sr.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        Animator animator = Add<Animator>(sr.gameObject);
        // The object is deactivated only after the Animator has been added, so the returned
        // animator belongs to an inactive object unless active is true.
        sr.gameObject.SetActive(active);
        return animator;
    }

    static GameObject CC2Particle(string name)
    {
        GameObject p = Prefab(name, typeof(CustomParticle));
        CustomParticle particle = p.GetComponent<CustomParticle>();
        particle.valueFont = Label("Text", p.transform);
        // Each particle lasts 1 second. It fades from opaque white to transparent white, moves to
        // endPos one unit up, and keeps its scale and character size of 0.1 fixed from start to
        // end.
        particle.duration = 1f;
        particle.startColor = Color.white;
        particle.endColor = new Color(1f, 1f, 1f, 0f);
        particle.endPos = new Vector3(0f, 1f, 0f);
        particle.startScale = particle.endScale = Vector2.one;
        particle.startCharSize = particle.endCharSize = 0.1f;
        return p;
    }
}
