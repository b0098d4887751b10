using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using GarviZoTranslator;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Handlers;
using IxlaVel.Gaming.Engine.Notifications;

/// <summary>
/// Game-wide utility kept across scenes: player progress (PProgress) and its save, the modes'
/// settings (EMode) and the current mode, menu and layer bookkeeping, the full-screen tints, the
/// custom message popup, the mode starts, tween helpers and the wrappers of the outside services.
/// </summary>
public class GUtility : Singleton<GUtility>
{
    /// <summary>
    /// File key of the saved progress; CellConnect2 keeps its own progress under "Config".
    /// </summary>
    public const string ProgressKey = "PlayerPrefrence";

    #region Inspector
    public TintHandler FakeTint;
    public TintHandler BlockingTint;

    public Transform SelectedTile;
    public LineRenderer LineRend;
    public Transform BlockImage;

    public Color[] PColors;
    public Color[] PShadowColors;
    public Texture2D[] DefaultProPoc;
    public List<BotType> BotTypes;

    public GameObject MoveObj;
    public GameObject ScoreParticle;
    public GameObject SmokeParticle;
    public GameObject StartBurstParticle;
    public GameObject BestScoreParticle;

    public GameObject CustPopup;
    public TextTranslator CustTitleTT;
    public TextTranslator CustMessageTT;
    public GameObject CustOKButton;
    public GameObject CustYesButton;
    public GameObject CustNoButton;

    /// <summary>
    /// Hours between two rewarded videos of the free coins menu.
    /// </summary>
    public float VideoRewardTime = 4f;
    public int MPMaxScore = 1000;
    #endregion

    /// <summary>
    /// Settings of every mode, read from Resources/Modes.xml.
    /// </summary>
    [HideInInspector] public Mode[] EMode;
    [HideInInspector] public Mode CurEMode;
    [HideInInspector] public Mode CurPMode;
    [HideInInspector] public PlayerPrefrence PProgress;

    [HideInInspector] public int Score;
    [HideInInspector] public int CoinEarned;
    [HideInInspector] public GameModes curMode = GameModes.Classic;
    [HideInInspector] public Menus CurMenu = Menus.MainMenu;
    [HideInInspector] public string LastMenu = string.Empty;
    [HideInInspector] public string LastLayer = string.Empty;
    [HideInInspector] public string ShowMsgLastLayer = string.Empty;
    [HideInInspector] public string GoToMenu = string.Empty;
    [HideInInspector] public bool IsCustPopupOn;
    [HideInInspector] public bool IsTutorailFromOption;
    [HideInInspector] public bool IsBotPlay;
    [HideInInspector] public bool PMDisableTouches;
    [HideInInspector] public bool isAMWPFSPChallengeScreen;
    [HideInInspector] public bool IsMyImageFirstTime = true;
    [HideInInspector] public bool IsTime4BM;
    [HideInInspector] public int MoveCount4BM;
    [HideInInspector] public GamePlayState GameStatus = GamePlayState.MainMenu;
    [HideInInspector] public AlertType Alert = AlertType.None;
    [HideInInspector] public StoreOrigan StoreVia = StoreOrigan.None;
    [HideInInspector] public PlayerStates PlayerState = PlayerStates.None;
    public IFormatProvider CurrentLocale = CultureInfo.InvariantCulture;

    public event Action<string, string> ScreenChangeEvent;
    public event Action<string> InAppSucessEvent;

    /// <summary>
    /// A paid in-app purchase, told to the screens that wait on it (the board's coin powers).
    /// </summary>
    public void InAppSucess(string inAppID)
    {
        if (InAppSucessEvent != null)
        {
            InAppSucessEvent(inAppID);
        }
    }
    public event Action<string> CustomPoupupClickedEvent;

    /// <summary>
    /// The mode being played: the store reads it as curMode, the pause board and CellConnect2 as
    /// gameMode, so both names are one value.
    /// </summary>
    public GameModes gameMode
    {
        get { return curMode; }
        set { curMode = value; }
    }

    /// <summary>
    /// Coins given for one rewarded video.
    /// </summary>
    public int VideoReward
    {
        get
        {
            int coins;
            int.TryParse(GetValvitixRemoteParameter("GAME_REWARD_VIDEO"), out coins);
            return coins;
        }
    }

    #region Unity
    void Awake()
    {
        // Kept across scenes: a copy that comes with a later scene leaves the first one in place.
        if (Singleton<GUtility>.Me != null && Singleton<GUtility>.Me != this)
        {
            Destroy(gameObject);
            return;
        }
        Singleton<GUtility>.Me = this;
        DontDestroyOnLoad(gameObject);

        EMode = LoadModes();
        LoadPProgres();
        Translator.UseLanguage(PProgress.UserLang);
        GetCurrentLocale();
        CellConnect2.HighscoreHandler.GetScoresFromPrefs();
        CellConnect2.HighscoreHandler.SetClassicHighScore(AppleTVPrefs.GetInt("BlockLockBestScore"));

        CurEMode = GetEMode(GameModes.Classic);
        CurPMode = GetPMode(GameModes.Classic);

        NotificationCentre.Me.AddObserver(this, "CustomPopupOK");
        NotificationCentre.Me.AddObserver(this, "CustomPopupYes");
        NotificationCentre.Me.AddObserver(this, "CustomPopupNo");
        NotificationCentre.Me.AddObserver(this, "HideCustomPopupMessage");
        NotificationCentre.Me.AddObserver(this, "GoToHome");
    }

    /// <summary>
    /// The home buttons of the game screens post "GoToHome": back to the main menu scene.
    /// </summary>
    void GoToHome()
    {
        Application.LoadLevel("MainMenu");
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SavePProgres();
        }
    }

    void OnApplicationQuit()
    {
        SavePProgres();
    }
    #endregion

    #region Progress
    /// <summary>
    /// Reads the modes' settings. The file holds the inspector settings of Mode, which Mode marks
    /// XmlIgnore for the progress save, so those marks are lifted here; engine objects (sprites,
    /// prefabs) and dictionaries stay out.
    /// </summary>
    public static Mode[] LoadModes()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Modes.xml");
        XmlSerializer serializer = new XmlSerializer(typeof(Mode[]), SettingsOverrides());
        using (StreamReader reader = new StreamReader(path))
        {
            return (Mode[])serializer.Deserialize(reader);
        }
    }

    static XmlAttributeOverrides SettingsOverrides()
    {
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        List<Type> done = new List<Type>();
        AddOverrides(typeof(Mode), overrides, done);
        return overrides;
    }

    static void AddOverrides(Type type, XmlAttributeOverrides overrides, List<Type> done)
    {
        if (done.Contains(type) || type.Assembly != typeof(Mode).Assembly || type.Namespace == "UnityEngine" || type.IsEnum || type.IsPrimitive)
        {
            return;
        }
        done.Add(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type fieldType = field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0] : field.FieldType;
            if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType) || typeof(System.Collections.IDictionary).IsAssignableFrom(field.FieldType)
                || fieldType.Namespace == "SerializableDictionaries" || (fieldType.IsEnum && Enum.GetValues(fieldType).Length == 0))
            {
                overrides.Add(type, field.Name, new XmlAttributes { XmlIgnore = true });
                continue;
            }
            if (field.IsDefined(typeof(XmlIgnoreAttribute), false))
            {
                overrides.Add(type, field.Name, new XmlAttributes { XmlIgnore = false });
            }
            AddOverrides(fieldType, overrides, done);
        }
    }

    public bool LoadPProgres()
    {
        bool loaded = false;
        PProgress = null;
        try
        {
            string data = string.Empty;
            if (GameEngine.LoadPlayerData(ProgressKey, ref data) && !string.IsNullOrEmpty(data))
            {
                PProgress = (PlayerPrefrence)GameEngine.Deserialize(typeof(PlayerPrefrence), data, SerializationType.XML);
                loaded = PProgress != null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("GUtility::LoadPProgres => " + ex.Message);
        }
        if (PProgress == null)
        {
            PProgress = new PlayerPrefrence();
        }
        // Modes[0] is classic and Modes[1] extreme wherever progress is read.
        GetPMode(GameModes.Classic);
        GetPMode(GameModes.Challenge);
        if (!loaded)
        {
            SavePProgres(true);
        }
        return loaded;
    }

    /// <summary>
    /// Writes the progress, with the language in use, under its own file key.
    /// </summary>
    public bool SavePProgres(bool isFirst = false, bool updateAwardPanel = false)
    {
        PProgress.UserLang = Translator.usedLanguage;
        try
        {
            string data = GameEngine.Serialize(typeof(PlayerPrefrence), PProgress, SerializationType.XML);
            return GameEngine.SavePlayerData(ProgressKey, data);
        }
        catch (Exception ex)
        {
            Debug.LogError("GUtility::SavePProgres => " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Progress entry of a mode, added when the player has none yet.
    /// </summary>
    public Mode GetPMode(GameModes mode)
    {
        foreach (Mode m in PProgress.Modes)
        {
            if (m.ModeName == mode)
            {
                return m;
            }
        }
        Mode added = new Mode(mode);
        if (mode == GameModes.Classic)
        {
            PProgress.Modes.Insert(0, added);
        }
        else if (mode == GameModes.Challenge)
        {
            PProgress.Modes.Insert(Mathf.Min(1, PProgress.Modes.Count), added);
        }
        else
        {
            PProgress.Modes.Add(added);
        }
        return added;
    }

    public Mode GetEMode(GameModes mode)
    {
        foreach (Mode m in EMode)
        {
            if (m.ModeName == mode)
            {
                return m;
            }
        }
        return null;
    }

    public void AddInCoin(int coins)
    {
        PProgress.Coins += coins;
        SavePProgres(false, true);
    }

    /// <summary>
    /// Puts the CellConnect2 best score (as the carousel shows it) in the cloud store and pushes it.
    /// </summary>
    public void SetDataToiCould()
    {
        AppleTVPrefs.SetInt("BlockLockBestScore", CellConnect2.HighscoreHandler.GetClassicHighScore());
        AppleTVPrefs.Synchronize();
    }

    public bool IsTutorialCompleted()
    {
        return PlayerPrefs.GetInt("TutorialCompleted", 0) == 5;
    }
    #endregion

    #region Start modes
    public void StartClassicMode()
    {
        StartMode(GameModes.Classic, "GamePlay");
    }

    public void StartExtremeMode()
    {
        StartMode(GameModes.Challenge, "GamePlay");
    }

    /// <summary>
    /// brawlNumber is the GameModes value of the event mode (4..8).
    /// </summary>
    public void StartBrawlMode(int brawlNumber)
    {
        StartMode((GameModes)brawlNumber, "GamePlay");
    }

    public void StartCellConnect2()
    {
        curMode = GameModes.CellConnect2;
        SavePProgres();
        Application.LoadLevel("CellConnect2");
    }

    /// <summary>
    /// Data "1" starts extreme, anything else classic.
    /// </summary>
    public void StartGame(ButtonEventArgs args)
    {
        if (args != null && args.Data == "1")
        {
            StartExtremeMode();
        }
        else
        {
            StartClassicMode();
        }
    }

    void StartMode(GameModes mode, string scene)
    {
        curMode = mode;
        CurEMode = GetEMode(mode);
        CurPMode = GetPMode(mode);
        SavePProgres();
        Application.LoadLevel(scene);
    }

    public void OnStartGame(GameModes mode)
    {
        gameMode = mode;
    }
    #endregion

    #region Custom message
    public void ShowCustMessage(string titleKey, string msgKey, string extra, MessageButtonStyle style, string[] values = null, string[] keys = null)
    {
        if (!IsCustPopupOn)
        {
            ShowMsgLastLayer = GameEngine.CurrentLayer;
        }
        IsCustPopupOn = true;

        CustTitleTT.key = titleKey;
        CustTitleTT.Refresh();
        if (values != null && keys != null)
        {
            CustMessageTT.SetKey(msgKey, values, keys);
        }
        else
        {
            CustMessageTT.key = msgKey;
            if (string.IsNullOrEmpty(extra))
            {
                CustMessageTT.Refresh();
            }
            else
            {
                CustMessageTT.Refresh(extra);
            }
        }
        CustOKButton.SetActive(style == MessageButtonStyle.OK);
        CustYesButton.SetActive(style == MessageButtonStyle.YesNo);
        CustNoButton.SetActive(style == MessageButtonStyle.YesNo);
        CustPopup.SetActive(true);
        GameEngine.CurrentLayer = "Custom Popup";
    }

    /// <summary>
    /// "Not enough coins, get some?" with Yes/No; the answer is handled for Alert NotEnoughCoin.
    /// </summary>
    public void NotEnoughCoin(string msgKey)
    {
        Alert = AlertType.NotEnoughCoin;
        ShowCustMessage("oops", msgKey, string.Empty, MessageButtonStyle.YesNo);
    }

    void CustomPopupOK()
    {
        CustomPopupClosed("OK");
    }

    void CustomPopupYes()
    {
        CustomPopupClosed("Yes");
    }

    void CustomPopupNo()
    {
        CustomPopupClosed("No");
    }

    public void HideCustomPopupMessage(ButtonEventArgs args)
    {
        if (IsCustPopupOn)
        {
            HideCustPopup();
        }
    }

    void HideCustPopup()
    {
        CustPopup.SetActive(false);
        IsCustPopupOn = false;
        if (!string.IsNullOrEmpty(ShowMsgLastLayer))
        {
            GameEngine.CurrentLayer = ShowMsgLastLayer;
        }
    }

    void CustomPopupClosed(string button)
    {
        HideCustPopup();
        AlertType alert = Alert;
        if (CustomPoupupClickedEvent != null)
        {
            CustomPoupupClickedEvent(button);
        }
        // The in-app window alert opens the store on Yes.
        if (alert == AlertType.InAppWindow)
        {
            Alert = AlertType.None;
            if (button.Equals("Yes"))
            {
                NotificationCentre.Me.PostNotification(new Notification(this, "OpenStore", new ButtonEventArgs()));
            }
        }
    }
    #endregion

    #region Remote parameters and services
    public string GetValvitixRemoteParameter(string key)
    {
        return SettingsFile.Get("remote", key);
    }

    public string GetAidemRemoteParameter(string key)
    {
        return SettingsFile.Get("remote", key);
    }

    bool RemoteFlag(string key, bool missing)
    {
        bool b;
        return bool.TryParse(GetValvitixRemoteParameter(key), out b) ? b : missing;
    }

    public bool IsValvitixBannerGamePlayOn()
    {
        return RemoteFlag("GAME_BANNER_GAMEPLAY_ENABLE", false);
    }

    public bool IsValvitixMoreGameAvail()
    {
        return RemoteFlag("GAME_MORE_GAMES_ENABLE", false);
    }

    public bool IsEndScreenPowerUpPopupAllow()
    {
        return RemoteFlag("GAME_END_SCREEN_POWERUP_ENABLE", true);
    }

    public void OnScreenChange(string screen, string status)
    {
        if (ScreenChangeEvent != null)
        {
            ScreenChangeEvent(screen, status);
        }
    }

    public void HideBanner()
    {
        PluginManager.HideBanner();
    }

    public void ShowBannerMenu()
    {
        PluginManager.ShowBannerWithVariant("MENU", BannerPosition.bottom_center);
    }

    public void ShowBannerGame()
    {
        PluginManager.ShowBannerWithVariant("GAME", BannerPosition.bottom_center);
    }

    public void ShowInterstitial()
    {
        PluginManager.ShowInterstitial("MENU");
    }

    public void ShowInterstitialOnStartGamePlay()
    {
        PluginManager.ShowInterstitial("GAME");
    }

    public void CacheAdVariants()
    {
    }

    public bool IsVideoCoinsAvail()
    {
        return PluginManager.IsRewardedVideoAvailable();
    }

    /// <summary>
    /// Rewarded video that unlocks extreme; without a video the player is told so.
    /// </summary>
    public void ShowUnlockExtremeAd()
    {
        if (!IsVideoCoinsAvail())
        {
            ShowCustMessage("oops", "videoNotAvailable", string.Empty, MessageButtonStyle.OK);
        }
    }

    public bool ShowInternetConnection()
    {
        if (GameEngine.IsInternetConnection())
        {
            return true;
        }
        ShowCustMessage("oops", "noInternet", string.Empty, MessageButtonStyle.OK);
        return false;
    }

    public void AskForReview(ButtonEventArgs args)
    {
    }

    public void ReportHighScore(int score, int modeKID)
    {
        Debug.Log("GUtility::ReportHighScore " + score + " board " + modeKID);
    }

    /// <summary>
    /// The best score of a category (null classic, "extreme", an event name) to the challenge kit's server.
    /// </summary>
    public void ReportZENVINIAHighScore(int best, string tag)
    {
        ZENVINIAHandler.ReportHighscore(best, tag);
    }

    public void ReportMPAMPWFHighScore(int score)
    {
        Debug.Log("GUtility::ReportMPAMPWFHighScore " + score);
    }

    /// <summary>
    /// Opens a leaderboard behind the blocking tint, then clears the tint: "brawl" is the running event's
    /// ranking in the challenge kit.
    /// </summary>
    public IEnumerator HighScore(ButtonEventArgs args)
    {
        yield return StartCoroutine(GameEngine.Wait(0.2f));
        string category = ZENVINIA.ZENVINIAManager.Instance.checkedCategory;
        if (args.Data == "brawl")
        {
            ZENVINIA.ZENVINIAManager.Instance.checkedCategory = GameModesHandler.GetBrawlName((GameModes)BrawlsDataHandler.mode);
            ZENVINIA.ZENVINIASingleton<ZENVINIA.ScreenControl>.Instance.rankingWindowControl.Show();
        }
        BlockingTint.AlphaTo(0f, 0.2f);
        // Once the event ranking is closed, the kit's own windows rank their category again.
        while (ZENVINIA.ZENVINIASingleton<ZENVINIA.ScreenControl>.Instance.rankingWindowControl.gameObject.activeSelf)
            yield return null;
        ZENVINIA.ZENVINIAManager.Instance.checkedCategory = category;
    }

    public void HideProgessDialog()
    {
    }

    public void UpdateReplyKitTick()
    {
    }

    public void UpdateReplyKitIndicator()
    {
    }

    public void CheckFBIDnName()
    {
    }
    #endregion

    #region Language
    /// <summary>
    /// Number format of the language in use.
    /// </summary>
    public void GetCurrentLocale()
    {
        CurrentLocale = CultureInfo.InvariantCulture;
        foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
        {
            if (c.EnglishName.Equals(Translator.usedLanguage))
            {
                CurrentLocale = c;
            }
        }
    }

    public void UpdateButtonStrings()
    {
        foreach (TextTranslator tt in FindObjectsOfType<TextTranslator>())
        {
            tt.Refresh();
        }
    }
    #endregion

    #region Tints and tweens
    public void FadeInFakeTint(float time)
    {
        FakeTint.AlphaTo(1f, time);
    }

    public void FadeOutFakeTint(float time)
    {
        FakeTint.AlphaTo(0f, time);
    }

    public void SetFakeTintColor(Color c)
    {
        FakeTint.SetColor(c);
    }

    /// <summary>
    /// Full size for laying out texts before the punch-in.
    /// </summary>
    public void ScaleObjTo_1_1_1_forLang(List<GameObject> objs)
    {
        foreach (GameObject go in objs)
        {
            go.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void ScaleObjTo_0_0_1_forLang(List<GameObject> objs)
    {
        foreach (GameObject go in objs)
        {
            go.transform.localScale = new Vector3(0f, 0f, 1f);
        }
    }

    public IEnumerator PunchInObjects(List<GameObject> objs, bool isBounce)
    {
        return PunchInObjects(objs, 1f, 0.2f, 0f, isBounce, 0f, 0.05f);
    }

    /// <summary>
    /// Scales each object from fromScale to scale over time, one after another every interval.
    /// </summary>
    public IEnumerator PunchInObjects(List<GameObject> objs, float scale, float time, float delay, bool isBounce, float fromScale, float interval)
    {
        foreach (GameObject go in objs)
        {
            go.transform.localScale = new Vector3(fromScale, fromScale, 1f);
        }
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        foreach (GameObject go in objs)
        {
            bTween.instance.ScaleTo(go.transform, new Vector3(scale, scale, 1f), time, bTween.eLoopType.None, isBounce ? Ease.EaseOutBack : Ease.Linear, true);
            if (interval > 0f)
            {
                yield return new WaitForSecondsRealtime(interval);
            }
        }
        yield return new WaitForSecondsRealtime(time);
    }

    public IEnumerator PunchOutObjects(List<GameObject> objs, float scale, float time, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        foreach (GameObject go in objs)
        {
            bTween.instance.ScaleTo(go.transform, new Vector3(scale, scale, 1f), time, bTween.eLoopType.None, Ease.Linear, true);
        }
        yield return new WaitForSecondsRealtime(time);
    }

    public void MoveY(GameObject obj, float yPos, float moveTime)
    {
        iTween.MoveTo(obj, iTween.Hash("y", yPos, "time", moveTime, "ignoretimescale", true, "easeType", iTween.EaseType.linear, "islocal", true));
    }

    public void MoveX(GameObject obj, float xPos, float moveTime)
    {
        iTween.MoveTo(obj, iTween.Hash("x", xPos, "time", moveTime, "ignoretimescale", true, "easeType", iTween.EaseType.linear, "islocal", true));
    }

    public void Fade(GameObject go, float alpha, float time)
    {
        iTween.ColorTo(go, iTween.Hash("a", alpha, "includechildren", true, "time", time));
    }

    /// <summary>
    /// Pulses the object until StopPumpObject.
    /// </summary>
    public void StartPumpObject(GameObject go)
    {
        iTween.ScaleTo(go, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.5f, "isLocal", true, "looptype", "pingpong", "easeType", iTween.EaseType.linear));
    }

    public void StopPumpObject(GameObject go)
    {
        iTween.Stop(go);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    #endregion

    #region Board effects
    public Vector3 ConvertVector3BetweenCameras(Vector3 p, Camera from, Camera to)
    {
        return to.ScreenToWorldPoint(from.WorldToScreenPoint(p));
    }

    /// <summary>
    /// Moves an object to the other camera's space at the same spot on screen.
    /// </summary>
    public void ChangeCam(GameObject go, Camera from, Camera to)
    {
        go.transform.position = ConvertVector3BetweenCameras(go.transform.position, from, to);
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = to.gameObject.layer;
        }
    }

    /// <summary>
    /// A pooled number that flies along a path; the caller releases it with PrefabsFactory.Destroy.
    /// </summary>
    public GameObject GetMoveObj(Vector3 position)
    {
        return PrefabsFactory.Instantiate(MoveObj, position);
    }

    /// <summary>
    /// Flies a pooled object to dest and releases it there.
    /// </summary>
    public void FlyObjectEffect(GameObject go, Vector3 dest)
    {
        bTween.instance.MoveTo(go.transform, dest, 0.5f, false, bTween.eLoopType.None, Ease.Linear, true);
        PrefabsFactory.Destroy(go, 0.5f);
    }

    void PlayEffect(GameObject prefab, Vector3 position)
    {
        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        go.SetActive(true);
        Destroy(go, 1f);
    }

    public void CreateScoreParticle(Vector3 position)
    {
        PlayEffect(ScoreParticle, position);
    }

    public void CreateSmokeParticle(Transform at)
    {
        PlayEffect(SmokeParticle, at.position);
    }

    public void CreateStartBurst(Vector3 position)
    {
        PlayEffect(StartBurstParticle, position);
    }

    public void CreateBestScoreParticle()
    {
        PlayEffect(BestScoreParticle, BestScoreParticle.transform.position);
    }
    #endregion
}
