// Scene parts of the hex board game ("GamePlay"): the board with its cameras and hex tile prefab, the
// HUD (MenuOptions) with its confirm menus and help screens, effects and pooling, and the board's
// popups (end-of-board powers, restart, tutorial end, game over, pause). Buttons are named after the
// notification they post; two buttons posting one name with different data carry the data in their name.
using System.Collections.Generic;
using GarviZoTranslator;
using UnityEngine;

public static partial class Scenes
{
    const string GamePlayLayer = "Game Play";

    /// <summary>Cameras, the board and its tile prefab, pooling, effects and achievements.</summary>
    public static void GamePlay_Board()
    {
        // ModeManager and AchievementManager are added only when no instance is found through
        // their Me property, so building this part a second time leaves one of each instead of a
        // duplicate.
        EnsureGUtility();
        if (ModeManager.Me == null)
        {
            Add<ModeManager>("ModeManager");
        }
        if (Singleton<AchievementManager>.Me == null)
        {
            BoardAchievements();
        }
        // PrefabsFactory is added and its references filled before BoardParticles and the board
        // are created, so that FillReferences call runs before any of the objects below exist.
        FillReferences(Add<PrefabsFactory>("PrefabsFactory").gameObject);
        BoardParticles();

        BoardBehaviour board = Add<BoardBehaviour>("Board");
        Transform t = board.transform;
        GameObject camParent = Obj("GPCamParent");
        // GPCam is a child of GPCamParent, not of the board; the ShakeObject goes on the camera's
        // own object and is the only entry in ShakeCams.
        board.GPCam = Add<Camera>("GPCam", camParent.transform);
        board.GPCam.orthographic = true;
        // The two cameras split the layers: GPCam draws every layer except UI, and HUDCam draws
        // only UI. For UI at layer 5, 1 << 5 is 32 for HUDCam and ~32 clears just that bit for
        // GPCam. Depth 1 makes HUDCam render after any camera of lower depth.
        board.GPCam.cullingMask = ~(1 << LayerMask.NameToLayer("UI"));
        board.ShakeCams = new ShakeObject[] { Add<ShakeObject>(board.GPCam.gameObject) };
        board.HUDCam = Add<Camera>("HUDCam");
        board.HUDCam.orthographic = true;
        board.HUDCam.orthographicSize = 5f;
        board.HUDCam.depth = 1f;
        board.HUDCam.cullingMask = 1 << LayerMask.NameToLayer("UI");
        board.HUDCam.gameObject.layer = LayerMask.NameToLayer("UI");
        // At z -10, HUDCam looks along +z at the HUD, which lies at z 0 and in front of it.
        // Orthographic size 5 shows y from -5 to 5, so the bars' in position of ±4.2 is on screen
        // and their out position of ±7 is off it.
        board.HUDCam.transform.position = new Vector3(0f, 0f, -10f);

        // The tint is a child of GPCam at local z 20, so it moves with the camera and stays 20
        // units ahead of it as a backdrop.
        SpriteRenderer bgTint = SpriteObj("GPBGTint", board.GPCam.transform, "tint");
        bgTint.transform.localPosition = new Vector3(0f, 0f, 20f);
        board.GPBGTint = Add<TintHandler>(bgTint.gameObject);

        board.Parrent = Obj("BoardParent", t).transform;
        // GamePlay_Brawl reads this tile prefab's TileBehaviour back through board.Tile, so this
        // part has to run before that one.
        board.Tile = HexTilePrefab();

        board.BlockMsgTopParGObj = Obj("BlockMsgTop", t);
        board.BlockMsgTopParGObj.SetActive(false);
        board.BlockMsgBottomParGObj = Obj("BlockMsgBottom", t);
        // Only the bottom block message gets a text child. Its text object is kept in
        // BlockMsgBottomTT, and its TextMesh is looked up from that object. Both message parents
        // start inactive.
        board.BlockMsgBottomTT = Text("BlockMessage", board.BlockMsgBottomParGObj.transform, "blockedMove", 0f);
        board.BlockMsgBottom = board.BlockMsgBottomTT.GetComponent<TextMesh>();
        board.BlockMsgBottomParGObj.SetActive(false);

        board.TutHand = SpriteObj("TutHand", t, "hand").gameObject;
        board.TutHand.SetActive(false);
        board.HexRipple = Add<ParticleSystem>("HexRipple", t);

        // The message box of the tutorial (and of multiplayer turns), shown by scaling it in on the UI layer (the HUD
        // camera's view), above the board.
        board.MPMessages = Obj("Messages", t);
        // Local y 3.2 sets the box above the board, and z -5 puts it nearer HUDCam than content at
        // z 0. Scale 0 on x and y hides it until it is scaled in.
        board.MPMessages.transform.localPosition = new Vector3(0f, 3.2f, -5f);
        board.MPMessages.transform.localScale = new Vector3(0f, 0f, 1f);
        board.MPMessageBGRnd = Add<MeshRenderer>("MessageBG", board.MPMessages.transform);
        board.MPMessgeBG = Add<SpriteRenderer>("MessageFrame", board.MPMessages.transform);
        board.MPMessgeBGShadow = Add<SpriteRenderer>("MessageShadow", board.MPMessages.transform);
        board.MPMesCenterTT = Text("Message", board.MPMessages.transform, "", 0f);
        board.MPMesCenter = board.MPMesCenterTT.GetComponent<TextMesh>();

        // BoardHud needs the board because it stores the next-values font, the undo and power
        // buttons and the confirm-menu texts on it. It runs before the board's own FillReferences
        // call.
        BoardHud(board);
        FillReferences(board.gameObject);
    }

    /// <summary>The hex tile: "Hexagon" with the child "Cylinder" holding TileBehaviour and its collider.</summary>
    static GameObject HexTilePrefab()
    {
        GameObject hex = Prefab("Hexagon");
        GameObject cylinder = Obj("Cylinder", hex.transform);
        // The collider and TileBehaviour sit on the child Cylinder, not on Hexagon. Code that
        // looks for TileBehaviour from the prefab has to search its children, as GamePlay_Brawl
        // does.
        CircleCollider2D collider = Add<CircleCollider2D>(cylinder);
        // Radius 0.5 gives a hit circle one unit wide in the cylinder's local space.
        collider.radius = 0.5f;
        TileBehaviour tb = Add<TileBehaviour>(cylinder);
        tb.emptyCell = SpriteObj("EmptyCell", cylinder.transform, "hex");
        tb.graphicsTransform = Obj("Graphics", cylinder.transform).transform;
        tb.shadowCellBorder = Add<SpriteRenderer>("Shadow", tb.graphicsTransform);
        tb.cell = Add<SpriteRenderer>("Cell", tb.graphicsTransform);
        tb.icon = Add<SpriteRenderer>("Icon", tb.graphicsTransform);
        tb.icon.enabled = false;
        tb.TextM = Label("Value", tb.graphicsTransform);
        // z -0.1 puts the value in front of the cell, shadow and icon sprites that share the
        // Graphics parent.
        tb.TextM.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        // The blocking overlay hangs off Cylinder rather than Graphics, so moving or scaling
        // Graphics leaves it in place. It starts inactive.
        tb.BlockingOverlay = SpriteObj("BlockingOverlay", cylinder.transform, "blocked").gameObject;
        tb.BlockingOverlay.SetActive(false);
        return hex;
    }

    /// <summary>The gameplay HUD: score bars, option bar, next numbers, undo and power buttons, their
    /// confirm menus and the help screens.</summary>
    static void BoardHud(BoardBehaviour board)
    {
        MenuOptions hud = Add<MenuOptions>("MenuOptions");
        Transform t = hud.transform;
        // The in position is inside HUDCam's half-height of 5 and the out position is outside it.
        // The top bars use +y, and the option and tutorial bottom bars use the same values
        // negated.
        hud.GPBarYInPos = 4.2f;
        hud.GPBarYOutPos = 7f;

        hud.GPTopRegular = Obj("GPTopRegular", t);
        // Every bar starts at its out position, so none of them shows until the game moves it in.
        hud.GPTopRegular.transform.localPosition = new Vector3(0f, hud.GPBarYOutPos, 0f);
        Transform top = hud.GPTopRegular.transform;
        hud.Score = Label("Score", top, "0");
        hud.BestScore = Label("BestScore", top);
        hud.BestScore.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
        hud.GamePlayCoins = Label("Coins", top);
        hud.GamePlayCoins.transform.localPosition = new Vector3(1.5f, 0f, 0f);
        Icon(Btn("OpenStore", top, "OpenStore", "", GamePlayLayer), "store").transform.localPosition = new Vector3(2.3f, 0f, 0f);
        // The regular and option bars each have a ShowOption button at x -2.3. The buttons differ
        // only in their data, "1" and "2", so the receiver can tell which bar posted.
        Icon(Btn("ShowOption", top, "ShowOption", "1", GamePlayLayer), "options").transform.localPosition = new Vector3(-2.3f, 0f, 0f);

        hud.GPTopOption = Obj("GPTopOption", t);
        hud.GPTopOption.transform.localPosition = new Vector3(0f, hud.GPBarYOutPos, 0f);
        Transform option = hud.GPTopOption.transform;
        Icon(Btn("ShowOption", option, "ShowOption", "2", GamePlayLayer), "options").transform.localPosition = new Vector3(-2.3f, 0f, 0f);
        hud.MPSoundBtn = Btn("Sound", option, "Sound", "", GamePlayLayer);
        // The sound button is not passed through Icon. It gets an empty SpriteRenderer and a
        // NormalSprite and SelectedSprite pair (sound_on and sound_off) instead of a single
        // sprite.
        hud.MPSoundBtn.gameObject.AddComponent<SpriteRenderer>();
        hud.MPSoundBtn.NormalSprite = new Sprite { name = "sound_on" };
        hud.MPSoundBtn.SelectedSprite = new Sprite { name = "sound_off" };
        hud.MPSoundBtn.transform.localPosition = new Vector3(-1f, 0f, 0f);
        Icon(Btn("RestartGame", option, "RestartGame", "", GamePlayLayer), "restart").transform.localPosition = new Vector3(0f, 0f, 0f);
        Icon(Btn("GoToHome", option, "GoToHome", "", GamePlayLayer), "home").transform.localPosition = new Vector3(2.3f, 0f, 0f);
        hud.ModeChangeButton = Obj("ModeChange", option);
        hud.ModeChangeButton.transform.localPosition = new Vector3(1f, 0f, 0f);
        // ChangeMode's data gives the target mode: "1" on the extreme switch and "0" on the
        // classic one. The game-over screen posts the same pair.
        hud.ChangeToExtremeButton = Btn("ChangeToExtreme", hud.ModeChangeButton.transform, "ChangeMode", "1", GamePlayLayer).gameObject;
        Text("Label", hud.ChangeToExtremeButton.transform, "stExtreme", 0f);
        hud.ChangeToClassicButton = Btn("ChangeToClassic", hud.ModeChangeButton.transform, "ChangeMode", "0", GamePlayLayer).gameObject;
        Text("Label", hud.ChangeToClassicButton.transform, "stClassic", 0f);
        // One switch at a time (the regular bar's return picks the mode's); the tutorial, a classic game, offers extreme.
        hud.ChangeToClassicButton.SetActive(false);

        hud.GPBotRegular = Obj("GPBotRegular", t);
        // The regular bottom bar sits at y -4.2, mirroring GPBarYInPos, but starts at x -8. It
        // slides along x rather than y, unlike the other bars.
        hud.GPBotRegular.transform.localPosition = new Vector3(-8f, -4.2f, 0f);
        Transform bottom = hud.GPBotRegular.transform;
        hud.NextValues = Obj("NextValues", bottom);
        // The game slides this bar between x -3.738 (in) and -8 (out): in, its contents span x -2 to 0.8 on the
        // screen (-2.81 to 2.81 wide); out, they all lie past its left edge.
        hud.NextValues.transform.localPosition = new Vector3(3.1f, 0f, 0f);
        board.NextVals = Add<exSpriteFont>("NextVals", hud.NextValues.transform);
        // The font renders through HUDCam because the whole HUD is moved to the UI layer at the
        // end, and only HUDCam draws that layer.
        board.NextVals.renderCamera = board.HUDCam;
        board.UndoButtonObj = Icon(Btn("UseUndo", bottom, "UseUndo", "", GamePlayLayer), "undo");
        board.UndoButtonObj.transform.localPosition = new Vector3(1.7f, 0f, 0f);
        board.PowerIcon = Icon(Btn("UserPower", bottom, "UserPower", "", GamePlayLayer), "remove_tiles").gameObject;
        board.PowerIcon.transform.localPosition = new Vector3(4.5f, 0f, 0f);
        // The power-clear label is a child of the power icon, so it follows the icon's position at
        // x 4.5.
        board.PowerClearText = Label("PowerClear", board.PowerIcon.transform);
        // The event timer, shown in place of the next values (where the bar puts them when in).
        hud.BrawlTimer = Obj("BrawlTimer", t);
        // -3.738 + 3.1 = -0.638 is where NextValues ends up when the bar is in. The timer, a
        // direct child of the HUD, sits on that spot at y -4.2 without depending on the bar.
        hud.BrawlTimer.transform.localPosition = new Vector3(-3.738f + 3.1f, -4.2f, 0f);
        hud.GPBotOption = Obj("GPBotOption", t);
        // The option bottom bar starts at y -7, below the screen, like the tutorial bottom bar
        // further down.
        hud.GPBotOption.transform.localPosition = new Vector3(0f, -hud.GPBarYOutPos, 0f);

        hud.GPTopTuto = Obj("GPTopTuto", t);
        hud.GPTopTuto.transform.localPosition = new Vector3(0f, hud.GPBarYOutPos, 0f);
        hud.GPTutoText = Label("TutorialTitle", hud.GPTopTuto.transform);
        hud.GPBottamTuto = Obj("GPBottamTuto", t);
        hud.GPBottamTuto.transform.localPosition = new Vector3(0f, -hud.GPBarYOutPos, 0f);
        hud.GPTutoTextBot = Label("TutorialText", hud.GPBottamTuto.transform);

        // Undo confirm menu (layer "Undo Menu").
        hud.UndoConfMenu = HudMenu("UndoConfMenu", t);
        Transform undo = hud.UndoConfMenu.transform;
        // Title and message keep their text objects in the ...TT fields, and the TextMesh of each
        // is looked up from that object.
        board.PowerUndoTitleTT = Text("Title", undo, "undoTitle", 2f);
        board.PowerUndoTitle = board.PowerUndoTitleTT.GetComponent<TextMesh>();
        board.PowerUndoMsgTT = Text("Message", undo, "undoMessage", 1f);
        board.PowerUndoMsg = board.PowerUndoMsgTT.GetComponent<TextMesh>();
        board.UndoCost = Label("Cost", undo);
        board.UndoCostCoinImage = SpriteObj("CostCoin", undo, "coin");
        board.UndoPowerCoinB = Label("Coins", undo);
        // The wallet label is set at y 3, above the menu's title, message and cost.
        board.UndoPowerCoinB.transform.localPosition = new Vector3(0f, 3f, 0f);
        // Yes and No both post UndoButton on the "Undo Menu" layer and differ only in their data,
        // "Yes" and "No". Each button's returned text object is kept together with its TextMesh.
        board.PowerUndoYesBtnTT = PopupButtonText(PopupButton("UndoButtonYes", undo, "UndoButton", "Undo Menu", "Yes", -1f, "yes"));
        board.PowerUndoYesBtn = board.PowerUndoYesBtnTT.GetComponent<TextMesh>();
        board.PowerUndoNoBtnTT = PopupButtonText(PopupButton("UndoButtonNo", undo, "UndoButton", "Undo Menu", "No", 1f, "no"));
        board.PowerUndoNoBtn = board.PowerUndoNoBtnTT.GetComponent<TextMesh>();

        // Remove-tiles confirm menu (layer "Power Up").
        hud.PowerConfMenu = HudMenu("PowerConfMenu", t);
        Transform power = hud.PowerConfMenu.transform;
        board.PowerRemoveTitleTT = Text("Title", power, "removeTitle", 2f);
        board.PowerRemoveTitle = board.PowerRemoveTitleTT.GetComponent<TextMesh>();
        board.PowerRemoveMsgTT = Text("Message", power, "removeMessage", 1f);
        board.PowerRemoveMsg = board.PowerRemoveMsgTT.GetComponent<TextMesh>();
        board.PowerCost = Label("Cost", power);
        board.PowerCostCoinImage = SpriteObj("CostCoin", power, "coin");
        board.RemovePowerCoinB = Label("Coins", power);
        board.RemovePowerCoinB.transform.localPosition = new Vector3(0f, 3f, 0f);
        // This menu follows the same pattern as the undo menu, with the notification "PowerUp" and
        // the layer "Power Up". Its cost, coin image and wallet label are separate objects from
        // the undo menu's.
        board.PowerRemoveYesBtnTT = PopupButtonText(PopupButton("PowerUpYes", power, "PowerUp", "Power Up", "Yes", -1f, "yes"));
        board.PowerRemoveYesBtn = board.PowerRemoveYesBtnTT.GetComponent<TextMesh>();
        board.PowerRemoveNoBtnTT = PopupButtonText(PopupButton("PowerUpNo", power, "PowerUp", "Power Up", "No", 1f, "no"));
        board.PowerRemoveNoBtn = board.PowerRemoveNoBtnTT.GetComponent<TextMesh>();

        // Help screens.
        hud.PowerHelpScreen = HudMenu("PowerHelpScreen", t);
        board.PowerHelpTitleTT = Text("Title", hud.PowerHelpScreen.transform, "powerHelpTitle", 2f);
        board.PowerHelpMsgTT = Text("Message", hud.PowerHelpScreen.transform, "powerHelpMessage", 1f);
        // The power help's OK button posts PowerHelp, and the event help's posts CloseBrawlHelp.
        // The event help's title and message start with empty keys, unlike the power help's.
        board.PowerHelpOKBtnTT = PopupButtonText(PopupButton("PowerHelp", hud.PowerHelpScreen.transform, "PowerHelp", "Power Help", "ok", 0f));
        hud.BrawlHelpScreen = HudMenu("BrawlHelpScreen", t);
        board.BrawlHelpTitleTT = Text("Title", hud.BrawlHelpScreen.transform, "", 2f);
        board.BrawlHelpMsgTT = Text("Message", hud.BrawlHelpScreen.transform, "", 1f);
        board.BrawlHelpOKBtnTT = PopupButtonText(PopupButton("CloseBrawlHelp", hud.BrawlHelpScreen.transform, "CloseBrawlHelp", "Brawl Help", "ok", 0f));
        // The tutorial-end menu gets no button here; the TutorialEndPopup built in GamePlay_Popups
        // uses the same keys and has an OK button.
        hud.TutorialEndMenu = HudMenu("TutorialEndMenu", t);
        board.TutoEndTitleTT = Text("Title", hud.TutorialEndMenu.transform, "tutorialEndTitle", 1f);
        board.TutoEndMsgTT = Text("Message", hud.TutorialEndMenu.transform, "tutorialEndMessage", 0f);

        FillReferences(hud.gameObject);
        // SetLayer is called last so that it reaches the bars, buttons and menus created above,
        // which makes them visible to HUDCam only.
        SetLayer(hud.gameObject, "UI");
    }

    /// <summary>The button's picture, so that the screen shows it.</summary>
    static Button Icon(Button b, string sprite)
    {
        b.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        // The button itself is returned, so calls can chain straight into setting its position.
        return b;
    }

    /// <summary>A HUD menu shown by scaling it in; closed it is inactive at scale 0.</summary>
    static GameObject HudMenu(string name, Transform parent)
    {
        GameObject menu = Obj(name, parent);
        // z -5 puts the menu in front of the HUD bars at z 0, as seen from HUDCam at z -10.
        menu.transform.localPosition = new Vector3(0f, 0f, -5f);
        menu.transform.localScale = new Vector3(0f, 0f, 1f);
        // The background is added before the menu is deactivated. Deactivating the menu also hides
        // this background and any child added to the menu later.
        SpriteObj("Background", menu.transform, "popup_bg");
        menu.SetActive(false);
        return menu;
    }

    static void SetLayer(GameObject root, string layer)
    {
        // NameToLayer returns -1 for an unknown layer name, and that value is passed on unchanged.
        BoardBehaviour.SetLayerOnAll(root, LayerMask.NameToLayer(layer));
    }

    /// <summary>Floating texts, growing numbers, coin bursts and explosions, pooled by PrefabsFactory.</summary>
    static void BoardParticles()
    {
        CustomParticlesHandler handler = Add<CustomParticlesHandler>("CustomParticlesHandler");
        // Floating texts start 0.5 above their point, and both offsets use z -2 to put the effects
        // in front of the board.
        handler.floatingTextOffset = new Vector3(0f, 0.5f, -2f);
        handler.growingParticleOffset = new Vector3(0f, 0f, -2f);
        // The flag says whether the text gets a TextTranslator. The CC2 entries repeat the first
        // two with the same settings, and the times-up text lasts longest at 1.5.
        handler.floatingTextParticle = TextParticle("FloatingText", true, 1f);
        handler.growingNumberParticle = TextParticle("GrowingNumber", false, 0.5f);
        handler.timesUpParticle = TextParticle("TimesUp", false, 1.5f);
        handler.floatingTextParticleCC2 = TextParticle("FloatingTextCC2", true, 1f);
        handler.growingNumberParticleCC2 = TextParticle("GrowingNumberCC2", false, 0.5f);
        handler.growingSpriteParticle = Prefab("GrowingSprite");
        // The growing sprite doubles its scale from 1 to 2 over 0.5 while alphaOverTime is set.
        CustomParticle sprite = Add<CustomParticle>(handler.growingSpriteParticle);
        sprite.sprite = Add<SpriteRenderer>("Sprite", handler.growingSpriteParticle.transform);
        sprite.duration = 0.5f;
        sprite.startScale = Vector2.one;
        sprite.endScale = new Vector2(2f, 2f);
        sprite.alphaOverTime = true;
        // The loop below reads a ParticleSystem back from each of these three prefabs, which is
        // why each is created with the ParticleSystem type.
        handler.coinGainParticle = Prefab("CoinGain", typeof(ParticleSystem));
        handler.coinGainParticle2 = Prefab("CoinGainBig", typeof(ParticleSystem));
        handler.explosionParticles = Prefab("Explosion", typeof(ParticleSystem));
        foreach (GameObject ps in new[] { handler.coinGainParticle, handler.coinGainParticle2, handler.explosionParticles })
        {
            // All three bursts get the same duration of 1.
            ps.GetComponent<ParticleSystem>().duration = 1f;
        }
    }

    /// <summary>A text effect rising and fading over its duration; a translated one shows a key.</summary>
    static GameObject TextParticle(string name, bool translated, float duration)
    {
        GameObject go = Prefab(name);
        CustomParticle p = Add<CustomParticle>(go);
        p.valueFont = Label("Text", go.transform);
        if (translated)
        {
            p.translator = Add<TextTranslator>(p.valueFont.gameObject);
        }
        p.duration = duration;
        p.easeType = Ease.Linear;
        // The text rises one unit from its start with a linear ease, and its character size grows
        // from 0.1 to 0.15, half again.
        p.endPos = new Vector3(0f, 1f, 0f);
        p.startCharSize = 0.1f;
        p.endCharSize = 0.15f;
        p.startColor = Color.white;
        // Start and end colours are both white, so alphaOverTime is the only change in colour.
        p.endColor = Color.white;
        p.alphaOverTime = true;
        return go;
    }

    /// <summary>Achievements reported to the score services.</summary>
    static void BoardAchievements()
    {
        AchievementManager achievements = Add<AchievementManager>("AchievementManager");
        // Ids 0 to 3 follow the list order, and each entry uses the same string as its second and
        // fourth argument. The two Gameplay entries set no Mode; the merge and score entries are
        // tied to Classic.
        achievements.Achievements = new List<Achievement>
        {
            new Achievement(0, "Achi_Gameplay_Talent", 0, "Achi_Gameplay_Talent", "achievement_talent", "Play 50 games") { AType = AchievementType.Gameplay, AchiValue = 50 },
            new Achievement(1, "Achi_Gameplay_HexMaster", 0, "Achi_Gameplay_HexMaster", "achievement_hexmaster", "Play 250 games") { AType = AchievementType.Gameplay, AchiValue = 250 },
            new Achievement(2, "Achi_Combination_256", 0, "Achi_Combination_256", "achievement_256", "Merge a 256") { AType = AchievementType.Combination, Mode = GameModes.Classic, AchiValue = 256 },
            new Achievement(3, "Achi_Score_1000", 0, "Achi_Score_1000", "achievement_score_1000", "Score 1000 in classic") { AType = AchievementType.Score, Mode = GameModes.Classic, AchiValue = 1000 },
        };
    }

    /// <summary>The board's popups: end-of-board powers, restart, tutorial end, game over and pause.</summary>
    public static void GamePlay_Popups()
    {
        ScreenPowerUps powers = Add<ScreenPowerUps>("ScreenPowerUps");
        // The visible parts live under Content, which is deactivated at the end of this block,
        // while the ScreenPowerUps object itself stays active.
        powers.Content = Obj("Content", powers.transform);
        Transform c = powers.Content.transform;
        c.localPosition = new Vector3(0f, 0f, -5f);
        SpriteObj("Background", c, "popup_bg");
        powers.TitleTT = Text("Title", c, "boardFullTitle", 3f);
        powers.MessageTT = Text("Message", c, "boardFullMessage", 2f);
        powers.CoinsTM = Label("Coins", c);
        powers.CoinsTM.transform.localPosition = new Vector3(0f, 4f, 0f);
        // The undo and remove buttons reuse the HUD buttons' notification names, UseUndo and
        // UserPower, but post them on the "EndGamePowerUps" layer.
        powers.undoStepButton = Btn("UseUndo", c, "UseUndo", "", "EndGamePowerUps").gameObject;
        powers.undoStepButton.transform.localPosition = new Vector3(-1f, 0f, 0f);
        powers.UndoTT = Text("Label", powers.undoStepButton.transform, "useUndo", 0f);
        powers.removeCellButton = Btn("UserPower", c, "UserPower", "", "EndGamePowerUps").gameObject;
        powers.removeCellButton.transform.localPosition = new Vector3(1f, 0f, 0f);
        powers.RemoveCellTT = Text("Label", powers.removeCellButton.transform, "removeXTiles", 0f);
        powers.RemoveCellTM = powers.RemoveCellTT.GetComponent<TextMesh>();
        powers.RemoveCellNumberTM = Label("Number", powers.removeCellButton.transform);
        powers.RemoveCellNumberTM.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        // The no-thanks button's object name and its notification both come from one Notifications
        // constant, so they always match.
        Button noThanks = Btn(Notifications.NoThanksPowerUpsButton, c, Notifications.NoThanksPowerUpsButton, "", "EndGamePowerUps");
        noThanks.transform.localPosition = new Vector3(0f, -2f, 0f);
        powers.NoThanksTT = Text("Label", noThanks.transform, "noThanks", 0f);
        powers.Content.SetActive(false);
        SetLayer(powers.gameObject, "UI");

        RestartGamePopup restart = Add<RestartGamePopup>("RestartGamePopup");
        GameObject content = PopupContent(restart.transform);
        restart.content = content;
        restart.titleGT = Text("Title", content.transform, "restartTitle", 2f);
        restart.messageGT = Text("Message", content.transform, "restartMessage", 1f);
        // Unlike the confirm menus, restart's yes and no buttons post two different notifications,
        // RestartOKButton and RestartCloseButton.
        restart.yesGT = PopupButtonText(PopupButton("RestartOKButton", content.transform, "RestartOKButton", "RestartGamePopup", "Yes", -1f));
        restart.noGT = PopupButtonText(PopupButton("RestartCloseButton", content.transform, "RestartCloseButton", "RestartGamePopup", "No", 1f));
        SetLayer(restart.gameObject, "UI");

        TutorialEndPopup tutorialEnd = Add<TutorialEndPopup>("TutorialEndPopup");
        content = PopupContent(tutorialEnd.transform);
        tutorialEnd.content = content;
        tutorialEnd.titleGT = Text("Title", content.transform, "tutorialEndTitle", 2f);
        tutorialEnd.messageGT = Text("Message", content.transform, "tutorialEndMessage", 1f);
        // The tutorial-end OK button's text is not kept, unlike the restart buttons' texts.
        PopupButton(Notifications.TutorialEndPopupClose, content.transform, Notifications.TutorialEndPopupClose, "TutorialEndPopup", "ok", 0f);
        SetLayer(tutorialEnd.gameObject, "UI");

        // GamePlay_PopupsBrawl later finds the GameOverMenu built here, so it must run after this
        // part.
        BoardGameOver();

        PauseBoard pause = Add<PauseBoard>("PauseBoard");
        pause.backgroundSR = SpriteObj("Background", pause.transform, "pause_bg");
        pause.dimmerSR = SpriteObj("Dimmer", pause.transform, "dimmer");
        pause.resumeTM = Text("Resume", pause.transform, "tapToResume", 0f).GetComponent<TextMesh>();
        // The pause colour is black at 0.8 alpha and the dim colour is black at 0.5.
        pause.pauseColor = new Color(0f, 0f, 0f, 0.8f);
        pause.dimColor = new Color(0f, 0f, 0f, 0.5f);
        SetLayer(pause.gameObject, "UI");
    }

    /// <summary>The game-over screen: score, best, earned coins, replay, home, mode switch and share.</summary>
    static void BoardGameOver()
    {
        GameOverMenu over = Add<GameOverMenu>("GameOverMenu");
        // The AudioSource is added to the menu's own object, which is never deactivated here.
        Add<AudioSource>(over.gameObject);
        Transform t = over.transform;
        over.GameOverParentObj = Obj("GameOverParent", t);
        // z -6 puts game over in front of the HUD menus and popups, which sit at -5.
        over.GameOverParentObj.transform.localPosition = new Vector3(0f, 0f, -6f);
        Transform p = over.GameOverParentObj.transform;
        over.GRRegular = Obj("Regular", p);
        Transform r = over.GRRegular.transform;
        over.SPGameOverTitleTT = Text("Title", r, "Score", 3f);
        over.Score = Label("Score", r);
        over.Score.transform.localPosition = new Vector3(0f, 2f, 0f);
        over.HighscoreTT = Text("Best", r, "bestScore", 1f);
        over.BestScore = over.HighscoreTT.GetComponent<TextMesh>();
        over.SPEarnCoinGroup = Obj("EarnedCoins", r);
        over.EarnedCoinTT = Text("Title", over.SPEarnCoinGroup.transform, "coinsEarned", 0f);
        over.EarnedCoinTM = Label("Coins", over.SPEarnCoinGroup.transform);
        over.EarnedCoinTM.transform.localPosition = new Vector3(1.5f, 0f, 0f);
        // The wallet label hangs off GameOverParent rather than Regular, so it stays visible when
        // GamePlay_PopupsBrawl hides Regular.
        over.Coins = Label("Wallet", p);
        over.Coins.transform.localPosition = new Vector3(1.5f, 4.2f, 0f);
        over.RestartButton = Icon(Btn("ReplyGame", r, "ReplyGame", "", "Game Over"), "replay");
        over.RestartButton.transform.localPosition = new Vector3(-1f, -2f, 0f);
        Icon(Btn("GoToHome", r, "GoToHome", "", "Game Over"), "home").transform.localPosition = new Vector3(1f, -2f, 0f);
        // Both switches share the spot (0, -3) and carry data "1" and "0", like the HUD pair. Each
        // gets a translated label.
        over.SwitchToExtreme = Btn("SwitchToExtreme", r, "ChangeMode", "1", "Game Over").gameObject;
        Text("Label", over.SwitchToExtreme.transform, "stExtreme", 0f);
        over.SwitchToExtreme.transform.localPosition = new Vector3(0f, -3f, 0f);
        over.SwitchToClassic = Btn("SwitchToClassic", r, "ChangeMode", "0", "Game Over").gameObject;
        Text("Label", over.SwitchToClassic.transform, "stClassic", 0f);
        over.SwitchToClassic.transform.localPosition = new Vector3(0f, -3f, 0f);
        over.ShareButton = Btn("ShareScoreButton", r, "ShareScoreButton", "", "Game Over").gameObject;
        // The share button's renderer is kept in ShareSprite, while the renderers that Icon adds
        // to other buttons are not stored.
        over.ShareSprite = over.ShareButton.AddComponent<SpriteRenderer>();
        over.ShareSprite.sprite = new Sprite { name = "share" };
        over.ShareButton.transform.localPosition = new Vector3(0f, -4f, 0f);
        // The free-coins button is a child of the parent at (2.3, 4.2), beside the wallet at x
        // 1.5.
        over.FreeCashButton = Icon(Btn("ShowFreeCoinMenu", p, "ShowFreeCoinMenu", "", "Game Over"), "free_coins").gameObject;
        over.FreeCashButton.transform.localPosition = new Vector3(2.3f, 4.2f, 0f);
        over.Background = Obj("Background", p);
        over.OuterBgSprite = SpriteObj("Outer", over.Background.transform, "gameover_outer");
        over.InnerBgSprite = SpriteObj("Inner", over.Background.transform, "gameover_inner");
        // PunchInOutObjects lists the title, score, best and replay objects.
        over.PunchInOutObjects = new List<GameObject> { over.SPGameOverTitleTT.gameObject, over.Score.gameObject, over.HighscoreTT.gameObject, over.RestartButton.gameObject };

        over.animCoins = Add<AnimCoins>("AnimCoins", p);
        over.animCoins.coin = SpriteObj("Coin", over.animCoins.transform, "coin").gameObject;
        over.animCoins.coin.SetActive(false);
        // AnimCoins is given its inactive coin sprite, the earned-coins label as from and the
        // wallet label as to. AnimAddCoins gets a coin icon placed under the wallet label.
        over.animCoins.from = over.EarnedCoinTM.transform;
        over.animCoins.to = over.Coins.transform;
        over.animAddCoins = Add<AnimAddCoins>("AnimAddCoins", p);
        over.animAddCoins.icon = SpriteObj("WalletCoin", over.Coins.transform, "coin").transform;

        // This is the only FillReferences call given typeof(TextTranslator). It runs before the
        // parent is deactivated.
        FillReferences(over.gameObject, typeof(TextTranslator));
        // Only GameOverParent is hidden; the GameOverMenu object and its AudioSource stay active.
        over.GameOverParentObj.SetActive(false);
        SetLayer(over.gameObject, "UI");
    }
}
