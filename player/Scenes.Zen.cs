// The start: the challenge kit's screen (ZENVINIA windows, its game-server client and manager),
// cloud save, push notifications, Tapjoy and the live multiplayer client, placed in the scenes the
// game uses them from. Each kit button posts its own notification; ZenButtons answers it with the
// window method the button is wired to, as a Unity Button's onClick would.
using System.Collections.Generic;
using UnityEngine;
using ZENVINIA;

public static partial class Scenes
{
    public static void Splash_Zen()
    {
        // The splash scene creates the cloud save object, and puts both Tapjoy components on one
        // shared object.
        new GameObject("CloudSave").AddComponent<CloudSave>();
        GameObject tapjoy = new GameObject("Tapjoy");
        tapjoy.AddComponent<TapjoyUnity.TapjoyCallbacksSample>();
        tapjoy.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
    }

    public static void MainMenu_Zen()
    {
        // BuildZenKit runs before the challenge button is made. ZenButtons registers its observers
        // in Awake, which runs when the kit root is activated, so ZenShowMain is observed before
        // this button can be pressed.
        BuildZenKit();
        new GameObject("RemoteNotiManager").AddComponent<RemoteNotiManager>();
        // On the main menu's screen, so it leaves with the menu when the store or settings open.
        ZenButton("ChallengeButton", Object.FindObjectOfType<MainMenu>().MainMenuParentObj.transform, "ZenShowMain", "CHALLENGE", 0f, -4f);
    }

    public static void GamePlay_Zen()
    {
        // The game scene calls BuildZenKit as well, so the kit exists even when play starts
        // without the main menu; if the menu already built it, the call returns at once.
        BuildZenKit();
        new GameObject("PhotonClient").AddComponent<PhotonClient>();
    }

    /// <summary>
    /// The kit lives across scenes, so it is built once, by the first scene that needs it.
    /// </summary>
    static void BuildZenKit()
    {
        // A non-null manager Instance is taken to mean a kit already exists. Since the root
        // outlives scene loads, building again would add a second set of windows and a second
        // observer for every notification.
        if (ZENVINIAManager.Instance != null)
            return;

        // Built inactive, so every window's Awake runs with its fields set, as in a loaded scene.
        GameObject root = new GameObject("ZENVINIA");
        root.SetActive(false);
        root.transform.position = new Vector3(0f, 0f, -5f);
        // The root is kept across scene loads, so every window below lives as long as the game.
        Object.DontDestroyOnLoad(root);

        root.AddComponent<Client>();
        ZENVINIAManager manager = root.AddComponent<ZENVINIAManager>();
        // Three avatars with ids 1 to 3; the first two are owned and the third is not.
        manager.avatars = new List<Avatar>
        {
            new Avatar { avatarId = 1, name = "AVATAR 1", owned = true },
            new Avatar { avatarId = 2, name = "AVATAR 2", owned = true },
            new Avatar { avatarId = 3, name = "AVATAR 3", owned = false },
        };
        // The single category uses ZENVINIARequests.defaultCategory as its id.
        manager.categories = new List<Category> { new Category { categoryId = ZENVINIARequests.defaultCategory } };

        ScreenControl screen = root.AddComponent<ScreenControl>();
        manager.zenviniaScreen = screen;
        // screen is set on ZenButtons before the root is activated, because every handler reads a
        // control field from it.
        ZenButtons buttons = root.AddComponent<ZenButtons>();
        buttons.screen = screen;

        // Main window
        GameObject main = ZenObject("MainWindow", root.transform);
        // Each window's control and view sit on the same GameObject. ZenButtons relies on this
        // when it calls GetComponent on a control to reach its view.
        screen.mainWindowControl = main.AddComponent<MainWindowControl>();
        main.AddComponent<MainWindowView>();
        ZenText("Title", main.transform, "CHALLENGE", 0f, 4f);
        ZenButton("Battles", main.transform, "ZenShowBattles", "BATTLES", 0f, 2f);
        ZenButton("Rankings", main.transform, "ZenShowRanking", "RANKINGS", 0f, 1f);
        ZenButton("Avatar", main.transform, "ZenChooseAvatar", "AVATAR", 0f, 0f);
        ZenButton("Career", main.transform, "ZenShowCareer", "CHALLENGE RANKINGS", 0f, -2f);
        ZenButton("MainBack", main.transform, "ZenMainBack", "BACK", 0f, -3f);
        // A null label skips the Label text. The two texts added right after become
        // FbButtonControl's LogIn and LogOut objects instead.
        GameObject fb = ZenButton("Facebook", main.transform, "ZenFacebook", null, 0f, -1f);
        FbButtonControl fbControl = fb.AddComponent<FbButtonControl>();
        fbControl.LogIn = ZenText("LogIn", fb.transform, "LOG IN WITH FACEBOOK", 0f, 0f).gameObject;
        fbControl.LogOut = ZenText("LogOut", fb.transform, "LOG OUT", 0f, 0f).gameObject;
        buttons.fbButton = fbControl;

        // Battles window
        GameObject battle = ZenObject("BattleWindow", root.transform);
        screen.battleWindowControl = battle.AddComponent<BattleWindowControl>();
        BattleWindowView battleView = battle.AddComponent<BattleWindowView>();
        ZenText("Title", battle.transform, "BATTLES", 0f, 4f);
        battleView.battlesPanel = ZenObject("BattlesPanel", battle.transform);
        // Three rows land at y 2.5, 1.5 and 0.5. Row i posts "ZenCancelBattle" + (i + 1), so the
        // count must match the three ZenCancelBattle handlers and their indexes 0 to 2.
        battleView.rows = new BattleRow[3];
        for (int i = 0; i < battleView.rows.Length; i++)
        {
            GameObject row = ZenObject("Battle" + (i + 1), battleView.battlesPanel.transform);
            row.transform.localPosition = new Vector3(0f, 2.5f - i, 0f);
            battleView.rows[i] = row.AddComponent<BattleRow>();
            battleView.rows[i].battleWindowControl = screen.battleWindowControl;
            battleView.rows[i].label = ZenText("Label", row.transform, "", -1f, 0f);
            ZenButton("Cancel", row.transform, "ZenCancelBattle" + (i + 1), "CANCEL", 2f, 0f);
        }
        // NewBattle sits at y -1 on the panel, below the third row at 0.5.
        ZenButton("NewBattle", battleView.battlesPanel.transform, "ZenStartNewBattle", "NEW BATTLE", 0f, -1f);
        // The new-battle popup is a child of the window, not of the battles panel, so it is a
        // separate object from the row list.
        battleView.startNewBattlePopup = ZenObject("StartNewBattlePopup", battle.transform);
        ZenText("Title", battleView.startNewBattlePopup.transform, "START A NEW BATTLE", 0f, 2.5f);
        ZenButton("Random", battleView.startNewBattlePopup.transform, "ZenStartBattleRandom", "RANDOM OPPONENT", 0f, 1.5f);
        ZenButton("Friend", battleView.startNewBattlePopup.transform, "ZenStartBattleFriend", "PLAY A FRIEND", 0f, 0.5f);
        ZenButton("Invite", battleView.startNewBattlePopup.transform, "ZenStartBattleInvite", "INVITE", 0f, -0.5f);
        ZenButton("BattlesRefresh", battle.transform, "ZenRefreshBattles", "REFRESH", 2f, -3f);
        ZenButton("BattlesBack", battle.transform, "ZenBattlesBack", "BACK", 0f, -3f);

        // Ranking window
        GameObject ranking = ZenObject("RankingWindow", root.transform);
        screen.rankingWindowControl = ranking.AddComponent<RankingWindowControl>();
        RankingWindowView rankingView = ranking.AddComponent<RankingWindowView>();
        // The view is assigned to the control because ZenButtons reaches GlobalButton and
        // FriendsButton through rankingWindowControl.rankingWindowView.
        screen.rankingWindowControl.rankingWindowView = rankingView;
        ZenText("Title", ranking.transform, "RANKINGS", 0f, 4f);
        ZenButton("Global", ranking.transform, "ZenRankingGlobal", "GLOBAL", -1.5f, 3f);
        ZenButton("Friends", ranking.transform, "ZenRankingFriends", "FRIENDS", 1.5f, 3f);
        rankingView.list = ZenRankingList(ranking.transform);
        ZenButton("RankingBack", ranking.transform, "ZenRankingBack", "BACK", 0f, -3f);

        // Career (challenge leaderboard) window, one view for the regular, additive and end screens
        GameObject career = ZenObject("CareerWindow", root.transform);
        // The view is built before the control, so the control can be given all three view fields
        // and its tabs together once it is added.
        CareerWindowView careerView = career.AddComponent<CareerWindowView>();
        ZenText("Title", career.transform, "CHALLENGE RANKINGS", 0f, 4f);
        careerView.labels = ZenText("Labels", career.transform, "RANK  NAME  SCORE", 0f, 2.5f).gameObject;
        careerView.rankingsPanel = ZenObject("RankingsPanel", career.transform);
        careerView.carrerRankingsList = ZenRankingList(careerView.rankingsPanel.transform);
        careerView.singlePanel = ZenObject("SinglePanel", career.transform);
        ZenButton("Gold", careerView.singlePanel.transform, "ZenCareerGold", "GOLD", -2f, 1f);
        ZenButton("Silver", careerView.singlePanel.transform, "ZenCareerSilver", "SILVER", 0f, 1f);
        ZenButton("Bronze", careerView.singlePanel.transform, "ZenCareerBronze", "BRONZE", 2f, 1f);
        careerView.errorText = ZenText("Error", career.transform, "RANKINGS UNAVAILABLE", 0f, 0f).gameObject;
        careerView.loginPopup = ZenObject("LoginPopup", career.transform);
        ZenText("Text", careerView.loginPopup.transform, "LOG IN TO SEE YOUR FRIENDS", 0f, 1f);
        ZenButton("LoginToFB", careerView.loginPopup.transform, "ZenCareerLogin", "LOG IN", 0f, 0f);
        careerView.inviteFriendsPopup = ZenObject("InviteFriendsPopup", career.transform);
        ZenButton("InviteFriend", careerView.inviteFriendsPopup.transform, "ZenCareerInvite", "INVITE A FRIEND", 0f, 0f);
        careerView.noFriendsPopup = ZenObject("NoFriendsPopup", career.transform);
        ZenText("Text", careerView.noFriendsPopup.transform, "NO FRIENDS PLAY YET", 0f, 1f);
        CareerWindowControl careerControl = career.AddComponent<CareerWindowControl>();
        careerControl.regularCareerWindowView = careerView;
        careerControl.additiveCareerWindowView = careerView;
        careerControl.endGameCareerWindowView = careerView;
        // The three tabs sit in a row at y 3.3, at x -2, 0 and 2.
        careerControl.globalTab = ZenTab("GlobalTab", career.transform, "ZenCareerGlobal", "GLOBAL", -2f);
        careerControl.countryTab = ZenTab("CountryTab", career.transform, "ZenCareerCountry", "COUNTRY", 0f);
        careerControl.friendsTab = ZenTab("FriendsTab", career.transform, "ZenCareerFriends", "FRIENDS", 2f);
        ZenButton("Single", career.transform, "ZenCareerSingle", "SINGLE PLAYER", -2f, -2f);
        ZenButton("RankingsState", career.transform, "ZenCareerRankings", "RANKINGS", 2f, -2f);
        ZenButton("CareerRefresh", career.transform, "ZenCareerRefresh", "REFRESH", 2f, -3f);
        ZenButton("Play", career.transform, "ZenCareerPlay", "PLAY", -2f, -3f);
        ZenButton("CareerBack", career.transform, "ZenCareerBack", "BACK", 0f, -3f);
        // The career control is handed to screen only after it is fully wired.
        screen.careerWindowControl = careerControl;

        // Avatar choice
        GameObject avatar = ZenObject("ChooseAvatarWindow", root.transform);
        screen.chooseAvatarWindowControl = avatar.AddComponent<ChooseAvatarWindowControl>();
        ChooseAvatarWindowView avatarView = avatar.AddComponent<ChooseAvatarWindowView>();
        ZenText("Title", avatar.transform, "CHOOSE YOUR AVATAR", 0f, 4f);
        avatarView.opponentText = ZenText("Opponent", avatar.transform, "", 0f, 3f);
        GameObject subview = ZenObject("PlayerAvatar", avatar.transform);
        // The player avatar subview is its own child object; its Previous and Next buttons sit 2
        // to either side of the name text.
        avatarView.playerAvatarSubview = subview.AddComponent<PlayerAvatarSubview>();
        avatarView.playerAvatarSubview.avatarText = ZenText("Name", subview.transform, "", 0f, 1f);
        ZenButton("Previous", subview.transform, "ZenAvatarPrevious", "<", -2f, 1f);
        ZenButton("Next", subview.transform, "ZenAvatarNext", ">", 2f, 1f);
        ZenButton("AvatarPlay", avatar.transform, "ZenAvatarPlay", "PLAY", 0f, -3f);

        // Shared popup and loading overlay, over the other windows
        GameObject popup = ZenObject("PopupWindow", root.transform);
        // The popup's local z of -1 and the loading window's -2 put them at world z -6 and -7,
        // against -5 for the other windows.
        popup.transform.localPosition = new Vector3(0f, 0f, -1f);
        screen.popupWindowControl = popup.AddComponent<PopupWindowControl>();
        // isTakingFullControl is set to false only on the popup and loading controls.
        screen.popupWindowControl.isTakingFullControl = false;
        PopupWindowView popupView = popup.AddComponent<PopupWindowView>();
        popupView.message = ZenText("Message", popup.transform, "", 0f, 1f);
        ZenButton("Positive", popup.transform, "ZenPopupPositive", "OK", -1f, -1f);
        popupView.negativeButton = ZenButton("Negative", popup.transform, "ZenPopupNegative", "NO", 1f, -1f);

        GameObject loading = ZenObject("LoadingWindow", root.transform);
        loading.transform.localPosition = new Vector3(0f, 0f, -2f);
        screen.loadingWindowControl = loading.AddComponent<LoadingWindowControl>();
        screen.loadingWindowControl.isTakingFullControl = false;
        loading.AddComponent<LoadingWindowView>().text = ZenText("Text", loading.transform, "", 0f, 0f);

        // dependentWindows can only be set once all four listed windows exist; the popup and
        // loading windows are not in the list.
        screen.mainWindowControl.dependentWindows = new WindowControl[] { screen.battleWindowControl, screen.rankingWindowControl, screen.chooseAvatarWindowControl, screen.careerWindowControl };
        // The kit's windows overlay the screen: on the UI layer, the game's HUD camera shows them over the board too.
        SetLayer(root, "UI");
        // Activation comes last: every component's Awake runs here with its fields set and with
        // the whole tree already on the UI layer.
        root.SetActive(true);
    }

    static GameObject ZenObject(string name, Transform parent)
    {
        // ZenObject parents the new object and zeroes its local position; callers that need a
        // position set it afterwards.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static TextMesh ZenText(string name, Transform parent, string text, float x, float y)
    {
        GameObject go = ZenObject(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0f);
        TextMesh tm = go.AddComponent<TextMesh>();
        tm.text = text;
        return tm;
    }

    static GameObject ZenButton(string name, Transform parent, string notification, string label, float x, float y)
    {
        // Btn gets only the notification here. The label is optional, so a null label leaves a
        // button with no text child.
        GameObject go = Btn(name, parent, notification).gameObject;
        go.transform.localPosition = new Vector3(x, y, 0f);
        if (label != null)
            ZenText("Label", go.transform, label, 0f, 0f);
        return go;
    }

    static CareerTab ZenTab(string name, Transform parent, string notification, string label, float x)
    {
        // A tab is a ZenButton at y 3.3 with a CareerTab and a "^" highlight 0.4 below its centre.
        GameObject go = ZenButton(name, parent, notification, label, x, 3.3f);
        CareerTab tab = go.AddComponent<CareerTab>();
        tab.highlight = ZenText("Selected", go.transform, "^", 0f, -0.4f).gameObject;
        return tab;
    }

    static RankingList ZenRankingList(Transform parent)
    {
        GameObject go = ZenObject("List", parent);
        RankingList list = go.AddComponent<RankingList>();
        // Five rows land at y 2, 1.2, 0.4, -0.4 and -1.2. The empty text shares the first row's y
        // of 2.
        list.rows = new TextMesh[5];
        for (int i = 0; i < list.rows.Length; i++)
            list.rows[i] = ZenText("Row" + (i + 1), go.transform, "", 0f, 2f - 0.8f * i);
        list.emptyText = ZenText("Empty", go.transform, "NO SCORES YET", 0f, 2f);
        return list;
    }
}

/// <summary>
/// The kit's buttons' onClick wiring: each method is a button's notification and calls the window
/// method the button is wired to.
/// </summary>
public class ZenButtons : MonoBehaviour
{
    /// <summary>
    /// screen and fbButton are set by BuildZenKit before the root is activated, and every handler
    /// below reads one of them.
    /// </summary>
    public ScreenControl screen;
    public FbButtonControl fbButton;

    /// <summary>
    /// Each name is both an observer registration and the name of a handler below. This instance is
    /// registered only for these names, so a kit button's notification string has to appear here
    /// exactly.
    /// </summary>
    static readonly string[] names =
    {
        "ZenShowMain", "ZenShowBattles", "ZenShowRanking", "ZenChooseAvatar", "ZenShowCareer", "ZenMainBack", "ZenFacebook",
        "ZenCancelBattle1", "ZenCancelBattle2", "ZenCancelBattle3", "ZenStartNewBattle", "ZenStartBattleRandom",
        "ZenStartBattleFriend", "ZenStartBattleInvite", "ZenRefreshBattles", "ZenBattlesBack",
        "ZenRankingGlobal", "ZenRankingFriends", "ZenRankingBack",
        "ZenCareerGold", "ZenCareerSilver", "ZenCareerBronze", "ZenCareerLogin", "ZenCareerInvite",
        "ZenCareerGlobal", "ZenCareerCountry", "ZenCareerFriends", "ZenCareerSingle", "ZenCareerRankings",
        "ZenCareerRefresh", "ZenCareerPlay", "ZenCareerBack",
        "ZenAvatarPrevious", "ZenAvatarNext", "ZenAvatarPlay", "ZenPopupPositive", "ZenPopupNegative"
    };

    void Awake()
    {
        // For the kit this runs when BuildZenKit activates the root, which is after screen and
        // fbButton are assigned.
        foreach (string n in names)
            NotificationCentre.Me.AddObserver(this, n);
    }

    void ZenShowMain() { screen.mainWindowControl.Show(); }
    void ZenShowBattles() { screen.mainWindowControl.ShowBattlesButton(); }
    void ZenShowRanking() { screen.mainWindowControl.ShowRankingButton(); }
    void ZenChooseAvatar() { screen.chooseAvatarWindowControl.Show(); }
    /// <summary>
    /// The career window opens through ZENVINIAHandler with both flags false, not through screen's
    /// control.
    /// </summary>
    void ZenShowCareer() { ZENVINIAHandler.ShowChallengeScreen(false, false); }
    void ZenMainBack() { screen.mainWindowControl.BackButton(); }
    void ZenFacebook() { fbButton.Button(); }

    /// <summary>
    /// The handlers map to row indexes 0 to 2 because the buttons are numbered from 1.
    /// </summary>
    void ZenCancelBattle1() { BattleRows()[0].CancelButton(); }
    void ZenCancelBattle2() { BattleRows()[1].CancelButton(); }
    void ZenCancelBattle3() { BattleRows()[2].CancelButton(); }
    void ZenStartNewBattle() { screen.battleWindowControl.StartNewBattleButton(); }
    void ZenStartBattleRandom() { screen.battleWindowControl.StartBattleRandomButton(); }
    void ZenStartBattleFriend() { screen.battleWindowControl.StartBattleFriendButton(); }
    void ZenStartBattleInvite() { screen.battleWindowControl.StartBattleInviteButton(); }
    void ZenRefreshBattles() { screen.battleWindowControl.RefreshBattleScreen(); }
    void ZenBattlesBack() { screen.battleWindowControl.BackButton(); }

    void ZenRankingGlobal() { screen.rankingWindowControl.rankingWindowView.GlobalButton(); }
    void ZenRankingFriends() { screen.rankingWindowControl.rankingWindowView.FriendsButton(); }
    void ZenRankingBack() { screen.rankingWindowControl.BackButton(); }

    void ZenCareerGold() { screen.careerWindowControl.GoldButton(); }
    void ZenCareerSilver() { screen.careerWindowControl.SilverButton(); }
    void ZenCareerBronze() { screen.careerWindowControl.BronzeButton(); }
    void ZenCareerLogin() { screen.careerWindowControl.LoginToFBButton(); }
    void ZenCareerInvite() { screen.careerWindowControl.InviteAFriendButton(); }
    /// <summary>
    /// The tab handlers go through the CareerTab objects stored on the career control.
    /// </summary>
    void ZenCareerGlobal() { screen.careerWindowControl.globalTab.Click(); }
    void ZenCareerCountry() { screen.careerWindowControl.countryTab.Click(); }
    void ZenCareerFriends() { screen.careerWindowControl.friendsTab.Click(); }
    void ZenCareerSingle() { screen.careerWindowControl.SinglePlayerButton(); }
    void ZenCareerRankings() { screen.careerWindowControl.RankingsButton(); }
    void ZenCareerRefresh() { screen.careerWindowControl.RefreshButton(); }
    void ZenCareerPlay() { screen.careerWindowControl.PlayButton(); }
    void ZenCareerBack() { screen.careerWindowControl.BackButton(); }

    /// <summary>
    /// GetComponent finds the view because BuildZenKit put the view and the control on the same
    /// ChooseAvatarWindow object.
    /// </summary>
    void ZenAvatarPrevious() { screen.chooseAvatarWindowControl.GetComponent<ChooseAvatarWindowView>().playerAvatarSubview.PreviousButton(); }
    void ZenAvatarNext() { screen.chooseAvatarWindowControl.GetComponent<ChooseAvatarWindowView>().playerAvatarSubview.NextButton(); }
    void ZenAvatarPlay() { screen.chooseAvatarWindowControl.PlayButton(); }
    void ZenPopupPositive() { screen.popupWindowControl.PositiveButton(); }
    void ZenPopupNegative() { screen.popupWindowControl.NegativeButton(); }

    BattleRow[] BattleRows()
    {
        // The battle view is found the same way, because it shares the BattleWindow object with
        // its control.
        return screen.battleWindowControl.GetComponent<BattleWindowView>().rows;
    }
}
