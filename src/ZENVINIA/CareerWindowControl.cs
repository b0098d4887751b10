/*
 * Controls the challenge leaderboard window, which has three interchangeable views (regular,
 * additive-highscore and end-of-game), each with its own global, country and friends tabs. Show
 * picks the view for the ranking type and points the shared ChallengeModeScreenControl at that
 * view's list. It then stores the caller's ranking-change handler and draws either the rankings or
 * the single-player state. A tab click marks the matching tab in every set and passes the filter
 * to that handler; refresh, login and invite actions go to ChallengeModeScreenControl. The medal
 * buttons report the chosen challenger, flag a refresh and close the window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
public class CareerWindowControl : WindowControl
{
    public CareerWindowView regularCareerWindowView;
    public CareerWindowView additiveCareerWindowView;
    public CareerWindowView endGameCareerWindowView;
    /// <summary>
    /// The view in current use; Show and SetWindowView switch it, and every popup and state method
    /// acts on it.
    /// </summary>
    [HideInInspector]
    public CareerWindowView careerWindowView;
    [HideInInspector]
    public ChallengeModeScreenControl challengeModeScreenControl;

    /// <summary>
    /// Tabs of the regular view. Any of the nine tabs may be left unassigned, because Init and
    /// SetActiveTab skip null tabs.
    /// </summary>
    public CareerTab globalTab;
    public CareerTab countryTab;
    public CareerTab friendsTab;

    public CareerTab globalTabAdditive;
    public CareerTab countryTabAdditive;
    public CareerTab friendsTabAdditive;

    public CareerTab globalTabEndScreen;
    public CareerTab countryTabEndScreen;
    public CareerTab friendsTabEndScreen;

    public delegate void ChallengeHandler(string id);
    public delegate void ChangeRanking(ChallengeRankingFilter rankingType);
    /// <summary>
    /// Receives the filter chosen by a tab. It is assigned only through Show, and SetActiveRanking
    /// calls it without a null check, so a Show with a handler must come before any tab click.
    /// </summary>
    public ChangeRanking changeRankingButtonClicked;
    
    //Used for local navigation indie challenge
    public enum LeaderboardWindowState
    {
        SinglePlayer,
        Ranking
    }

    /// <summary>
    /// Starts as Ranking. SinglePlayerButton and RankingsButton toggle it, and Show reads it to
    /// draw rankings or the single-player state; it is not reset between shows.
    /// </summary>
    LeaderboardWindowState leaderboardWindowState = LeaderboardWindowState.Ranking;

    void Awake()
    {
        // This is the default view until Show or SetWindowView picks another.
        careerWindowView = regularCareerWindowView;

        // Creates a persistent ChallengeModeScreenControl that survives scene loads, once; a later
        // Awake of this component takes the one that is already there.
        challengeModeScreenControl = Object.FindObjectOfType<ChallengeModeScreenControl>();
        if (challengeModeScreenControl != null)
            return;
        GameObject challengeControl = new GameObject("ChallengeModeScreenControl");
        challengeControl.AddComponent<ChallengeModeScreenControl>();
        GameObject.DontDestroyOnLoad(challengeControl);
        challengeModeScreenControl = challengeControl.GetComponent<ChallengeModeScreenControl>();
    }

    public void Show(List<Ranking> rankings, ChangeRanking _changeRankingButtonClicked, ChallengeRankingType challengeRankingType, bool endScreen)
    {
        Init();

        // A window needs to override windowControl's preference of control over full screen to avoid full screen multiplayer events
        if (challengeRankingType == ChallengeRankingType.HighscoreFreeAchievements && regularCareerWindowView.doesOverrideWindowControlTakingControl != WindowView.DoesOverrideWindowControlTakingControl.Default)
        {
            // This runs before base.Show so the overriding value is in place when the window is
            // shown; a Default setting leaves the inherited value unchanged.
            isTakingFullControl = regularCareerWindowView.doesOverrideWindowControlTakingControl == WindowView.DoesOverrideWindowControlTakingControl.TakesControl;
        }

        if (challengeRankingType == ChallengeRankingType.HighscoreAdditive && additiveCareerWindowView.doesOverrideWindowControlTakingControl != WindowView.DoesOverrideWindowControlTakingControl.Default)
        {
            isTakingFullControl = additiveCareerWindowView.doesOverrideWindowControlTakingControl == WindowView.DoesOverrideWindowControlTakingControl.TakesControl;
        }

        if (!base.Show())
            return;

        // The additive view is used for HighscoreAdditive and the regular view otherwise, and the
        // end-screen flag overrides both. For example, an additive ranking shown on the end screen
        // uses endGameCareerWindowView.
        if (challengeRankingType == ChallengeRankingType.HighscoreAdditive)
            careerWindowView = additiveCareerWindowView;
        else
            careerWindowView = regularCareerWindowView;

        if (endScreen)
            careerWindowView = endGameCareerWindowView;

        // The shared control reads from the list of whichever view is now current.
        challengeModeScreenControl.list = careerWindowView.carrerRankingsList;

        // A null handler keeps the one stored by an earlier Show.
        if (_changeRankingButtonClicked != null)
            changeRankingButtonClicked = _changeRankingButtonClicked;

        if (leaderboardWindowState == LeaderboardWindowState.Ranking)
            careerWindowView.ShowRankings(rankings);
        else
            careerWindowView.ShowSingle();
    }

    /// <summary>
    /// Applies the same view selection as Show without showing the window or touching the tabs and
    /// the state.
    /// </summary>
    public void SetWindowView(ChallengeRankingType challengeRankingType, bool endScreen)
    {
        if (challengeRankingType == ChallengeRankingType.HighscoreAdditive)
            careerWindowView = additiveCareerWindowView;
        else
            careerWindowView = regularCareerWindowView;

        if (endScreen)
            careerWindowView = endGameCareerWindowView;
    }

    public void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        // The tabs of every set call the same three buttons, so global, country and friends behave
        // alike in each view.
        if (globalTab != null)
            globalTab.Init(() => { GlobalButton(); });

        if (globalTabAdditive != null)
            globalTabAdditive.Init(() => { GlobalButton(); });

        if (countryTab != null)
            countryTab.Init(() => { CountryButton(); });

        if (countryTabAdditive != null)
            countryTabAdditive.Init(() => { CountryButton(); });

        if (friendsTab != null)
            friendsTab.Init(() => { FriendsButton(); });

        if (friendsTabAdditive != null)
            friendsTabAdditive.Init(() => { FriendsButton(); });

        if (globalTabEndScreen != null)
            globalTabEndScreen.Init(() => { GlobalButton(); });

        if (countryTabEndScreen != null)
            countryTabEndScreen.Init(() => { CountryButton(); });

        if (friendsTabEndScreen != null)
            friendsTabEndScreen.Init(() => { FriendsButton(); });

        // Global starts out selected in every set.
        SetActiveTab(ChallengeRankingFilter.Global);

        isInitialized = true;
    }

    public void DisplayError(bool enabled)
    {
        careerWindowView.DisplayError(enabled);
    }
    
    void OnDisable()
    {
        // Marks the shared control as hidden whenever this window is disabled.
        if(challengeModeScreenControl != null)
            challengeModeScreenControl.isHidden = true;
    }


    public void PlayButton()
    {
        ZENVINIAHandler.StartChallengeGame(true);
    }

    public void BackButton()
    {
        ZENVINIAHandler.HideChallengeScreen();
    }

    public void GlobalButton()
    {
        SetActiveRanking(ChallengeRankingFilter.Global);
    }

    public void CountryButton()
    {
        SetActiveRanking(ChallengeRankingFilter.Country);
    }

    public void FriendsButton()
    {
        SetActiveRanking(ChallengeRankingFilter.Friends);
    }

    public void RefreshButton()
    {
        challengeModeScreenControl.RefreshButton(); 
    }

    public void LoginToFBButton()
    {
        challengeModeScreenControl.LoginToFB();
    }

    public void InviteAFriendButton()
    {
        challengeModeScreenControl.InviteFriends();
    }

    public void ShowLoginPopup()
    {
        careerWindowView.loginPopup.SetActive(true);
        careerWindowView.labels.SetActive(false);
    }

    public void ShowInviteFriendsPopup()
    {
        careerWindowView.inviteFriendsPopup.SetActive(true);
    }

    public void ShowNoFriendsPopup()
    {
        careerWindowView.noFriendsPopup.SetActive(true);
    }

    private void SetActiveRanking(ChallengeRankingFilter filter)
    {
        // Marks the tab first, then passes the filter to the handler from Show, which does the
        // fetching.
        SetActiveTab(filter);
        Debug.Log("SetActiveRanking: " + filter);
        changeRankingButtonClicked(filter);
    }

    public void SetActiveTab(ChallengeRankingFilter type)
    {
        // In each of the three sets, exactly the tab that matches the filter is active. For
        // example, Country activates countryTab, countryTabAdditive and countryTabEndScreen and
        // deactivates the other six.
        if (globalTab != null)
            globalTab.SetActive(type == ChallengeRankingFilter.Global);

        if (globalTabAdditive != null)
            globalTabAdditive.SetActive(type == ChallengeRankingFilter.Global);

        if (countryTab != null)
            countryTab.SetActive(type == ChallengeRankingFilter.Country);

        if (friendsTab != null)
            friendsTab.SetActive(type == ChallengeRankingFilter.Friends);

        if (countryTabAdditive != null)
            countryTabAdditive.SetActive(type == ChallengeRankingFilter.Country);

        if (friendsTabAdditive != null)
            friendsTabAdditive.SetActive(type == ChallengeRankingFilter.Friends);

        if (globalTabEndScreen != null)
            globalTabEndScreen.SetActive(type == ChallengeRankingFilter.Global);

        if (countryTabEndScreen != null)
            countryTabEndScreen.SetActive(type == ChallengeRankingFilter.Country);

        if (friendsTabEndScreen != null)
            friendsTabEndScreen.SetActive(type == ChallengeRankingFilter.Friends);
    }
    
    // Indie challenge special (to allow challenging friends after leaderboard while in single player)
    public void SinglePlayerButton()
    {
        // The view changes only on a real switch of state; pressing the button for the current
        // state does nothing.
        if (leaderboardWindowState == LeaderboardWindowState.Ranking)
        {
            leaderboardWindowState = LeaderboardWindowState.SinglePlayer;
            careerWindowView.SetSingleState();
        }
    }

    public void RankingsButton()
    {
        if (leaderboardWindowState == LeaderboardWindowState.SinglePlayer)
        {
            leaderboardWindowState = LeaderboardWindowState.Ranking;
            careerWindowView.SetRankingState();
        }
    }
    
    
    /// <summary>
    /// Each medal button reports its choice to ZENVINIAHandler, asks the shared control to refresh
    /// later, then closes the window.
    /// </summary>
    public void GoldButton()
    {   
        ZENVINIAHandler.OnGoldSingleChallenger();
        challengeModeScreenControl.SetRefreshFlags();
        Hide();
    }

    public void SilverButton()
    {
        ZENVINIAHandler.OnSilverSingleChallenger();
        challengeModeScreenControl.SetRefreshFlags();
        Hide();
    }

    public void BronzeButton()
    {
        ZENVINIAHandler.OnBronzeSingleChallenger();
        challengeModeScreenControl.SetRefreshFlags();
        Hide();
    }
}

}
