using System;
using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// Timers of the weekly event during play: tells when the running event has closed (OnServerClose) and,
/// in an event mode that is timed, ends the game through BoardBehaviour.TimeOutGameOver when its time is up.
/// The HUD timer (MenuOptions.BrawlTimer) shows the game time left, or the event's time left in a mode that
/// is not timed. Time runs only while that timer shows during play.
/// </summary>
public class BrawlsTimersHandler : MonoBehaviour
{
    public static event Action OnServerClose;

    public GameObject timer;
    public TextMesh timerText;

    /// <summary>
    /// Seconds one game lasts in Brawl1..Brawl5; 0 for a mode that is not timed.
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

    float GameDuration()
    {
        int i = (int)GUtility.Me.CurPMode.ModeName - GameModesHandler.brawlStartIndex;
        return BrawlsDataHandler.IsCurModeBrawl() ? gameDurations[i] : 0f;
    }

    void BoardCreated()
    {
        timeLeft = GameDuration();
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

        if (!timer.activeInHierarchy)
        {
            return;
        }

        if (GameDuration() > 0f)
        {
            if (!isTimeOut && GUtility.Me.GameStatus == GamePlayState.Gameplay && GameEngine.CurrentLayer == "Game Play")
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
        else
        {
            TimeSpan left = BrawlsDataHandler.endTime - DateTime.UtcNow;
            if (left < TimeSpan.Zero)
            {
                left = TimeSpan.Zero;
            }
            timerText.text = left.Days > 0 ? string.Format("{0}d {1:00}h", left.Days, left.Hours) : string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
        }
    }
}
