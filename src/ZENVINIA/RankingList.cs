using UnityEngine;
using System.Collections.Generic;

namespace ZENVINIA {
/// <summary>
/// A leaderboard list: one row per ranking, as many as it has rows, or a line saying it is empty.
/// </summary>
public class RankingList : MonoBehaviour
{
    public TextMesh[] rows;
    public TextMesh emptyText;

    public void Show(IList<Ranking> rankings)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            bool used = i < rankings.Count;
            rows[i].gameObject.SetActive(used);
            if (used)
                rows[i].text = rankings[i].realRank + ". " + rankings[i].name + "  " + rankings[i].score;
        }
        emptyText.gameObject.SetActive(rankings.Count == 0);
    }
}
}
