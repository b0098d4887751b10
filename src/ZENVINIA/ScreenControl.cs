using UnityEngine;

namespace ZENVINIA {
/// <summary>
/// The kit's screen: holds its windows, which start hidden.
/// </summary>
public class ScreenControl : MonoBehaviour
{
    public MainWindowControl mainWindowControl;
    public BattleWindowControl battleWindowControl;
    public RankingWindowControl rankingWindowControl;
    public CareerWindowControl careerWindowControl;
    public ChooseAvatarWindowControl chooseAvatarWindowControl;
    public PopupWindowControl popupWindowControl;
    public LoadingWindowControl loadingWindowControl;

    void Start()
    {
        HideAll();
    }

    public void HideAll()
    {
        mainWindowControl.Hide();
        battleWindowControl.Hide();
        rankingWindowControl.Hide();
        careerWindowControl.Hide();
        chooseAvatarWindowControl.Hide();
        popupWindowControl.Hide();
        loadingWindowControl.Hide();
    }

    /// <summary>Clears the battles list while it is being updated.</summary>
    public void HideBattlePanels()
    {
        battleWindowControl.GetComponent<BattleWindowView>().HideBattlePanels();
    }
}
}
