/*
 * Switches the career window between the rankings panel and the single-player panel. ShowRankings
 * and ShowSingle first close the login, invite and no-friends popups, hide the error text and show
 * the labels, then pick a panel; the rankings path also fills carrerRankingsList. SetSingleState
 * and SetRankingState swap panels without touching the popups.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// The career (challenge leaderboard) view: the rankings list or the single-player medals, and
/// its login, invite and no-friends popups.
/// </summary>
public class CareerWindowView : WindowView
{
    public RankingList carrerRankingsList;
    public GameObject rankingsPanel;
    public GameObject singlePanel;
    public GameObject labels;
    public GameObject errorText;
    public GameObject loginPopup;
    public GameObject inviteFriendsPopup;
    public GameObject noFriendsPopup;

    public void ShowRankings(List<Ranking> rankings)
    {
        HidePopups();
        SetRankingState();
        carrerRankingsList.Show(rankings);
    }

    public void ShowSingle()
    {
        HidePopups();
        SetSingleState();
    }

    public void DisplayError(bool enabled)
    {
        // Only toggles the text; the next ShowRankings or ShowSingle hides it again through
        // HidePopups.
        errorText.SetActive(enabled);
    }

    public void SetSingleState()
    {
        // Each state turns one panel off and the other on, so exactly one is active afterwards.
        rankingsPanel.SetActive(false);
        singlePanel.SetActive(true);
    }

    public void SetRankingState()
    {
        singlePanel.SetActive(false);
        rankingsPanel.SetActive(true);
    }

    void HidePopups()
    {
        loginPopup.SetActive(false);
        inviteFriendsPopup.SetActive(false);
        noFriendsPopup.SetActive(false);
        errorText.SetActive(false);
        labels.SetActive(true);
    }
}
}
