/*
 * Runs the free-coins screen, whose entry points Awake registers with the notification centre
 * under their own names. ShowFreeCoinMenu hides whichever screen was current, holds the Wait
 * layer, starts a half-second refresh of the video-reward timer and punches the panel in.
 * CloseFreeCoinMenu punches the panel out through HideFreeCoinMenu and restores the previous
 * screen. GUtility's LastMenu and LastLayer carry the source screen between the two calls.
 * SetRewardTimer enables the video button only once its cooldown has passed.
 */
using UnityEngine;
using System.Collections;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;
using System;
using System.Collections.Generic;
using ex2D;

public class FreeCoinMenu : MonoBehaviour
{
    public List<GameObject> PumpObjects;
	
    public GameObject FBSharePObj;
	public GameObject VideoRewardPObj;
	public GameObject TWSharePObj;
	public GameObject OtherSharePObj;

	public Button VideoRewardButton;
	public TextMesh VRewardTimer;
	public TextMesh VRewardDetail;
    
    void Awake()
    {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ShowFreeCoinMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CloseFreeCoinMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "HideFreeCoinMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GetVideoReward");
    }
    
    // Use this for initialization
    void Start()
    {
        
    }
    
    public IEnumerator ShowFreeCoinMenu(ButtonEventArgs args)
    {
		OtherSharePObj.SetActive(false);

		// The wait before the punch-in, chosen below according to where the menu was opened from.
		float time = 0f;
        Singleton<GUtility>.Me.LastMenu = "FreeCoin";
		
		// Set to "store" only when the menu is opened from the store. That value skips hiding
		// screens the store has already left.
		string camefrom = string.Empty;
        if (GameEngine.CurrentLayer.Equals("Store"))
        {
			camefrom = "store";
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "CloseStore", new ButtonEventArgs()));
        }
        else if (GameEngine.CurrentLayer.Equals("Game Over"))
        {
            // From the game-over screen both values become "Game Over". The GamePlay branch below
            // then takes its game-over case, and CloseFreeCoinMenu later returns there.
            Singleton<GUtility>.Me.LastMenu = GameEngine.CurrentLayer;
            Singleton<GUtility>.Me.LastLayer = GameEngine.CurrentLayer;
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideGameOver"));
            time = 0.2f;
        }
		
        // The "Wait" layer is held while the previous screen leaves. CurrentLayer becomes
        // "FreeCoin" before the punch-in, as the store's does, and is set again after it.
        GameEngine.CurrentLayer = "Wait";

		// The first call runs at once; HideFreeCoinMenu stops the repeat.
		InvokeRepeating("SetRewardTimer", 0f, 0.5f);
		
        if (Application.loadedLevelName.Contains("GamePlay"))
        {
            // Over gameplay the board is faded and the camera and tint switch to the menu
            // background colour. CloseFreeCoinMenu restores BGColor in this same case.
            if (Singleton<GUtility>.Me.LastLayer.Equals("Game Play"))
            {
                time = 0.2f;
				//Added condition else it were getting called twice....
				if(!camefrom.Contains("store"))
				{
					
	                Singleton<GUtility>.Me.LastMenu = "Game Play";
	                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "OutAllGPMenu"));
	                Singleton<BoardBehaviour>.Me.FadeOutCells();
	                Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor;
	                Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor);
				}
            }
            else if (Singleton<GUtility>.Me.LastLayer.Equals("Game Over"))
            {
                Singleton<GUtility>.Me.LastMenu = "Game Over";
            }
        }
        else if (Application.loadedLevelName.Contains("MainMenu"))
        {

			if(!camefrom.Contains("store"))
			{
				Singleton<GUtility>.Me.LastMenu = "MainMenu";
				SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "HideMainMenu"));
			}

			// In the main-menu scene the wait is 0.3 s when the main menu is hidden here and 0.2 s
			// when the store was the source.
			if(string.IsNullOrEmpty(camefrom))
			{
				time = 0.3f;
			}
			else
			{
				time = 0.2f;
			}
        }		

	        yield return StartCoroutine(GameEngine.Wait(time));
		
        GameEngine.CurrentLayer = "FreeCoin";
        yield return StartCoroutine(Singleton<GUtility>.Me.PunchInObjects(PumpObjects, true));

        yield return StartCoroutine(GameEngine.Wait(0.2f));
        GameEngine.CurrentLayer = "FreeCoin";
        Singleton<GUtility>.Me.OnScreenChange("FreeCoin", "Open");
    }

    /// <summary>
    /// The video button: with no rewarded video ready the player is told so.
    /// </summary>
    public void GetVideoReward(ButtonEventArgs args)
    {
        if (!Singleton<GUtility>.Me.IsVideoCoinsAvail())
        {
            Singleton<GUtility>.Me.ShowCustMessage("oops", "videoNotAvailable", string.Empty, MessageButtonStyle.OK);
        }
    }

    public IEnumerator HideFreeCoinMenu(ButtonEventArgs args)
    {
        GameEngine.CurrentLayer = "Wait";

		// Stops the timer refresh. The layer stays Wait until a caller such as CloseFreeCoinMenu
		// sets the next one.
		CancelInvoke("SetRewardTimer");
		yield return StartCoroutine(Singleton<GUtility>.Me.PunchOutObjects(PumpObjects, 0f, 0.1f, 0f));
    }

    public IEnumerator CloseFreeCoinMenu(ButtonEventArgs args)
    {
        yield return StartCoroutine(HideFreeCoinMenu(args));

        if (Application.loadedLevelName.Contains("MainMenu"))
        {
            SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "ShowMainMenu"));
        }
        else if (Application.loadedLevelName.Contains("GamePlay"))
        {
            if (Singleton<GUtility>.Me.LastLayer.Equals("Game Play"))
            {
                Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.BGColor;
                Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.BGColor);
                Singleton<BoardBehaviour>.Me.FadeInCells();
                SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "InRegularMenu"));
            }
            else if (Singleton<GUtility>.Me.LastLayer.Equals("Game Over"))
            {
				// The game-over screen is asked to rebuild, and the layer is restored only after a
				// fixed 1.64 s wait.
				SingletonAuto<NotificationCentre>.Me.PostNotification(new Notification(this, "BackToGameOver", true));
				yield return StartCoroutine(GameEngine.Wait(1.64f));
            }
        }

        // LastLayer was recorded when the menu opened, so the layer returns to the source screen.
        GameEngine.CurrentLayer = Singleton<GUtility>.Me.LastLayer;
        Singleton<GUtility>.Me.OnScreenChange("FreeCoin", "Closed");
    }
	
	void SetRewardTimer()
	{
		// Time left on the cooldown: the last reward time plus VideoRewardTime hours, minus the
		// current UTC time.
		TimeSpan ts = Singleton<GUtility>.Me.PProgress.LastVideoReward.AddHours (Singleton<GUtility>.Me.VideoRewardTime)-DateTime.UtcNow;
		// Under one second counts as ready. Fields are not zero-padded, so 2 h 5 min 7 s left
		// shows "2:5:7" with the button disabled.
		if(ts.TotalSeconds < 1)
		{
			VRewardTimer.text = string.Empty;
			VRewardDetail.text = string.Format("Get {0} Coins", Singleton<GUtility>.Me.VideoReward);
			VideoRewardButton.SetDisable(false);
		}
		else
		{
			VideoRewardButton.SetDisable(true);
			VRewardDetail.text = string.Empty;
			VRewardTimer.text = string.Format("{0}:{1}:{2}", ts.Hours, ts.Minutes, ts.Seconds);
		}
	}
	
}
