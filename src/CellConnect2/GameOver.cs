/*
 * Plays the end-of-game screen. BackToGameOver resets the panel and computes the coins earned from
 * the score. It then reveals the share button and background and counts the score and the earned
 * coins up over about a second each. When the score reaches the high score it also adds a
 * best-score banner, a sound and particles. Coin animation progress events, subscribed in Start
 * and removed in OnDestroy, drive the running total coin display. Share presses arrive through the
 * notification centre and are throttled to one per second.
 */
using UnityEngine;
using System.Collections;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine.Advertisement;

namespace CellConnect2
{
    public class GameOver : Singleton<GameOver>
    {
        AudioSource audio;
        public GameObject BestScoreTitle;
        /// <summary>
        /// Static, so it is shared by every instance; it is set when the game-over sequence starts
        /// and is not cleared in this class.
        /// </summary>
        public static bool isShowed = false;
        public GameObject Background;
        public GameObject ShareButton;
        public SpriteRenderer ShareSprite;
        public SpriteRenderer OuterBgSprite;
        public SpriteRenderer InnerBgSprite;

        public GameObject GameOverParentObj;

        public TextMesh Score;
        public TextMesh EarnedCoinTM;
        public TextMesh TotalCoins;

        public AudioClip HighscoreBeat;

        public TextTranslator HighscoreTT;
        public TextTranslator ShareTT;

        int currentScore;

        public AnimCoins animCoins;
        public AnimAddCoins animAddCoins;

        /// <summary>
        /// The part of the earned coins not yet added to the displayed total. It starts equal to
        /// earnedCoins and falls toward 0 as the coin animation progresses.
        /// </summary>
        int earnedCoinsDisplayd;
        int earnedCoins;

        /// <summary>
        /// Realtime before which further share presses are ignored.
        /// </summary>
        float shareDelay = 0f;

        /// <summary>
        /// The min and max sizes differ only in x, so a higher score widens the background without
        /// changing its height.
        /// </summary>
        Vector3 minInnerBG = new Vector3(140, 140, 1f);
        Vector3 maxInnerBG = new Vector3(180, 140, 1f);
        Vector3 minOuterBG = new Vector3(160, 170, 1f);
        Vector3 maxOuterBG = new Vector3(200, 170, 1f);

        // Use this for initialization
        void Start()
        {
            // Singleton pattern
            Singleton<GameOver>.Me = this;
            audio = GetComponent<AudioSource>();

            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "ShareScoreButton");

            animCoins.eventAnimCoinsProgress += HandleAnimCoinsProgress;
        }

        void OnDestroy()
        {
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "ShareScoreButton");

            animCoins.eventAnimCoinsProgress -= HandleAnimCoinsProgress;
        }

        private void HandleAnimCoinsProgress(float progress)
        {
            Singleton<SFX>.Me.AudioPlaySFX(SFXType.Coin);

            // Progress runs from 0 to 1, so the pending amount shrinks and the total counts up.
            // With 10 earned coins, 110 stored coins and progress 0.5, 5 coins stay pending and
            // the text shows +105.
            earnedCoinsDisplayd = (int)((1 - progress) * earnedCoins);
            UpdateCoins();

            animAddCoins.AnimCoin(progress);
        }

        void UpdateCoins()
        {
            TotalCoins.text = "<color=#23B72D>+</color>" + (Singleton<GUtility>.Me.PProgress.Coins - earnedCoinsDisplayd);
        }

        /// <summary>
        /// Integer division at 200 points per coin in Classic and 400 in other modes: a score of
        /// 1,050 gives 5 coins in Classic and 2 otherwise.
        /// </summary>
        int GetEarnedCoins()
        {
            int scorePerCoin = Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode==GamePlayModes.Classic?200:400;
            return GamePlayScriptCellConnect2.Instance.CurrentScore / scorePerCoin;
        }

        #region Back to Game Over
        public IEnumerator BackToGameOver(int CurrentScore, int Highscore)
        {
            animCoins.HideCoins();
            animAddCoins.Reset();

            earnedCoins = 0;

            isShowed = true;

            currentScore = CurrentScore;

            // Uses >= so a tie with the high score also plays the banner, while the label below
            // shows the current score only when it is strictly higher and above zero.
            bool showBestScoreAnimation = (CurrentScore >= Highscore);

            Background.SetActive(false);
            BestScoreTitle.SetActive(false);
            ShareButton.transform.localScale = new Vector3(0f, 0f, 1f);

            Score.text = "0";
            EarnedCoinTM.text = "0";

            HighscoreTT.textToInsert[0] = (((CurrentScore > Highscore) && (CurrentScore > 0)) ? CurrentScore : Highscore).ToString();
            HighscoreTT.Refresh();

            Singleton<GUtility>.Me.FadeInFakeTint(0.05f);

            earnedCoins = GetEarnedCoins();
            earnedCoinsDisplayd = earnedCoins;
            UpdateCoins();

            // All waits use realtime or unscaled delta, so the sequence still runs when
            // Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(3f);

            ShareTT.Refresh();
            HighscoreTT.Refresh();

            EarnedCoinTM.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();

            Singleton<GUtility>.Me.FadeOutFakeTint(0.05f);

            yield return new WaitForSecondsRealtime(0.05f);

            bTween.instance.ScaleTo(ShareButton.transform, new Vector3(1f, 1f, 1f), 0.5f, bTween.eLoopType.None, Ease.EaseOutBounce, true);
            Background.SetActive(true);
            SetBgScales();
            bTween.instance.MoveFrom(Background.transform, new Vector3(10f, 0f, 0f), 1f, true, bTween.eLoopType.None, Ease.EaseOutBounce, true);

            float animationDuration = 1f;

            // Counts up by the fraction of unscaled time elapsed; the assignment after the loop
            // sets the exact score, which the last frame would otherwise fall short of.
            for (float t = 0; t < 1; t += Time.unscaledDeltaTime / animationDuration)
            {
                Score.text = Mathf.RoundToInt(CurrentScore * t).ToString();
                yield return new WaitForEndOfFrame();
            }
            Score.text = CurrentScore.ToString();

            if (showBestScoreAnimation)
            {
                BestScoreTitle.SetActive(true);
                bTween.instance.ScaleFrom(BestScoreTitle.transform, new Vector3(0f, 0f, 0f), 0.5f, bTween.eLoopType.None, Ease.EaseInOutBounce, true);
                yield return new WaitForSecondsRealtime(0.5f);

                audio.clip = HighscoreBeat;
                audio.Play();

                Singleton<GUtility>.Me.CreateBestScoreParticle();
            }


            // With zero coins the animation is skipped, so no progress events arrive and the total
            // keeps showing the stored coin count.
            if (earnedCoins > 0)
                animCoins.PlayAnimCoins();

            for (float t = 0; t < 1; t += Time.unscaledDeltaTime / animationDuration)
            {
                EarnedCoinTM.text = Mathf.RoundToInt(earnedCoins * t).ToString();
                yield return new WaitForEndOfFrame();
            }

            EarnedCoinTM.text = earnedCoins.ToString();

            // The layer and menu switch to game over only after both count-ups have finished.
            global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Game Over";
            Singleton<GUtility>.Me.CurMenu = Menus.GameOver;

            Singleton<GUtility>.Me.ReportZENVINIAHighScore((CurrentScore > Highscore) ? CurrentScore : Highscore, "Block_Lock");
        }


        /// <summary>
        /// Steps the width by GUtility's Score, not by the score passed in: below 10,000 uses 0.25,
        /// below 100,000 uses 0.5, below 1,000,000 uses 0.75, and anything higher uses 1. At 0.5
        /// the inner x is 160 and the outer x is 180.
        /// </summary>
        void SetBgScales()
        {
            float scaleAt = 0f;
            if (Singleton<GUtility>.Me.Score >= 10000)
            {
                if (Singleton<GUtility>.Me.Score >= 100000)
                {
                    if (Singleton<GUtility>.Me.Score >= 1000000)
                        scaleAt = 1f;
                    else
                        scaleAt = 0.75f;
                }
                else
                    scaleAt = 0.5f;
            }
            else
                scaleAt = 0.25f;

            InnerBgSprite.transform.localScale = Vector3.Lerp(minInnerBG, maxInnerBG, scaleAt);
            OuterBgSprite.transform.localScale = Vector3.Lerp(minOuterBG, maxOuterBG, scaleAt);
        }
        #endregion
        /// <summary>
        /// Share button fuction
        /// </summary>
        /// <param name="args"></param>
        public void ShareScoreButton(ButtonEventArgs args)
        {
            if (!Singleton<GUtility>.Me.ShowInternetConnection())
                return;

            // Drops presses within one second of the last accepted share; nothing is shared when
            // the connection check fails.
            if (shareDelay > Time.realtimeSinceStartup)
                return;

            shareDelay = Time.realtimeSinceStartup + 1f;
            ShareManager.Instance.Share(currentScore);
            PluginManager.LogEvent("click_share_button");
        }
    }
}
