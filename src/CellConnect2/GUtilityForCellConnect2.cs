/*
 * Holds the game-wide state for this mode, loads and saves the player's progress, and drives a few
 * shared UI effects. Awake loads progress from the stored "Config" entry. Any content that does
 * not start with an XML declaration is decrypted first, and unreadable or missing data is replaced
 * by a fresh PlayerPrefrence that is saved at once. Start then begins a repeating autosave that
 * saves the board while gameplay is active. The options panels slide between two local y positions
 * and hide themselves after a delay, and each show restarts that delay.
 */
using UnityEngine;
using System.Collections;
using System;
using IxlaVel.Gaming.Engine.Advertisement;
using IxlaVel.Gaming.Engine.Handlers;
using CellConnect2.IxlaVel.Gaming.Engine;

namespace CellConnect2
{
    public class GUtilityForCellConnect2 : Singleton<GUtilityForCellConnect2>
    {
        [HideInInspector]
        public GamePlayModes CurrentGamePlayMode;
        public GameStates CurrentGamePlayState;
        public string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Only saving checks this flag; loading decides whether to decrypt by looking at the
        /// stored text, so files saved either way can still be read.
        /// </summary>
        public bool IsEncryptDataFile;
        public bool IsInAppAndGetFreeEnabled = true;
        public ScreenType ActiveScreen;
        public bool IsLoading = false;
        [HideInInspector]
        public PlayerPrefrence PProgress;

        public GameObject FakeTint;
        public GameObject Options;
        public GameObject GameplayOptions;

        /// <summary>
        /// areOptionsVisible lets HideOptions tween only while the panels are shown, and
        /// hideOptionsCoroutine keeps the pending hide so that a new request can stop it.
        /// </summary>
        bool areOptionsVisible;
        IEnumerator hideOptionsCoroutine;

        private void Awake()
        {
            // Singleton pattern
            Singleton<GUtilityForCellConnect2>.Me = this;
            // Load the player preferenes for autoload data
            PProgress = new PlayerPrefrence();
            // Runs in Awake so that progress is already loaded when other scripts' Start methods
            // run; loading replaces PProgress on success and resets it to defaults on failure.
            LoadPProgres();            
        }
        void Start()
        {
            ActiveScreen = ScreenType.GamePlay;
            // Call for auto save
            StartCoroutine(AutoSave());
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "StartClassicMode");

            // After one second, HideBlockingTint fades the shared blocking tint to transparent
            // over another second.
            Invoke("HideBlockingTint", 1);
        }

        void HideBlockingTint()
        {
            Singleton<GUtility>.Me.BlockingTint.AlphaTo(0, 1);
        }

        /// <summary>
        /// Read fresh on each access from the remote parameter GAME_AUTOSAVE_INTERVAL, in seconds.
        /// A missing or unparsable value gives 60, so "30" gives 30 and "abc" gives 60. AutoSave
        /// reads it on every cycle, so a change applies at the next wait.
        /// </summary>
        private float autoSaveInterval
        {
            get
            {
                float interval = 60;
                string aidemValue = Singleton<GUtility>.Me.GetAidemRemoteParameter("GAME_AUTOSAVE_INTERVAL");
                if (!string.IsNullOrEmpty(aidemValue))
                    if (!float.TryParse(aidemValue, out interval))
                    {
                        interval = 60;
                    }
                return interval;
            }
        }

        /// <summary>
        /// Scores go to HighscoreHandler, prefs and the cloud before the progress file is written,
        /// so those stores are updated even if serialization later throws. Returns the result of
        /// SavePlayerData. On any exception it logs, returns false and calls Application.Quit.
        /// </summary>
        public bool SavePProgres()
        {
            HighscoreHandler.SetClassicHighScore(PProgress.BestScoreClassic);
            HighscoreHandler.SetClassicScore(PProgress.SavedClassicScore);

            HighscoreHandler.SetScoresToPrefs();
            Singleton<GUtility>.Me.SetDataToiCould();

            bool saveStatus;
            try
            {
                //serialize the object which is holding the player preferences
                string data = GameEngine.Serialize(typeof(PlayerPrefrence), PProgress, SerializationType.XML);

                //Check whether Encryption is enabled or not 
                if (IsEncryptDataFile)
                {
                    data = Encryption.Encrypt(data, EncryptionKey);
                }
                //Save the data 
                saveStatus = GameEngine.SavePlayerData("Config", data);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + '\n' + ex.Data + "  " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
                saveStatus = false;
                Application.Quit();
            }
            return saveStatus;
        }

        /// <summary>
        /// Loads the player preferenes.
        /// </summary>
        /// <returns></returns>
        public bool LoadPProgres()
        {
            bool pLoaded = false;
            try
            {
                string _data = string.Empty;

                //Load the data from saved
                bool isLoaded = GameEngine.LoadPlayerData("Config", ref _data);

                //Check whether the loaded data is encrypted
                if (!string.IsNullOrEmpty(_data) && isLoaded && _data.StartsWith("<?xml") == false)
                {
                    _data = Encryption.Decrypt(_data, EncryptionKey);
                }

                //Is PlayerPref loas successfull
                if (isLoaded && !string.IsNullOrEmpty(_data))
                {
                    //Deserialize the xml in player preference.
                    PlayerPrefrence playerPref = (PlayerPrefrence)GameEngine.Deserialize(typeof(PlayerPrefrence), _data, SerializationType.XML);

                    // A null result from Deserialize counts as corrupt data: defaults replace the
                    // progress and are saved over the stored entry straight away.
                    if (playerPref != null)
                    {
                        PProgress = playerPref;
                        _data = string.Empty;
                        pLoaded = true;
                    }
                    else
                    {
                        Debug.Log("GUtility::LoadPlayerPreferenes => currepted data found");
                        GeDefaultProgress();
                    }
                }
                else
                {
                    Debug.Log("GUtility::LoadPlayerPreferenes => Data not found");
                    GeDefaultProgress();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + '\n' + ex.Data);
                GeDefaultProgress();
                pLoaded = false;
            }


            // Runs after success and after every fallback, so the best score is always reconciled.
            // The larger of the two BlockLockBestScore prefs goes to HighscoreHandler, and
            // whatever it returns is stored in PProgress.
            int bestScore = Mathf.Max(AppleTVPrefs.GetInt("BlockLockBestScore"), PlayerPrefs.GetInt("BlockLockBestScore"));
            PProgress.BestScoreClassic = HighscoreHandler.SetClassicHighScore(bestScore);

            return pLoaded;
        }

        /// <summary>
        /// Gets Default player progess when file not found.
        /// </summary>
        private void GeDefaultProgress()
        {
            // Saving right away writes the defaults to storage and overwrites whatever unreadable
            // data was there.
            PProgress = new PlayerPrefrence();
            SavePProgres();
        }

        /// <summary>
        /// Loops while the interval is positive, so a remote value of 0 or less stops autosaving at
        /// the next check. Only the board is saved, and only if CurrentGamePlayState is GamePlay
        /// when the wait ends.
        /// </summary>
        IEnumerator AutoSave()
        {
            //loop for auto save
            while (autoSaveInterval > 0)
            {
                yield return new WaitForSeconds(autoSaveInterval);

                if (CurrentGamePlayState.Equals(GameStates.GamePlay))
                    GamePlayScriptCellConnect2.Instance.SaveBoard();
            }
        }

        /// <summary>
        /// The state argument is ignored, so this saves both when the app pauses and when it
        /// resumes. On the gameplay screen only the board is saved; on other screens the progress
        /// file is saved.
        /// </summary>
        private void OnApplicationPause(bool state)
        {
            //save player preference to xml file
            if (Singleton<GUtilityForCellConnect2>.Me.ActiveScreen == ScreenType.GamePlay)
                GamePlayScriptCellConnect2.Instance.SaveBoard();
            else
                Singleton<GUtilityForCellConnect2>.Me.SavePProgres();
        }

        /// <summary>
        /// Inserts thousands separators by position for 4 to 8 digit values: 1234 gives "1,234",
        /// 12345 gives "12,345", 123456 gives "123,456", 1234567 gives "1,234,567" and 12345678
        /// gives "12,345,678". Values below 1000, including negatives, and values from 100,000,000
        /// up are returned without separators.
        /// </summary>
        public static string GetCommaString(int amount)
        {
            if (amount >= 1000 && amount < 10000)
            {
                string amountString = amount.ToString();
                string res = string.Empty;
                for (int i = 0; i < amountString.Length; i++)
                {
                    if (i == 1)
                        res += ",";
                    res += amountString.ToCharArray()[i];
                }
                return res;
            }
            else if (amount >= 10000 && amount < 100000)
            {
                string amountString = amount.ToString();
                string res = string.Empty;
                for (int i = 0; i < amountString.Length; i++)
                {
                    if (i == 2)
                        res += ",";
                    res += amountString.ToCharArray()[i];
                }
                return res;
            }
            else if (amount >= 100000 && amount < 1000000)
            {
                string amountString = amount.ToString();
                string res = string.Empty;
                for (int i = 0; i < amountString.Length; i++)
                {
                    if (i == 3)
                        res += ",";
                    res += amountString.ToCharArray()[i];
                }
                return res;
            }
            else if (amount >= 1000000 && amount < 10000000)
            {
                string amountString = amount.ToString();
                string res = string.Empty;
                for (int i = 0; i < amountString.Length; i++)
                {
                    if (i == 1)
                        res += ",";
                    if (i == 4)
                        res += ",";
                    res += amountString.ToCharArray()[i];
                }
                return res;
            }
            else if (amount >= 10000000 && amount < 100000000)
            {
                string amountString = amount.ToString();
                string res = string.Empty;
                for (int i = 0; i < amountString.Length; i++)
                {
                    if (i == 2)
                        res += ",";
                    if (i == 5)
                        res += ",";
                    res += amountString.ToCharArray()[i];
                }
                return res;
            }
            else
            {
                return amount.ToString();
            }
        }

        #region All Event Common Method
        /// <summary>
        /// Tweens the alpha of FakeTint and its children to 1 over the given time; FadeOutFakeTint
        /// does the same toward 0.
        /// </summary>
        public void FadeInFakeTint(float time = 1.0f)
        {
            iTween.ColorTo(FakeTint,
                iTween.Hash(
                    "a", 1,
                    "includechildren", true,
                    "time", time
                ));
        }

        public void FadeOutFakeTint(float time = 1.0f)
        {
            iTween.ColorTo(FakeTint,
                iTween.Hash(
                    "a", 0,
                    "includechildren", true,
                    "time", time
                ));
        }

        /// <summary>
        /// Slides GameplayOptions to local y 2.5 and Options to 0, then schedules an automatic hide
        /// after the default 3 seconds.
        /// </summary>
        public void ShowOptions()
        {
            MoveY(GameplayOptions, 2.5f, 0.3f);
            MoveY(Options, 0f, 0.3f);
            areOptionsVisible = true;
            HideOptionsWithDelay();
        }

        /// <summary>
        /// Stops any pending hide first so only the latest delay counts; calling this again while
        /// the panels are shown postpones the hide.
        /// </summary>
        public void HideOptionsWithDelay(float delay = 3.0f)
        {
            if (hideOptionsCoroutine != null) StopCoroutine(hideOptionsCoroutine);
            hideOptionsCoroutine = HideOptionsCoroutine(delay);
            this.StartCoroutine(hideOptionsCoroutine);
        }

        IEnumerator HideOptionsCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            HideOptions();
            hideOptionsCoroutine = null;
        }

        public void HideOptions()
        {
            // The flag stops a second hide from re-running the tweens, so both the timer and other
            // callers can call this freely.
            if (areOptionsVisible == true)
            {
                MoveY(GameplayOptions, 0f, 0.3f);
                MoveY(Options, 2.5f, 0.3f);
                areOptionsVisible = false;
            }
        }

        /// <summary>
        /// Tweens linearly along local y and ignores Time.timeScale, so the panels still slide
        /// while the game is paused or slowed.
        /// </summary>
        public void MoveY(GameObject obj, float yPos, float moveTime)
        {
            iTween.MoveTo(obj, iTween.Hash(
                "y", yPos,
                "time", moveTime,
                "ignoretimescale", true,
                "easeType", iTween.EaseType.linear,
                "islocal", true
            ));
        }

        #endregion
    }
}
