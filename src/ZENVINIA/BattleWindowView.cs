/*
 * Running-battles window: BattleWindowView fills a fixed pool of rows from a battles array, or
 * swaps to the start-new-battle popup. Each BattleRow labels one battle and passes a cancel click,
 * with that battle, to BattleWindowControl.
 */
using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The running battles list, one row per battle, or the start-new-battle popup.
/// </summary>
public class BattleWindowView : WindowView
{
    public GameObject battlesPanel;
    public GameObject startNewBattlePopup;
    public BattleRow[] rows;

    public void UpdateBattles(Battle[] battles)
    {
        startNewBattlePopup.SetActive(false);
        battlesPanel.SetActive(true);
        // Rows past the end of the array are hidden, and battles beyond the number of rows are not
        // shown; an empty array hides every row.
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].gameObject.SetActive(i < battles.Length);
            if (i < battles.Length)
                rows[i].SetBattle(battles[i]);
        }
    }

    public void ShowStartNewBattlePopup()
    {
        battlesPanel.SetActive(false);
        startNewBattlePopup.SetActive(true);
    }

    public void HideBattlePanels()
    {
        battlesPanel.SetActive(false);
    }
}

/// <summary>
/// One battle in the list, with its cancel button.
/// </summary>
public class BattleRow : MonoBehaviour
{
    public TextMesh label;
    public BattleWindowControl battleWindowControl;

    Battle battle;

    public void SetBattle(Battle battle)
    {
        this.battle = battle;
        // An empty opponentName shows "Random opponent" or "Friend" by isRandom with WAITING FOR
        // OPPONENT; a set name shows that name with YOUR TURN.
        string opponent = string.IsNullOrEmpty(battle.opponentName) ? (battle.isRandom ? "Random opponent" : "Friend") : battle.opponentName;
        label.text = opponent + ": " + (string.IsNullOrEmpty(battle.opponentName) ? "WAITING FOR OPPONENT" : "YOUR TURN");
    }

    public void CancelButton()
    {
        // Passes the battle last given to SetBattle, which is null before the first call.
        battleWindowControl.CancelBattleClicked(battle);
    }
}
}
