/*
 * Runs the gameplay HUD: it slides the regular, option and tutorial bars in and out, shows the
 * score and coins, toggles sound and switches game modes. Awake publishes the singleton and
 * registers this object for notifications whose names match its own methods. Start resets the last
 * menu and layer, applies the saved mute state and starts a coin-label refresh every 0.25 s.
 * InOptionMenu schedules InRegularMenu five seconds later, and both InRegularMenu and OutAllGPMenu
 * cancel that pending call. Scores pass from AddInScore to SetScore, and ChangeMode is a coroutine
 * that hides the board before it starts the new game.
 */
using UnityEngine;
using System.Collections;
using Model;


public class MenuOptions : Singleton<MenuOptions> {

	public Button MPSoundBtn;
	
	public TextMesh GamePlayCoins;
	public TextMesh BestScore;
	public TextMesh Score;

    public GameObject ChangeModeScreen;
    public GameObject ChangeModeBlink;

    public GameObject UndoConfMenu;
    public GameObject PowerConfMenu;

    public GameObject PowerHelpScreen;
    public GameObject BrawlHelpScreen;
    public GameObject ModeChangeButton;
    public GameObject ChangeToExtremeButton;
    public GameObject ChangeToClassicButton;
    public GameObject BrawlTimer;
    public GameObject NextValues;
    public GameObject PowerUpEndGameScreen;

    public GameObject GPTopRegular;
    public GameObject GPBotRegular;

    public GameObject GPTopOption;
    public GameObject GPBotOption;

    public GameObject GPTopTuto;
    public GameObject GPBottamTuto;

    public GameObject TutorialEndMenu;

    public TextMesh GPTutoText;
    public TextMesh GPTutoTextBot;

    /// <summary>
    /// Y of a bar when on screen. Top bars use it as given and bottom option/tutorial bars use its
    /// negation; GPBotRegular instead moves along X between -3.738 (in) and -8 (out).
    /// </summary>
    public float GPBarYInPos;
    public float GPBarYOutPos;


	void Awake()
	{
		Me = this;

		SingletonAuto<NotificationCentre>.Me.AddObserver(this,"ShowOption");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this,"Sound");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this,"OutAllGPMenu");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this,"InRegularMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ChangeMode");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "RestartGame");
    }
	
	
	// Use this for initialization
	void Start () {
		GUtility.Me.LastMenu = string.Empty;
		GUtility.Me.LastLayer = string.Empty;
		// Sound counts as muted only when both flags are set. Sound writes the same value to both
		// flags.
		bool isMuted = GUtility.Me.PProgress.IsMute && GUtility.Me.PProgress.IsMuteBackgroundMusic;
		SetSound (isMuted);
		// The first refresh runs at once and then every 0.25 s, so the coin label follows
		// PProgress.Coins without any event.
		InvokeRepeating ("UpdateCoins",0f,.25f);
        GUtility.Me.HideProgessDialog();

        if(ChangeModeScreen != null)
        {
            ChangeModeScreen.SetActive(false);
        }
    }

	void OnDestoy()
	{
	}

	public void InRegularMenu()
	{
		// Outside Gameplay this does nothing, including when the delayed call from InOptionMenu
		// fires after leaving gameplay.
		if (GUtility.Me.GameStatus != GamePlayState.Gameplay) {
			return;
		}
		// Drops any auto-return still pending from InOptionMenu, so the bars are not moved again
		// later.
		CancelInvoke ("InRegularMenu");
        ModeChangeButton.SetActive(!BrawlsDataHandler.IsCurModeBrawl());
        // Classic offers the switch to extreme, and every other mode offers the switch to classic.
        if (GUtility.Me.CurPMode.ModeName == GameModes.Classic)
        {
            ChangeToClassicButton.SetActive(false);
            ChangeToExtremeButton.SetActive(true);
        }
        else
        {
            ChangeToClassicButton.SetActive(true);
            ChangeToExtremeButton.SetActive(false);
        }

        // NextValues is only toggled when BrawlTimer is assigned. A brawl shows the timer, and
        // every other mode shows the upcoming values.
        if (BrawlTimer != null)
        {
            BrawlTimer.SetActive(BrawlsDataHandler.IsCurModeBrawl());

            NextValues.SetActive(!BrawlsDataHandler.IsCurModeBrawl());
        }

        GUtility.Me.MoveY(GPTopRegular, GPBarYInPos,.5f);
        GUtility.Me.MoveX(GPBotRegular, -3.738f,.5f);
        GUtility.Me.MoveY(GPTopOption, GPBarYOutPos,.5f);
        GUtility.Me.MoveY(GPBotOption, -GPBarYOutPos,.5f);
	}
	public void InOptionMenu()
	{
        GUtility.Me.MoveY(GPTopOption,GPBarYInPos,.5f);
        GUtility.Me.MoveY(GPBotOption, -GPBarYInPos,.5f);

        GUtility.Me.MoveY(GPTopRegular, GPBarYOutPos,.5f);
        GUtility.Me.MoveX(GPBotRegular,-8,.5f);
		// Each call queues one more delayed return. CancelInvoke in InRegularMenu or OutAllGPMenu
		// removes every queued one by name.
		Invoke ("InRegularMenu",5);
	}

	public void OutAllGPMenu()
	{
        GUtility.Me.MoveY(GPTopRegular, GPBarYOutPos,.5f);
        GUtility.Me.MoveX(GPBotRegular,-8,.5f);
        GUtility.Me.MoveY(GPTopOption, GPBarYOutPos,.5f);
        GUtility.Me.MoveY(GPBotOption, -GPBarYOutPos,.5f);

        if (BrawlTimer != null)
        {
            BrawlTimer.SetActive(false);
        }

        // Without this, a pending auto-return could slide the regular bars back in after they were
        // hidden.
        CancelInvoke ("InRegularMenu");
	}

    public void ShowTutorialText()
    {
        GUtility.Me.MoveY(GPTopTuto, GPBarYInPos,.5f);
        GUtility.Me.MoveY(GPBottamTuto, -GPBarYInPos,.5f);
    }

    public void HideTutorialText()
    {
        BoardBehaviour.Me.TutHand.SetActive(false);
        GUtility.Me.MoveY(GPTopTuto, GPBarYOutPos,.5f);
        GUtility.Me.MoveY(GPBottamTuto, -GPBarYOutPos,.5f);
    }


	/// <summary>
	/// Multiplayer scores go through SetMPScore instead. Here the running total is kept both in
	/// GUtility.Me.Score and in the current mode's Score.
	/// </summary>
	public void AddInScore(int value, Model.TileStatus tst)
	{
		if (!GUtility.Me.CurEMode.IsMultiplyer) {
			GUtility.Me.Score += value;	
			GUtility.Me.CurPMode.Score = GUtility.Me.Score;
			SetScore ();
		}
	}

	/// <summary>
	/// Routes a score to the local player or the opponent. A Photon event adds a delta to MyScore,
	/// and otherwise the value replaces it. For example, MyScore 40 plus an event of 10 shows 50.
	/// The opponent's score accumulates under bot play and is replaced otherwise. After a Photon
	/// event, MyScore at or above MPMaxScore starts the high-score game over.
	/// </summary>
	public void SetMPScore(float score, Model.TileStatus tst,bool isPhotonEvent = false)
	{
		// Both values are compared as ints because the TileStatus is matched against the player's
		// state field.
		if ((int)tst == (int)GUtility.Me.PlayerState) {
			AchievementManager.Me.CheckAchievement (GUtility.Me.Score, AchievementType.Score, GUtility.Me.CurPMode.ModeName);
			if (isPhotonEvent) {
				BoardBehaviour.Me.MyScore += score;
				score = BoardBehaviour.Me.MyScore;
			} else {
				BoardBehaviour.Me.MyScore = score;
			}
			BoardBehaviour.Me.ScoreMine.text = score.ToString ();

		} else {
			if(GUtility.Me.IsBotPlay)
				BoardBehaviour.Me.OpScore += score;
			else
				BoardBehaviour.Me.OpScore = score;
			BoardBehaviour.Me.ScoreUser2nd.text = BoardBehaviour.Me.OpScore.ToString();
		}
		if(isPhotonEvent && BoardBehaviour.Me.MyScore>=GUtility.Me.MPMaxScore)
			StartCoroutine(BoardBehaviour.Me.GameOver(true,GameOverReason.HighScore ,true));
	}

	public void SetScore()
	{
		int bonus = 0;
		if (GUtility.Me.CurEMode.ScoreBonusAtEvery > 0) {
			// Integer division counts completed bonus steps. With ScoreBonusAtEvery 100 and Score
			// 250 the result is 2, and a ScoreBonus of 5 gives CoinAwarded 10. A zero or negative
			// step disables the bonus and avoids a division by zero.
			bonus =  GUtility.Me.CurPMode.Score / GUtility.Me.CurEMode.ScoreBonusAtEvery;
		}
		// This is recomputed from the whole score on every call, so it is a total and not an
		// increment.
		GUtility.Me.CurPMode.CoinAwarded = bonus * GUtility.Me.CurEMode.ScoreBonus;

		AchievementManager.Me.CheckAchievement (GUtility.Me.Score, AchievementType.Score, GUtility.Me.CurPMode.ModeName);
		Score.text = GUtility.Me.Score + string.Empty;
        ModeManager.Me.UnlockExtremeMode(GUtility.Me.Score);
	}


	public void ShowOption(ButtonEventArgs args)
	{
		// Data "1" opens the option bars and "2" returns to the regular ones. Any other value is
		// ignored.
		if (args.Data.Equals ("1")) {
			InOptionMenu();
		} else if (args.Data.Equals ("2")){
			InRegularMenu ();
		}
	}

	public void Sound(ButtonEventArgs args)
	{
		// If either flag is clear the state reads as unmuted, so the toggle mutes both flags.
		bool isMuted = GUtility.Me.PProgress.IsMute && GUtility.Me.PProgress.IsMuteBackgroundMusic;
		isMuted = !isMuted;
		SetSound (isMuted);
		GUtility.Me.PProgress.IsMute = isMuted;
		GUtility.Me.PProgress.IsMuteBackgroundMusic = isMuted;
	}

    /// <summary>
    /// Updates the button's selected look and saves progress. Start calls it with the flags
    /// unchanged.
    /// </summary>
    private void SetSound(bool isMuted)
    {
        MPSoundBtn.SetSelcted(isMuted);
        GUtility.Me.SavePProgres(false, true);
    }

	private void UpdateCoins()
	{
		// Appends a green "+" using a rich-text color tag.
		GamePlayCoins.text = GUtility.Me.PProgress.Coins + "<color=#23B72D>+</color>";
	}


	private void RestartGame()
	{
		RestartGamePopup.Me.ShowScreen(RestartGamePopup.eGameType.CellConnect1);
	}

    /// <summary>
    /// Data "1" while extreme mode is locked shows the unlock screen over the current layer and
    /// starts nothing. Any other request records the current layer, switches to the "Wait" layer
    /// and restores the menu background. It waits 0.2 s when leaving gameplay or game over, and
    /// otherwise 0. Then it starts the game with the same args.
    /// </summary>
    IEnumerator ChangeMode(ButtonEventArgs args)
    {
        if (!ModeManager.IsExtremeModeUnlocked && args.Data == "1")
        {
            ScreenExtremeMode.Me.ShowScreen(IxlaVel.Gaming.Engine.GameEngine.CurrentLayer);
        }
        else
        {
            GUtility.Me.LastLayer = IxlaVel.Gaming.Engine.GameEngine.CurrentLayer;

            // While the layer is "Wait", TileBehaviour.IsBack rejects every tap because the layer
            // is not "Game Play".
            IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";
            float waitTime = 0;
            // Only leaving gameplay or game over waits 0.2 s for the fade-out. Other layers start
            // at once with waitTime = 0.
            if (GUtility.Me.LastLayer.Equals("Game Play"))
            {
                BoardBehaviour.Me.OffSelectedTile();
                OutAllGPMenu();
                BoardBehaviour.Me.FadeOutCells();
                waitTime = .2f;
            }
            else if (GUtility.Me.LastLayer.Equals("Game Over"))
            {
                SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "HideGameOver"));
                waitTime = .2f;
            }

            GUtility.Me.SavePProgres(false, true);

            BoardBehaviour.Me.GPCam.backgroundColor = GUtility.Me.CurEMode.CmnMenuBGColor;

            BoardBehaviour.Me.GPBGTint.SetColor(GUtility.Me.CurEMode.CmnMenuBGColor);

            yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(waitTime));

            GUtility.Me.StartGame(args);
        }
    }

}
