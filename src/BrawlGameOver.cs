/*
 * Runs the brawl-mode game-over screen. BackToGameOver is a coroutine that rebuilds the panel,
 * counts the score up, shows the best-score title and the earned-coin group, then scales in the
 * share button. animCoins progress events lower earnedCoinsDisplayd from CoinEarned towards zero,
 * so UpdateCoins counts the coin total up to its saved value. While the screen is enabled, it
 * polls the Facebook login state every half second and listens for brawl stats and server-close
 * events to show or hide the reply button. Prepare applies the colour set for the current brawl
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using UnityEngine;

public class BrawlGameOver : MonoBehaviour
{
    public GameOverMenu parent;
    public SpriteRenderer ShareSprite, brawlNameBackground, outerBackground, innerFrame;
    public SpriteRenderer highscore, facebookIcon;

    public GameObject content, SPEarnCoinGroup, ShareButton, BestScoreTitle, Background, CellReplyButton;
	
    public TextMesh Score, scoreTitle, EarnedCoinTM;
    public GarviZoTranslator.TextTranslator HighscoreTT, ModeName;
    public GarviZoTranslator.TextTranslator FacebookText;
    
    public Sprite facebookLogIn;
    public Sprite facebookLogOut;
    
    public List<GameObject> PunchInOutObjects;


    public BrawlColorSet[] brawlColorSet;

    public AnimCoins animCoins;
    public AnimAddCoins animAddCoins;
    public TextMesh coinsTM;

    /// <summary>
    /// The part of CoinEarned not yet shown in coinsTM. BackToGameOver sets it to the full amount
    /// and HandleAnimCoinsProgress lowers it to zero.
    /// </summary>
    private int earnedCoinsDisplayd;

    #region Unity Callbacks

    private void Start()
    {
        // This subscription lasts for the object's whole life rather than per enable, and
        // OnDestroy releases it.
        animCoins.eventAnimCoinsProgress += HandleAnimCoinsProgress;
    }

    private void OnEnable()
    {
        BrawlsDataHandler.OnStatsUpdate += UpdateReplyButton;
        BrawlsTimersHandler.OnServerClose += UpdateReplyButton;

        // Cancelling first keeps a repeated enable from scheduling a second repeating call.
        CancelInvoke("RefresFacebookButton");
        InvokeRepeating("RefresFacebookButton", 0.5f, 0.5f);
    }

    private void OnDisable()
    {
        CancelInvoke("RefresFacebookButton");
        // The static events hold a reference to this component, so they are dropped whenever it is
        // disabled.
        BrawlsDataHandler.OnStatsUpdate -= UpdateReplyButton;
        BrawlsTimersHandler.OnServerClose -= UpdateReplyButton;
    }

    private void OnDestroy()
    {
        animCoins.eventAnimCoinsProgress -= HandleAnimCoinsProgress;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause) return;
        // On resume the button is refreshed at once instead of waiting for the next half-second
        // poll.
        RefresFacebookButton();
    }

    #endregion

    private void HandleAnimCoinsProgress(float progress)
    {
        SFX.Me.AudioPlaySFX(SFXType.Coin, false);
        // Example: with 50 coins earned, progress 0.2 leaves 40 undisplayed and progress 1 leaves
        // 0, so the shown total reaches the full Coins value.
        earnedCoinsDisplayd = (int)((1 - progress) * GUtility.Me.CoinEarned);
        UpdateCoins();
        animAddCoins.AnimCoin(progress);
    }

    private void UpdateCoins()
    {
        // Shows Coins minus the undisplayed part after a rich-text green plus sign. For example,
        // Coins 250 with 30 undisplayed reads +220.
        coinsTM.text = "<color=#23B72D>+</color>" + (GUtility.Me.PProgress.Coins - earnedCoinsDisplayd);
    }

    #region Facebook Login/Logout

    private void RefresFacebookButton()
    {
        facebookIcon.sprite = ZENVINIAHandler.IsLoggedInToFB() ? facebookLogOut : facebookLogIn;
        FacebookText.key = ZENVINIAHandler.IsLoggedInToFB() ? "LabelLogOut" : "LabelLogIn";
        FacebookText.Refresh();
    }

    #endregion

    #region Common UI Callbacks

    public void HideGameOver()
    {
        // Only brawl modes are hidden here. The zeroed scales let BackToGameOver's tweens grow
        // these groups from nothing.
        if (BrawlsDataHandler.IsCurModeBrawl())
        {
            ZENVINIAHandler.HideChallengeScreen();
            
            BestScoreTitle.SetActive(false);
            Background.SetActive(false);
            SPEarnCoinGroup.transform.localScale = new Vector3(0, 0, 1);
            ShareButton.transform.localScale = new Vector3(0, 0, 1);
            content.SetActive(false);
        }
    }

    #endregion

	public void UpdateReplyButton()
	{
		// Outside brawl modes the button is always visible. In a brawl mode it is visible only
		// while a brawl is available.
		CellReplyButton.SetActive(!BrawlsDataHandler.IsCurModeBrawl() || BrawlsDataHandler.IsBrawlAvailable());
	}

	public IEnumerator BackToGameOver(bool isSecond)
    {
        // Resetting both animators and marking every earned coin as undisplayed makes the coin
        // total start below its saved value.
        animCoins.HideCoins();
        animAddCoins.Reset();
        earnedCoinsDisplayd = GUtility.Me.CoinEarned;

        if(!GUtility.Me.isAMWPFSPChallengeScreen)
        {
            ZENVINIAHandler.ShowChallengeScreen(ZENVINIA.MultiplayerState.weekMode, true);
        }

		UpdateReplyButton();
		
		Background.SetActive(false);
        SPEarnCoinGroup.transform.localScale = new Vector3(0, 0, 1);
        ShareButton.transform.localScale = new Vector3(0, 0, 1);
        GUtility.Me.FadeInFakeTint(0.05f);
        yield return StartCoroutine(GameEngine.Wait(0.09f));
		
		// Objects are set to full scale while the panel is rebuilt, then set back to zero below so
		// PunchInObjects can grow them. The 0.09 s waits let each change land before the next
		// step.
		GUtility.Me.ScaleObjTo_1_1_1_forLang(PunchInOutObjects);

        content.SetActive(true);
        Background.SetActive(true);
        parent.GameOverParentObj.SetActive(true);
        RefresFacebookButton();
        // Shows the current score when it beats the stored best and is above zero, otherwise the
        // stored best. For example, score 120 over best 100 shows 120, and score 80 shows 100.
        HighscoreTT.textToInsert[0] = (GUtility.Me.Score > GUtility.Me.CurPMode.BestScore && GUtility.Me.Score > 0 ? GUtility.Me.Score : GUtility.Me.CurPMode.BestScore).ToString();
        HighscoreTT.Refresh();
        // Cleared so the count-up loops below start from empty text.
        Score.text = string.Empty;
        EarnedCoinTM.text = string.Empty;
		
		GUtility.Me.ScaleObjTo_0_0_1_forLang(PunchInOutObjects);
        yield return StartCoroutine(GameEngine.Wait(0.09f));
		
        StartCoroutine(GUtility.Me.PunchInObjects(PunchInOutObjects, 1, 0.2f, 0, false, 0f, 0.05f));

        GUtility.Me.FadeOutFakeTint(0.05f);
        yield return new WaitForSecondsRealtime(0.05f);
		
        UpdateCoins();

        SetModeName();
        // With a custom popup open, the popup layer stays current and ShowMsgLastLayer records
        // Game Over as the layer behind it.
        if (GUtility.Me.IsCustPopupOn)
        {
            GUtility.Me.ShowMsgLastLayer = "Game Over";
            GameEngine.CurrentLayer = "Custom Popup";
        }
        else
        {
            GameEngine.CurrentLayer = "Game Over";
        }
        const float animationDuration = 1f;

        if (GUtility.Me.Score > 0)
        {
            SFX.Me.AudioPlaySFX(SFXType.PointsCounter, false);
        }

        // t advances by real frame time, so the count takes about animationDuration seconds even
        // when Time.timeScale is zero. At t 0.5 a score of 300 shows 150.
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime / animationDuration)
        {
            Score.text = Mathf.RoundToInt(GUtility.Me.Score * t).ToString();
            yield return new WaitForEndOfFrame();
        }

        // The loop exits before t reaches 1, so the exact score is written afterwards.
        Score.text = GUtility.Me.Score.ToString();

        if (parent.showBestScoreAnimation)
        {
            BestScoreTitle.SetActive(true);
            bTween.instance.ScaleFrom(BestScoreTitle.transform, new Vector3(0, 0, 0), 0.5f, bTween.eLoopType.None, Ease.EaseInOutBounce, true);
            yield return new WaitForSecondsRealtime(0.5f);

            SFX.Me.AudioPlaySFX(SFXType.HighScore, false);
            GUtility.Me.CreateBestScoreParticle();
        }

        bTween.instance.ScaleTo(SPEarnCoinGroup.transform, new Vector3(0.9f, 0.9f, 0.9f), 0.5f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
        yield return StartCoroutine(GameEngine.Wait(0.54f));
		
        if (GUtility.Me.CoinEarned > 0)
        {
            // Plays only when coins were earned. Its progress events drive
            // HandleAnimCoinsProgress, so with zero coins the total stays as UpdateCoins set it
            // above.
            animCoins.PlayAnimCoins(10, animationDuration);
        }

        for (float t = 0; t < 1; t += Time.unscaledDeltaTime / animationDuration)
        {
            EarnedCoinTM.text = Mathf.RoundToInt(GUtility.Me.CoinEarned * t).ToString();
            yield return new WaitForEndOfFrame();
        }
        // As with the score, the exact amount replaces the last rounded step.
        EarnedCoinTM.text = GUtility.Me.CoinEarned.ToString();

        bTween.instance.ScaleTo(ShareButton.transform, new Vector3(1, 1, 1), 0.5f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
        GUtility.Me.CurMenu = Menus.GameOver;
    }

    public void Prepare()
	{
		// Indexes by mode ordinal minus brawlStartIndex, so the first brawl mode uses element 0.
		// For example, start index 5 and ordinal 7 pick element 2. A mode outside the array's
		// range throws.
		brawlColorSet[((int)GUtility.Me.CurPMode.ModeName) - GameModesHandler.brawlStartIndex].SetColors(this);
    }

    private void SetModeName()
    {
        ModeName.SetKey(GameModesHandler.GetBrawlTitleKey(GUtility.Me.CurPMode.ModeName));
    }

    [Serializable]
    public class BrawlColorSet
    {
        public Color brawlNameBackgroundColor;
        public Color outerBackgroundColor;
        public Color innerFrameColor;
        public Color scoreTitleColor;
        public Color highscoreColor;
        public Color scoreColor;
        public Color shareColor;

        /// <summary>
        /// Copies the seven colours onto the matching renderers and text meshes of the given
        /// screen.
        /// </summary>
        public void SetColors(BrawlGameOver parent)
        {
            parent.brawlNameBackground.color = brawlNameBackgroundColor;
            parent.outerBackground.color = outerBackgroundColor;
            parent.innerFrame.color = innerFrameColor;
            parent.scoreTitle.color = scoreTitleColor;
            parent.highscore.color = highscoreColor;
            parent.Score.color = scoreColor;
            parent.ShareSprite.color = shareColor;
        }
    }
}
