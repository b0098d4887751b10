using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// The challenge (career) screen's logic: asks the server for the rankings of the challenge's
/// category under the chosen filter and hands them to the career window.
/// </summary>
public class ChallengeModeScreenControl : MonoBehaviour
{
    public RankingList list;
    public bool isHidden = true;

    string category;
    bool endScreen;
    bool refreshNeeded = true;
    ChallengeRankingFilter filter = ChallengeRankingFilter.Global;
    List<Ranking> rankings = new List<Ranking>();

    ScreenControl screen
    {
        get { return ZENVINIASingleton<ScreenControl>.Instance; }
    }

    /// <summary>
    /// Shows the career window for category; the rankings are fetched again when the category
    /// changed or a refresh was flagged.
    /// </summary>
    public void Show(string category, bool endScreen)
    {
        isHidden = false;
        if (category != this.category)
            refreshNeeded = true;
        this.category = category;
        this.endScreen = endScreen;

        if (refreshNeeded)
            RequestRankings();
        else
            ShowCareer();
    }

    void RequestRankings()
    {
        refreshNeeded = false;
        Request request;
        if (filter == ChallengeRankingFilter.Global)
            request = ZENVINIARequests.GetGlobalHighscores((r, user, total, timeToReset, week) => GotRankings(r), category, MultiplayerSettings.topScores, null);
        else if (filter == ChallengeRankingFilter.Country)
            request = ZENVINIARequests.GetCountryHighscores((r, user) => GotRankings(r), category);
        else
            request = ZENVINIARequests.GetFriendsHighscores((r, user) => GotRankings(r), category);
        request.RequestSent = () => screen.loadingWindowControl.Show("RetrievingRankings", "RETRIEVING RANKINGS...");
        Client.Instance.requestQueue.Add(request);
    }

    void GotRankings(Ranking[] rankingsArray)
    {
        screen.loadingWindowControl.Hide();
        rankings = new List<Ranking>(rankingsArray);
        // A reply arriving after the screen was closed does not open it again.
        if (!isHidden)
            ShowCareer();
    }

    void ShowCareer()
    {
        CareerWindowControl career = screen.careerWindowControl;
        career.Show(rankings, ChangeRanking, ChallengeRankingType.HighscoreFreeAchievements, endScreen);
        // Friends are known only through Facebook.
        if (filter == ChallengeRankingFilter.Friends && !ZENVINIAHandler.IsLoggedInToFB())
            career.ShowLoginPopup();
    }

    void ChangeRanking(ChallengeRankingFilter rankingFilter)
    {
        filter = rankingFilter;
        RequestRankings();
    }

    public void RefreshButton()
    {
        ZENVINIAHandler.OnTracking(ZENVINIATrackingType.Refresh);
        RequestRankings();
    }

    public void LoginToFB()
    {
        ZENVINIAHandler.LoginToFB();
    }

    /// <summary>Invitations go out through Facebook, which needs a login first.</summary>
    public void InviteFriends()
    {
        ZENVINIAHandler.OnTracking(ZENVINIATrackingType.InviteFB);
        if (!ZENVINIAHandler.IsLoggedInToFB())
            ZENVINIAHandler.LoginToFB();
    }

    public void SetRefreshFlags()
    {
        refreshNeeded = true;
    }
}
}
