using System;
using UnityEngine;
using GarviZoTranslator;

/// <summary>
/// The event board of the mode carousel: the running event's name, its time left, and the player's best
/// score and place in it, with the places gained since the carousel was last left.
/// </summary>
public class BrawlBoardHandler : MonoBehaviour
{
    public TextTranslator nameTT;
    public TextMesh timeLeft;
    public TextMesh score;
    public TextMesh rank;

    public void UpdateBrawlInfos()
    {
        if (!BrawlsDataHandler.IsBrawlAvailable())
        {
            nameTT.SetKey("BrawlTitle");
            timeLeft.text = string.Empty;
            score.text = string.Empty;
            rank.text = string.Empty;
            return;
        }

        nameTT.SetKey(BrawlsDataHandler.GetCurrentBrawlNameKey());
        TimeSpan left = BrawlsDataHandler.endTime - DateTime.UtcNow;
        timeLeft.text = left.Days > 0 ? string.Format("{0}d {1:00}h", left.Days, left.Hours) : string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
        score.text = BrawlsDataHandler.score > 0 ? "<color=#ffa500ff>" + BrawlsDataHandler.score + "</color>" : string.Empty;
        if (BrawlsDataHandler.rank > 0)
        {
            int gained = BrawlsDataHandler.previousRank > 0 ? BrawlsDataHandler.previousRank - BrawlsDataHandler.rank : 0;
            rank.text = "#" + BrawlsDataHandler.rank + (gained > 0 ? " <color=#23B72D>+" + gained + "</color>" : string.Empty);
        }
        else
        {
            rank.text = string.Empty;
        }
    }
}
