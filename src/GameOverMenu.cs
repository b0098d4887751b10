/*
 * Runs the end-of-game screen for single-player, multiplayer and brawl games. ShowGameOver stores
 * the result, saves the best score through SetBestScore, colours the panel, and then starts
 * BackToGameOver and CheckReward side by side. BackToGameOver shows the panel, counts the score up
 * and pops in the coin and share groups. CheckReward credits the earned coins after a delay. The
 * coin label is redrawn every 0.25 s by UpdateCoins as the stored total minus coinsEarned, and
 * HandleAnimCoinsProgress drains coinsEarned as the coin animation plays. Awake registers the
 * component with NotificationCentre under names that match its public methods.
 */
using System.Collections;
using System.Collections.Generic;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using UnityEngine;

public class GameOverMenu : MonoBehaviour
{
	public static GameOverMenu ins = null;
	[HideInInspector]
	public bool shareBestScore;

	/// <summary>
	/// Set by SetBestScore when a single-player score beats the stored best outside a hard reset.
	/// It picks the palette in ShowGameOver and the banner in BackToGameOver, and only HideGameOver
	/// clears it.
	/// </summary>
	[HideInInspector]
	public bool showBestScoreAnimation;

	private int pointDif;

	private AudioSource audio;

	public TextMesh Coins;

	public GameObject GRRegular;

	public GameObject GRMultiplayer;

	public BrawlGameOver BrawlGameOver;

	public GameObject GameOverParentObj;

	public GameObject[] PMIntraIcon;

	[Space(20f)]
	public GameObject BestScoreTitle;

	[Space(20f)]
	public GameObject Background;

	[Space(20f)]
	public GameObject ShareButton;

	[Space(20f)]
	public GameObject SwitchToClassic;

	[Space(20f)]
	public GameObject SwitchToExtreme;

	public SpriteRenderer ShareSprite;

	public SpriteRenderer OuterBgSprite;

	public SpriteRenderer InnerBgSprite;

	[Space(5f)]
	public TextMesh Score;

	public TextMesh BestScore;

	public GameObject SPEarnCoinGroup;

	public TextMesh EarnedCoinTM;

	[Space(10f)]
	public GameObject MPButton;

	public GameObject FreeCashButton;

	public TextMesh FreeCashText;

	[Space(5f)]
	public TextTranslator SPGameOverTitleTT;

	public TextTranslator CurscoreTT;

	public TextTranslator HighscoreTT;

	public TextTranslator EarnedCoinTT;

	public TextTranslator SPTitleTT;

	public TextTranslator ShareScoreTT;

	public TextTranslator SwitchToTT;

	public TextTranslator ModeTT;

	public TextTranslator MultiPlayerTT;

	public TextTranslator GetTT;

	public TextTranslator FreeTT;

	public TextTranslator MoreGamesTT;

	public TextMesh CurscoreTM;

	public TextMesh HighscoreTM;

	public TextMesh SPTitleTM;

	public TextMesh ShareScoreTM;

	public TextMesh SwitchToTM;

	public TextMesh ModeTM;

	public TextMesh MultiPlayerTM;

	public TextMesh GetTM;

	public TextMesh FreeTM;

	public TextMesh MoreGamesTM;

	[Space(5f)]
	public AudioClip HighscoreBeat;

	[Space(20f)]
	public GameObject MeNameScoreGrp;

	public GameObject MeWinValueGrp;

	public TextMesh MeWinValue;

	public TextMesh MeName;

	public TextMesh MeScore;

	public MPUserFind MeImage;

	[Space(5f)]
	public GameObject OpNameScoreGrp;

	public GameObject OpWinValueGrp;

	public TextMesh OpWinValue;

	public TextMesh OpName;

	public TextMesh OpScore;

	public MPUserFind OpImage;

	[Space(10f)]
	public Button RestartButton;

	public GameObject GameResult;

	public TextMesh GameResultTM;

	public Color WinColor;

	public Color LooseColor;

	[Space(10f)]
	public GameObject RewardCoinGroup;

	public TextMesh CoinAwardText;

	public GameObject CoinMat;

	public GameObject VSObject;

	public Vector2 YPosVS;

	[Space(10f)]
	public float GRPosX;

	[Space(10f)]
	public TextMesh MWon;

	public TextMesh MLost;

	[Space(10f)]
	public TextMesh MPPointsCurrent;

	public TextTranslator CurMPPointTopTT;

	public TextTranslator MPGameOverTitleTT;

	public TextTranslator GameResultTT;

	public TextTranslator StatTT;

	public TextTranslator MatchWonTT;

	public TextTranslator MatchLostTT;

	public TextMesh CurMPPointTopTM;

	public TextMesh GameOverTitleTM;

	public TextMesh StatTM;

	public TextMesh MatchWonTM;

	public TextMesh MatchLostTM;

	[Space(5f)]
	public AudioClip BetCoinAward;

	[Space(20f)]
	public List<GameObject> PunchInOutObjects;

	/// <summary>
	/// Reset at the start of each ShowGameOver and set by SetBestScore. It selects the "new
	/// highscore" title and suppresses the interstitial ad.
	/// </summary>
	private bool isHighScore;

	public AnimCoins animCoins;

	public AnimAddCoins animAddCoins;

	/// <summary>
	/// Amount held back from the displayed coin total. CheckReward sets it to the full earning
	/// right after crediting, so the label does not jump. HandleAnimCoinsProgress then lowers it to
	/// zero, so the label climbs.
	/// </summary>
	private int coinsEarned;

	/// <summary>
	/// Realtime timestamp before which share clicks are ignored.
	/// </summary>
	private float shareDelay;

	private Vector3 pos = Vector3.zero;

	/// <summary>
	/// The inner and outer background ranges differ only in x. SetBgScales interpolates between
	/// each min and max pair.
	/// </summary>
	private Vector3 minInnerBG = new Vector3(140f, 140f, 1f);

	private Vector3 maxInnerBG = new Vector3(180f, 140f, 1f);

	private Vector3 minOuterBG = new Vector3(160f, 170f, 1f);

	private Vector3 maxOuterBG = new Vector3(200f, 170f, 1f);

	private Color ttFadeTempColor;

	public GameOverData lastData;

	private int coinToAdd;

	private void Awake()
	{
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "HideGameOver");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "BackToGameOver");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ShowGameOver");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ReplyGame");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CheckFBPage");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ShareScoreButton");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "Facebook");
		// Update and BackToGameOver use this without a null check, so the object needs an
		// AudioSource.
		audio = GetComponent<AudioSource>();
		ins = this;
	}

	private void OnDestroy()
	{
		SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "ShareScoreButton");
		// Detaches the handler that Start subscribed.
		animCoins.eventAnimCoinsProgress -= HandleAnimCoinsProgress;
	}

	private void Start()
	{
		// Collapses the punch-in objects so they stay invisible until BackToGameOver punches them
		// in.
		Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(PunchInOutObjects);
		animCoins.eventAnimCoinsProgress += HandleAnimCoinsProgress;
	}

	private void Update()
	{
		// Mirrors the player's mute setting every frame. Pausing happens here, but resuming is not
		// done in this method.
		audio.mute = Singleton<GUtility>.Me.PProgress.IsMute;
		if (GameEngine.IsSFXPaused)
		{
			audio.Pause();
		}
	}

	private void UpdateCoins()
	{
		// Displays the stored total minus the coins still being animated. With 500 stored and
		// coinsEarned 40, the label reads "+460".
		Coins.text = "<color=#23B72D>+</color>" + (Singleton<GUtility>.Me.PProgress.Coins - coinsEarned);
	}

	public void ShareScoreButton(ButtonEventArgs args)
	{
		// The connectivity check runs first, so offline clicks do not start the one-second
		// throttle.
		if (!Singleton<GUtility>.Me.ShowInternetConnection())
		{
			return;
		}
		if (shareDelay > Time.realtimeSinceStartup)
		{
			return;
		}
		// Uses realtime, so the throttle still works when timeScale is zero on this screen.
		shareDelay = Time.realtimeSinceStartup + 1f;
		if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
		{
			// Multiplayer shares the current board score truncated to int. Single player shares
			// the mode's best score.
			ShareManager.Instance.Share((int)Singleton<BoardBehaviour>.Me.MyScore);
		}
		else
		{
			ShareManager.Instance.Share(Singleton<GUtility>.Me.CurPMode.BestScore);
		}
		PluginManager.LogEvent("click_share_button");
	}

	public void HideGameOver()
	{
		animCoins.HideCoins();
		GameEngine.CurrentLayer = "Wait";
		showBestScoreAnimation = false;
		BestScoreTitle.SetActive(false);
		Background.SetActive(false);
		Score.text = string.Empty;
		EarnedCoinTM.text = string.Empty;
		Coins.text = string.Empty;
		// Starts a 0.1 s punch-out, but the zero scaling below takes effect at once.
		StartCoroutine(Singleton<GUtility>.Me.PunchOutObjects(PunchInOutObjects, 0f, 0.1f, 0f));
		if (BrawlGameOver != null)
		{
			BrawlGameOver.HideGameOver();
		}
		// Collapses every reveal group, so the next BackToGameOver grows each one from zero.
		GameResult.transform.localScale = new Vector3(0f, 0f, 1f);
		RewardCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
		SPEarnCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
		ShareButton.transform.localScale = new Vector3(0f, 0f, 1f);
		iTween.ScaleTo(SPEarnCoinGroup, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "isLocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce));
		GameOverParentObj.SetActive(false);
		GRRegular.SetActive(false);
		Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(PunchInOutObjects);
		// Stops the periodic coin redraw started by ShowGameOver or BackToGameOver.
		CancelInvoke("UpdateCoins");
	}

	/// <summary>
	/// When isSecond is true, the GameResult group is shown instead of the bet reward group.
	/// </summary>
	public IEnumerator BackToGameOver(bool isSecond = false)
	{
		animAddCoins.Reset();
		animCoins.HideCoins();
		Singleton<GUtility>.Me.HideBanner();
		// Cancels before re-arming so repeated calls never stack several UpdateCoins timers.
		CancelInvoke("UpdateCoins");
		InvokeRepeating("UpdateCoins", 0f, 0.25f);
		// Brawl games hand the whole sequence to BrawlGameOver and skip the regular layout.
		if (BrawlGameOver != null && BrawlsDataHandler.IsCurModeBrawl())
		{
			yield return StartCoroutine(BrawlGameOver.BackToGameOver(isSecond));
			Singleton<GUtility>.Me.HideBanner();
			yield break;
		}
		Background.SetActive(false);
		GameResult.transform.localScale = new Vector3(0f, 0f, 1f);
		RewardCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
		SPEarnCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
		ShareButton.transform.localScale = new Vector3(0f, 0f, 1f);
		// The fake tint covers the screen briefly while the parent and punch-in objects are
		// switched on.
		Singleton<GUtility>.Me.FadeInFakeTint(0.05f);
		yield return StartCoroutine(GameEngine.Wait(0.09f));
		Singleton<GUtility>.Me.ScaleObjTo_1_1_1_forLang(PunchInOutObjects);
		GameOverParentObj.SetActive(true);
		GRRegular.SetActive(true);
		if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
		{
			if (BrawlsDataHandler.IsCurModeBrawl())
			{
				// Shows the current score if it is positive and above the stored brawl score,
				// otherwise the stored one. For example, a score of 1200 against 900 shows 1200.
				HighscoreTT.textToInsert[0] = ((Singleton<GUtility>.Me.Score > BrawlsDataHandler.score && Singleton<GUtility>.Me.Score > 0) ? Singleton<GUtility>.Me.Score : BrawlsDataHandler.score).ToString();
			}
			else
			{
				// Same rule against the mode's best. SetBestScore has usually already raised that
				// best, so both values tend to match.
				HighscoreTT.textToInsert[0] = ((Singleton<GUtility>.Me.Score > Singleton<GUtility>.Me.CurPMode.BestScore && Singleton<GUtility>.Me.Score > 0) ? Singleton<GUtility>.Me.Score : Singleton<GUtility>.Me.CurPMode.BestScore).ToString();
			}
			if (isHighScore)
			{
				SPGameOverTitleTT.key = "new highscore";
				SPGameOverTitleTT.GetComponent<TextMesh>().color = new Color(113f / 128f, 25f / 64f, 3f / 64f);
			}
			else
			{
				SPGameOverTitleTT.GetComponent<TextMesh>().color = new Color(0.26953125f, 0.34375f, 0.3984375f);
				SPGameOverTitleTT.key = "Score";
			}
		}
		SPGameOverTitleTT.Refresh();
		HighscoreTT.Refresh();
		EarnedCoinTT.Refresh();
		SPTitleTT.Refresh();
		ShareScoreTT.Refresh();
		SwitchToTT.Refresh();
		ModeTT.Refresh();
		MultiPlayerTT.Refresh();
		GetTT.Refresh();
		FreeTT.Refresh();
		MoreGamesTT.Refresh();
		CurMPPointTopTT.Refresh();
		MPGameOverTitleTT.Refresh();
		GameResultTT.Refresh();
		StatTT.Refresh();
		MatchWonTT.Refresh();
		MatchLostTT.Refresh();
		UpdateCoins();
		// With a custom popup open, input goes to the popup layer, and "Game Over" is remembered
		// as the layer to return to.
		if (Singleton<GUtility>.Me.IsCustPopupOn)
		{
			Singleton<GUtility>.Me.ShowMsgLastLayer = "Game Over";
			GameEngine.CurrentLayer = "Custom Popup";
		}
		else
		{
			GameEngine.CurrentLayer = "Game Over";
		}
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(GameEngine.Wait(0.1f));
		// Collapses the objects again before punching them in, so the punch always starts from
		// zero scale.
		Singleton<GUtility>.Me.ScaleObjTo_0_0_1_forLang(PunchInOutObjects);
		yield return StartCoroutine(GameEngine.Wait(0.09f));
		StartCoroutine(Singleton<GUtility>.Me.PunchInObjects(PunchInOutObjects, 1f, 0.2f, 0f, false, 0f, 0.05f));
		Singleton<GUtility>.Me.FadeOutFakeTint(0.05f);
		yield return new WaitForSecondsRealtime(0.05f);
		float animationDuration = 0.6f;
		// Counts the label up over 0.6 s of unscaled time. t grows by frame time / 0.6, so a score
		// of 1000 shows about 500 after 0.3 s. The loop exits before t reaches 1, so the next line
		// writes the exact value.
		for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime / animationDuration)
		{
			Score.text = Mathf.RoundToInt(Singleton<GUtility>.Me.Score * t).ToString();
			yield return new WaitForEndOfFrame();
		}
		Score.text = Singleton<GUtility>.Me.Score.ToString();
		if (showBestScoreAnimation)
		{
			BestScoreTitle.SetActive(true);
			bTween.instance.ScaleFrom(BestScoreTitle.transform, new Vector3(0f, 0f, 0f), 0.5f, bTween.eLoopType.None, Ease.EaseInOutBounce, true);
			yield return new WaitForSecondsRealtime(0.5f);
			audio.clip = HighscoreBeat;
			audio.Play();
			Singleton<GUtility>.Me.CreateBestScoreParticle();
		}
		// A second pass reveals the game result and hides the reward group.
		if (isSecond)
		{
			iTween.ScaleTo(GameResult, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "isLocal", true, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce));
			RewardCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
		}
		else
		{
			// The reward group appears only when a multiplayer bet was placed.
			if (Singleton<PhotonClient>.Me.MPBetAmount > 0)
			{
				bTween.instance.ScaleTo(RewardCoinGroup.transform, new Vector3(1f, 1f, 1f), 1f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
			}
			else
			{
				RewardCoinGroup.transform.localScale = new Vector3(0f, 0f, 1f);
			}
			GameResult.transform.localScale = new Vector3(0f, 0f, 1f);
		}
		bTween.instance.ScaleTo(SPEarnCoinGroup.transform, new Vector3(1.3f, 1.3f, 1.3f), 0.5f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
		yield return StartCoroutine(GameEngine.Wait(0.54f));
		// coinsEarned is nonzero only if CheckReward has already credited coins. Otherwise no coin
		// animation plays.
		if (coinsEarned > 0)
		{
			animCoins.PlayAnimCoins(10, 1f);
		}
		// Same 0.6 s count-up, applied to the coins earned this game.
		for (float t = 0f; t < 1f; t += Time.unscaledDeltaTime / animationDuration)
		{
			EarnedCoinTM.text = Mathf.RoundToInt(Singleton<GUtility>.Me.CoinEarned * t).ToString();
			yield return new WaitForEndOfFrame();
		}
		EarnedCoinTM.text = Singleton<GUtility>.Me.CoinEarned.ToString();
		bTween.instance.ScaleTo(ShareButton.transform, new Vector3(1f, 1f, 1f), 0.5f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
		Background.SetActive(true);
		SetBgScales();
		bTween.instance.MoveFrom(Background.transform, new Vector3(10f, 0f, 0f), 1f, true, bTween.eLoopType.None, Ease.EaseOutBounce, true);
		Singleton<GUtility>.Me.CurMenu = Menus.GameOver;
		Singleton<GUtility>.Me.HideBanner();
	}

	/// <summary>
	/// Widens the background for longer scores. Below 10000 the factor is 0.25, below 100000 it is
	/// 0.5, below 1000000 it is 0.75, and otherwise it is 1. A score of 25000 gives 0.5, so the
	/// inner x is 160 and the outer x is 180.
	/// </summary>
	private void SetBgScales()
	{
		float widthFactor = 0f;
		if (Singleton<GUtility>.Me.Score >= 10000)
		{
			if (Singleton<GUtility>.Me.Score >= 100000)
			{
				widthFactor = ((Singleton<GUtility>.Me.Score >= 1000000) ? 1f : 0.75f);
			}
			else
			{
				widthFactor = 0.5f;
			}
		}
		else
		{
			widthFactor = 0.25f;
		}
		InnerBgSprite.transform.localScale = Vector3.Lerp(minInnerBG, maxInnerBG, widthFactor);
		OuterBgSprite.transform.localScale = Vector3.Lerp(minOuterBG, maxOuterBG, widthFactor);
	}

	public IEnumerator ShowGameOver(GameOverData godata)
	{
		// Per-game state is reset before SetBestScore, which may set isHighScore and
		// showBestScoreAnimation. Those flags then choose the palette below.
		coinsEarned = 0;
		isHighScore = false;
		FPSManager.Reset();
		lastData = godata;
		SetBestScore();
		BrawlsDataHandler.instance.UpdateBrawlsData(true);
		Singleton<BoardBehaviour>.Me.GPCam.backgroundColor = Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor;
		Singleton<GUtility>.Me.SetFakeTintColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor);
		Singleton<BoardBehaviour>.Me.GPBGTint.SetColor(Singleton<GUtility>.Me.CurEMode.CmnMenuBGColor);
		if (BrawlGameOver != null && BrawlsDataHandler.IsCurModeBrawl())
		{
			BrawlGameOver.Prepare();
		}
		else if (showBestScoreAnimation)
		{
			ShareSprite.color = new Color(39f / 255f, 183f / 255f, 44f / 255f);
			OuterBgSprite.color = new Color(254f / 255f, 126f / 255f, 0.0039215689f);
			InnerBgSprite.color = new Color(0.99215686f, 0.9529412f, 228f / 255f);
		}
		else
		{
			ShareSprite.color = new Color(252f / 255f, 115f / 255f, 47f / 255f);
			OuterBgSprite.color = new Color(252f / 255f, 252f / 255f, 252f / 255f);
			InnerBgSprite.color = new Color(0.99215686f, 0.9490196f, 0.8901961f);
		}
		// The switch buttons offer the other mode. For any mode besides Classic and Challenge, the
		// buttons keep their previous state.
		if (Singleton<GUtility>.Me.CurPMode.ModeName == GameModes.Classic)
		{
			SwitchToClassic.SetActive(false);
			SwitchToExtreme.SetActive(true);
		}
		else if (Singleton<GUtility>.Me.CurPMode.ModeName == GameModes.Challenge)
		{
			SwitchToClassic.SetActive(true);
			SwitchToExtreme.SetActive(false);
		}
		SingletonAuto<NotificationCentre>.Me.PostNotification(new IxlaVel.Gaming.Engine.Notifications.Notification(this, "OutAllGPMenu"));
		RestartButton.SetDisable(false);
		Singleton<BoardBehaviour>.Me.HideOtherMessages();
		MPButton.SetActive(false);
		if (Singleton<BoardBehaviour>.Me != null)
		{
			Singleton<BoardBehaviour>.Me.HideOtherMessages();
		}
		Singleton<GUtility>.Me.FadeInFakeTint(0.05f);
		// Waits in scaled time, unlike the realtime waits inside BackToGameOver.
		yield return new WaitForSeconds(0.2f);
		// Not yielded, so the reveal animation runs while the rest of this method continues.
		StartCoroutine(BackToGameOver());
		if (Singleton<BoardBehaviour>.Me != null)
		{
			Singleton<BoardBehaviour>.Me.HideOtherMessages();
		}
		CancelInvoke("UpdateCoins");
		InvokeRepeating("UpdateCoins", 0f, 0.25f);
		// Runs alongside the reveal. Its crediting and coinsEarned update decide whether
		// BackToGameOver plays the coin animation.
		StartCoroutine(CheckReward(godata.Status));
		// The status is matched case-insensitively on the substring "win".
		if (godata.Status.ToLower().Contains("win"))
		{
			StartCoroutine(GiveMPPoints());
		}
		Singleton<GUtility>.Me.AskForReview(new ButtonEventArgs());
		if (Singleton<GUtility>.Me.IsCustPopupOn)
		{
			Singleton<GUtility>.Me.ShowMsgLastLayer = "Game Over";
			GameEngine.CurrentLayer = "Custom Popup";
		}
		else
		{
			// The layer stays "Wait" here. BackToGameOver switches it to "Game Over" once the
			// panel is built.
			GameEngine.CurrentLayer = "Wait";
		}
		Singleton<GUtility>.Me.SetDataToiCould();
		PluginManager.SetGameState(PMGameState.main_menu);
		Singleton<GUtility>.Me.CacheAdVariants();
		yield return new WaitForSeconds(0.5f);
		// An interstitial is shown only when no new best score was set.
		if (!isHighScore)
		{
			Singleton<GUtility>.Me.ShowInterstitial();
		}
		yield return new WaitForSeconds(0.1f);
		// Releases the back-button lock after the sequence has settled.
		BackButtonManager.Instance.LockFree();
		FPSManager.Reset();
	}

	private void HandleAnimCoinsProgress(float progress)
	{
		// progress runs from 0 to 1, and coinsEarned shrinks from the full earning to zero. With
		// CoinEarned 40 at progress 0.25, (1 - 0.25) × 40 = 30, so the label is 30 below the
		// total. The int cast truncates.
		coinsEarned = (int)((1f - progress) * Singleton<GUtility>.Me.CoinEarned);
		UpdateCoins();
		Singleton<SFX>.Me.AudioPlaySFX(SFXType.Coin, false);
		animAddCoins.AnimCoin(progress);
	}

	public void CoinRewardUpdate(float coins)
	{
		// Truncates the animated value toward zero before display.
		CoinAwardText.text = ((int)coins).ToString();
	}

	public void CoinRewardComplete()
	{
		CoinAwardText.text = string.Empty;
	}

	public IEnumerator CheckReward(string status)
	{
		// Waits before crediting, so the coin total changes after the reveal has started.
		yield return StartCoroutine(GameEngine.Wait(1f));
		coinToAdd = 0;
		coinsEarned = 0;
		Color coinColor = Color.white;
		if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
		{
			if (Singleton<GUtility>.Me.CoinEarned > 0)
			{
				// The crediting and the coinsEarned value are set together. UpdateCoins therefore
				// keeps showing the pre-credit total until HandleAnimCoinsProgress drains
				// coinsEarned.
				pos = EarnedCoinTM.transform.position - new Vector3(0f, 0f, -0.25f);
				coinToAdd = Singleton<GUtility>.Me.CoinEarned;
				coinsEarned = Singleton<GUtility>.Me.CoinEarned;
				coinColor = BestScore.color;
			}
		}
		else if (Singleton<GUtility>.Me.CurEMode.IsMultiplyer && status.ToLower().Contains("win"))
		{
			pos = MeWinValue.transform.position - new Vector3(0f, 0f, -0.25f);
			// A multiplayer win takes the colour of the player's slot: index 1 for the first
			// player in the room, index 2 otherwise.
			coinColor = ((Singleton<GUtility>.Me.PlayerState == PlayerStates.InRoomAs1st) ? Singleton<GUtility>.Me.PColors[1] : Singleton<GUtility>.Me.PColors[2]);
			if (Singleton<GUtility>.Me.CurEMode.ModeName.Equals(GameModes.MPACAMTT) && coinToAdd > 0)
			{
				Singleton<GUtility>.Me.ReportMPAMPWFHighScore(coinToAdd);
			}
		}
		// Coins are added only when the single-player branch set a positive amount.
		if (coinToAdd > 0)
		{
			Singleton<GUtility>.Me.AddInCoin(coinToAdd);
			UpdateCoins();
		}
	}

	private IEnumerator GiveMPPoints()
	{
		yield return StartCoroutine(GameEngine.Wait(0f));
	}

	public void SetBestScore(bool isHardReset = false)
	{
		// Zero or negative scores return before anything is saved or reported.
		if (Singleton<GUtility>.Me.Score <= 0)
		{
			return;
		}
		// Only single-player modes update the stored best score.
		if (Singleton<GUtility>.Me.Score > Singleton<GUtility>.Me.CurPMode.BestScore && !Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
		{
			Singleton<GUtility>.Me.CurPMode.BestScore = Singleton<GUtility>.Me.Score;
			// A hard reset saves the best score without the banner or the rate-me report.
			showBestScoreAnimation = !isHardReset;
			if (showBestScoreAnimation)
			{
				RateMePopup.ReportHighscore();
			}
			Singleton<GUtility>.Me.SetDataToiCould();
			isHighScore = true;
		}
		// Progress is saved for every positive score, new best or not.
		Singleton<GUtility>.Me.SavePProgres(false, true);
		int modeKID = 1;
		switch (Singleton<GUtility>.Me.CurPMode.ModeName)
		{
		// Classic reports under id 1 and Challenge under id 2. ReportHighScore gets the current
		// score, while ReportZENVINIAHighScore gets the stored best. Brawl modes report under
		// their brawl name, and other modes report nothing.
		case GameModes.Classic:
			modeKID = 1;
			if (!isHardReset)
			{
				ExtremeModePopup.ReportClassicGame();
			}
			Singleton<GUtility>.Me.ReportHighScore(Singleton<GUtility>.Me.Score, modeKID);
			Singleton<GUtility>.Me.ReportZENVINIAHighScore(Singleton<GUtility>.Me.CurPMode.BestScore, null);
			break;
		case GameModes.Challenge:
			modeKID = 2;
			if (!isHardReset)
			{
				ExtremeModePopup.ReportExtremeGame();
			}
			Singleton<GUtility>.Me.ReportHighScore(Singleton<GUtility>.Me.Score, modeKID);
			Singleton<GUtility>.Me.ReportZENVINIAHighScore(Singleton<GUtility>.Me.CurPMode.BestScore, "extreme");
			break;
		default:
			if (GameModesHandler.IsBrawlMode(Singleton<GUtility>.Me.CurPMode.ModeName))
			{
				Singleton<GUtility>.Me.ReportZENVINIAHighScore(Singleton<GUtility>.Me.CurPMode.BestScore, GameModesHandler.GetBrawlName(Singleton<GUtility>.Me.CurPMode.ModeName));
			}
			break;
		}
	}

	/// <summary>
	/// Toggles the Facebook session: it logs out if logged in, and logs in otherwise.
	/// </summary>
	public void Facebook(ButtonEventArgs args)
	{
		if (ZENVINIAHandler.IsLoggedInToFB())
		{
			ZENVINIAHandler.LogoutFromFB();
		}
		else
		{
			ZENVINIAHandler.LoginToFB();
		}
	}

	public IEnumerator ReplyGame(ButtonEventArgs args)
	{
		// While the board is moving, the restart is refused with a message. Setting IsMoving below
		// acts as the guard for the rest of the restart.
		if (Singleton<BoardBehaviour>.Me.IsMoving)
		{
			Singleton<GUtility>.Me.Alert = AlertType.BoardUpdate;
			Singleton<GUtility>.Me.ShowCustMessage("wait", "boardUpdate", string.Empty, MessageButtonStyle.OK);
			yield break;
		}
		Singleton<BoardBehaviour>.Me.IsMoving = true;
		if (!Singleton<GUtility>.Me.CurEMode.IsMultiplyer)
		{
			// From the game-over screen, the panel is hidden first and given a second to clear.
			// Mid-game, the score is saved through SetBestScore as a hard reset, with no banner.
			if (GameEngine.CurrentLayer.Equals("Game Over"))
			{
				HideGameOver();
				yield return StartCoroutine(GameEngine.Wait(1f));
			}
			else
			{
				SetBestScore(true);
			}
		}
		// Halves the mode's costs with integer division, so a PowerCost of 7 becomes 3.
		Singleton<GUtility>.Me.CurPMode.LastPowerCost = Singleton<GUtility>.Me.CurEMode.PowerCost / 2;
		Singleton<GUtility>.Me.CurPMode.LastUndoCost = Singleton<GUtility>.Me.CurEMode.UndoCost / 2;
		Singleton<GUtility>.Me.CurPMode.CoinAwarded = 0;
		Singleton<GUtility>.Me.CurPMode.Score = 0;
		// Started without yielding, so this coroutine ends while the board restarts.
		StartCoroutine(Singleton<BoardBehaviour>.Me.ReStartGame(true));
	}
}
