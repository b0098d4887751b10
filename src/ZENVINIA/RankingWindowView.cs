/*
 * Shows a rankings array in its list. The Global and Friends buttons set the filter on the
 * RankingWindowControl on the same object and call its ShowTopscores.
 */
using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The leaderboard window's list, with its Global/Friends switch.
/// </summary>
public class RankingWindowView : WindowView
{
    public RankingList list;

    public void ShowRankings(Ranking[] rankings)
    {
        list.Show(rankings);
    }

    public void GlobalButton()
    {
        ShowFiltered(RankingWindowControl.TopscoresFilter.Global);
    }

    public void FriendsButton()
    {
        ShowFiltered(RankingWindowControl.TopscoresFilter.Friends);
    }

    void ShowFiltered(RankingWindowControl.TopscoresFilter filter)
    {
        // Looked up on every click, so a missing RankingWindowControl throws a
        // NullReferenceException at the click rather than at startup.
        RankingWindowControl control = GetComponent<RankingWindowControl>();
        control.topscoresFilter = filter;
        control.ShowTopscores();
    }
}
}
