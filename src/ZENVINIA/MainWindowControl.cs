/*
 * Controls the main multiplayer window, whose buttons open the battles window and the ranking
 * window through ScreenControl.
 */
using UnityEngine;

namespace ZENVINIA {
public class MainWindowControl : WindowControl
{
    private MainWindowView mainWindowView;
    
    public WindowControl[] dependentWindows;

    public void Show()
    {
        Init();
        if (!base.Show())
            return;
    }
    
    private void Init()
    {
        if (isInitialized)
            return;

        base.Init();

        mainWindowView = gameObject.GetComponent<MainWindowView>();

        isInitialized = true;
    }

    /// <summary>
    /// Closing cascades: this window deactivates, every dependent window is hidden, the multiplayer
    /// full-control flag is cleared and the window unregisters.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);

        foreach(WindowControl w in dependentWindows)
            w.Hide();

        MultiplayerState.isFullControlOnMulti = false;

        Unregister();
    }

    public void ShowBattlesButton()
    {
        ZENVINIASingleton<ScreenControl>.Instance.battleWindowControl.Show();
    }

    public void ShowRankingButton()
    {
        ZENVINIASingleton<ScreenControl>.Instance.rankingWindowControl.Show();
    }

    public void BackButton()
    {
        Hide();
    }
}
}
