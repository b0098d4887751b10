using System;
using UnityEngine;

/// <summary>
/// Timers of the weekly event during play: tells when the running event has closed (OnServerClose), and ends an
/// event game through BoardBehaviour.TimeOutGameOver when its time is up. Every event mode is played against
/// the clock (the HUD shows this timer in place of the next values in all of them); the time runs while the
/// game is on, popups included, as TimeOutGameOver closes whatever is open.
/// </summary>
public class BrawlsTimersHandler : MonoBehaviour
{
    public static event Action OnServerClose;

    public GameObject timer;
    public TextMesh timerText;

    /// <summary>
    /// Seconds one game lasts in Brawl1..Brawl5.
    /// </summary>
    public float[] gameDurations = new float[GameModesHandler.numberOfBrawls];

    private float timeLeft;
    private bool isTimeOut;
    private bool isClosed;

    void Start()
    {
        Singleton<BoardBehaviour>.Me.OnBoardCreate += BoardCreated;
    }

    void OnDestroy()
    {
        if (Singleton<BoardBehaviour>.Me != null)
        {
            Singleton<BoardBehaviour>.Me.OnBoardCreate -= BoardCreated;
        }
    }

    void BoardCreated()
    {
        if (BrawlsDataHandler.IsCurModeBrawl())
        {
            timeLeft = gameDurations[(int)GUtility.Me.CurPMode.ModeName - GameModesHandler.brawlStartIndex];
        }
        isTimeOut = false;
    }

    void Update()
    {
        if (!isClosed && GameModesHandler.IsBrawlMode(BrawlsDataHandler.mode) && !BrawlsDataHandler.IsBrawlAvailable())
        {
            isClosed = true;
            if (OnServerClose != null)
            {
                OnServerClose();
            }
        }

        if (!timer.activeInHierarchy || !BrawlsDataHandler.IsCurModeBrawl())
        {
            return;
        }

        if (!isTimeOut && GUtility.Me.GameStatus == GamePlayState.Gameplay)
        {
            timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
            if (timeLeft <= 0f)
            {
                isTimeOut = true;
                Singleton<BoardBehaviour>.Me.TimeOutGameOver();
            }
        }
        int seconds = Mathf.CeilToInt(timeLeft);
        timerText.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
