using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// The kit's manager: its configuration (avatars, categories), the checked category, the Facebook
/// handler, and the glue between the server's replies and the windows.
/// </summary>
public class ZENVINIAManager : MonoBehaviour
{
    public static ZENVINIAManager Instance;

    public ScreenControl zenviniaScreen;
    public FBHandler fbHandler = new FBHandler();

    public bool categoriesUsed = false;
    public string checkedCategory = ZENVINIARequests.defaultCategory;

    public List<Avatar> avatars = new List<Avatar>();
    public List<Category> categories = new List<Category>();

    /// <summary>The avatar of the player who challenged this player; none without an opponent.</summary>
    [HideInInspector]
    public Avatar opponentAvatar;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // A battles reply ends the "updating battles" wait.
        Client.Instance.GotBattlesInfo += () => zenviniaScreen.loadingWindowControl.Hide();
    }

    /// <summary>
    /// Rewards come from achievements and won battles; nothing the player put on the server earns
    /// one, so there is nothing to collect.
    /// </summary>
    public void CheckReward()
    {
    }

    /// <summary>Retry after a lost connection.</summary>
    public void LoadingPopupOkButton()
    {
        MultiplayerState.multiplayerBlocked = false;
        zenviniaScreen.battleWindowControl.RefreshBattles();
    }

    /// <summary>Leaves multiplayer after a lost connection.</summary>
    public void LoadingPopupBackButton()
    {
        zenviniaScreen.HideAll();
    }

    /// <summary>
    /// Keeps the chosen avatar and category, then starts the challenge game.
    /// </summary>
    public void PlayChallengeWithCategory(Category category, Avatar avatar)
    {
        if (category != null)
            checkedCategory = category.categoryId;
        if (avatar != null)
            PlayerPrefs.SetInt("ZENVINIAAvatar", avatar.avatarId);
        zenviniaScreen.chooseAvatarWindowControl.Hide();
        ZENVINIAHandler.StartChallengeGame(false);
    }

    /// <summary>The avatar the player chose last, or the first one.</summary>
    public Avatar ChosenAvatar()
    {
        return ConfigurationManager.GetAvatar(PlayerPrefs.GetInt("ZENVINIAAvatar", avatars[0].avatarId)) ?? avatars[0];
    }
}

/// <summary>
/// The kit's Facebook side: login, logout and the friends list, through the Facebook SDK.
/// </summary>
public class FBHandler
{
    public void Login(ZENVINIAAction<bool> done)
    {
        FacebookSDK.LogIn(success => done(success));
    }

    public void Logout()
    {
        FacebookSDK.LogOut();
    }

    /// <summary>
    /// Fetches the friends, then refreshes the battles without a second loading overlay.
    /// </summary>
    public void GetFriendsListAndPhotos()
    {
        FacebookSDK.GetFriends(ids =>
        {
            ScreenControl screen = ZENVINIASingleton<ScreenControl>.Instance;
            screen.loadingWindowControl.Hide();
            screen.battleWindowControl.RefreshBattles(true);
        });
    }
}
}
