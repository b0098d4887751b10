/*
 * Runs the settings screen. "ShowSettingMenu" applies the saved sound and music state, the reward
 * badges and the remote redeem switch. It then hides the main menu only when it was not opened
 * from the language picker, and animates in under the "Settings" layer. Sound and music toggles
 * flip saved progress, swap the on/off icons and translator key, and save each time. Closing hides
 * the screen, and in a scene whose name contains "MainMenu" posts "ShowMainMenu". isShowed is true
 * only between the end of the show animation and the end of hiding; RateNow uses it to ignore taps
 * during animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SettingMenu : MonoBehaviour
{

    GarviZoTranslator.TextTranslator[] SettingMenuTTrans;
    public TextMesh SettingCoins;
    public GameObject RemoveAdsButton;
    public GameObject FBIcon;
    public GarviZoTranslator.TextTranslator FBLogoutTex;
    public GameObject SettingMenuParentObj;
    public List<GameObject> PumpObjects;
    public LangMenu LangMenuIntance;
    public GameObject reedemButton;
    public GameObject facebookLoginButton;

    public GameObject soundOn;
    public GameObject soundOff;
    public GarviZoTranslator.TextTranslator soundTT;
    public GameObject musicOn;
    public GameObject musicOff;
    public GarviZoTranslator.TextTranslator musicTT;

    public TextMesh twitterRewardTM;
    public GameObject twitterReward;
    public TextMesh twitterText;

    public TextMesh facebookRewardTM;
    public GameObject facebookReward;
    public TextMesh facebookText;

    public TextMesh facebook;
    public TextMesh twitter;

    public TextMesh gameCenterTM;

    private bool isShowed = false;


    void Awake()
    {
        // ins is the static below and holds the most recently awakened instance.
        ins = this;

        NotificationCentre.Me.AddObserver(this, "ShowSettingMenu");
        NotificationCentre.Me.AddObserver(this, "CloseSettingMenu");
        NotificationCentre.Me.AddObserver(this, "HideSettingMenu");
        NotificationCentre.Me.AddObserver(this, "AdsChange");
        NotificationCentre.Me.AddObserver(this, "FBChange");
        NotificationCentre.Me.AddObserver(this, "Reedem");
        NotificationCentre.Me.AddObserver(this, "Sound");
        NotificationCentre.Me.AddObserver(this, "Music");
        
        NotificationCentre.Me.AddObserver(this, "SetFBBribe");
        NotificationCentre.Me.AddObserver(this, "SetTwitterBribe");
        NotificationCentre.Me.AddObserver(this, "RateNow");
        NotificationCentre.Me.AddObserver(this, "ReplayTutorial");
    }
    
    public static SettingMenu ins = null;

    void Start()
    {
        InvokeRepeating("UpdateCoins", 0f, 0.25f);
    }

    public void RateNow(ButtonEventArgs args)
    {
        // Rating needs both the connection check to pass and the screen to be fully shown;
        // otherwise the tap does nothing.
        if (!GUtility.Me.ShowInternetConnection())
        {
            return;
        }
        if (!isShowed)
        {
            return;
        }
        PluginManager.DisplayAppReviewPage(PluginManager.GetLocalParameter("appId"));
        PluginManager.LogEvent("click_GP_rate_button");
    }

    /// <summary>
    /// Plays the tutorial again; when it ends, the main menu opens this screen again.
    /// </summary>
    public void ReplayTutorial(ButtonEventArgs args)
    {
        GUtility.Me.IsTutorailFromOption = true;
        GUtility.Me.StartClassicMode();
    }

    public void Sound(ButtonEventArgs args)
    {
        // The new muted state is the opposite of the saved one, so each tap toggles it.
        bool isMuted = !GUtility.Me.PProgress.IsMute;
        SetSound(isMuted);
    }

    public void Music(ButtonEventArgs args)
    {
        bool isMuted = !GUtility.Me.PProgress.IsMuteBackgroundMusic;
        SetMusic(isMuted);
        GUtility.Me.PProgress.IsMuteBackgroundMusic = isMuted;
    }

    /// <summary>
    /// Both icons are turned off first so exactly one ends up active. Changing the translator key
    /// and refreshing relabels the button. Progress is saved on every call, including the calls
    /// ShowSettingMenu makes when opening.
    /// </summary>
    void SetSound(bool isMuted)
    {
        GUtility.Me.PProgress.IsMute = isMuted;
        soundOn.SetActive(false);
        soundOff.SetActive(false);
        if (isMuted)
        {
            soundTT.key = "SoundOff";
            soundOff.SetActive(true);
        }
        else
        {
            soundTT.key = "SoundOn";
            soundOn.SetActive(true);
        }
        soundTT.Refresh();
        GUtility.Me.SavePProgres(false, true);
    }

    void SetMusic(bool isMuted)
    {
        GUtility.Me.PProgress.IsMuteBackgroundMusic = isMuted;
        musicOn.SetActive(false);
        musicOff.SetActive(false);
        if (isMuted)
        {
            musicTT.key = "MusicOff";
            musicOff.SetActive(true);
        }
        else
        {
            musicTT.key = "MusicOn";
            musicOn.SetActive(true);
        }
        musicTT.Refresh();
        GUtility.Me.SavePProgres(false, true);
    }

    void FacebookLoginEListner()
    {
        FBChange();
    }

    void FacebookLogoutEListner(string message)
    {
        FBChange();
    }

    void UpdateCoins()
    {
        SettingCoins.text = GUtility.Me.PProgress.Coins + "";
    }

    public void AdsChange()
    {
        // The Remove Ads button is visible only while ads have not been removed.
        if (GUtility.Me.PProgress.IsRemoveAds)
        {
            RemoveAdsButton.gameObject.SetActive(false);
        }
        else
        {
            RemoveAdsButton.gameObject.SetActive(true);
        }
    }

    void FBChange()
    {
    }

    public IEnumerator Reedem(ButtonEventArgs args)
    {
        // The coroutine does its single call and ends without waiting.
        PluginManager.GetRewardForCode();
        yield break;
    }

    public IEnumerator ShowSettingMenu(ButtonEventArgs args)
    {
        if (ScreenExtremeMode.Me != null && ScreenExtremeMode.Me.isShowed)
        {
            // while the extreme mode screen is shown the settings stay closed
            yield break;
        }
        PluginManager.HideBanner();
        SetFBBribe();
        SetTwitterBribe();
        SetSound(GUtility.Me.PProgress.IsMute);
        SetMusic(GUtility.Me.PProgress.IsMuteBackgroundMusic);
        facebookLoginButton.SetActive(false);
        reedemButton.SetActive(false);
        // The redeem button appears only when this remote parameter reads "true" in any letter
        // case; null, empty or any other value leaves it hidden.
        string redeem = GUtility.Me.GetValvitixRemoteParameter("GAME_REDEEM_ENABLE");
        if (!string.IsNullOrEmpty(redeem))
        {
            string enable = redeem.ToUpper();
            if (enable == "TRUE")
            {
                reedemButton.SetActive(true);
            }
        }

        GUtility.Me.LastMenu = "SettingMenu";
        // Coming back from the language picker (LastLayer "Localization"), the wait is 0 s and the
        // marker is cleared. In a main-menu scene, the main menu is told to hide and 0.15 s is
        // allowed for it. Otherwise the wait is 0 s.
        float time = 0f;
        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";
        if (GUtility.Me.LastLayer.Equals("Localization"))
        {
            GUtility.Me.LastLayer = "";
        }
        else if (Application.loadedLevelName.Contains("MainMenu"))
        {
            GUtility.Me.LastMenu = "MainMenu";
            NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "HideMainMenu"));
            time = 0.15f;
        }
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(time));

        GUtility.Me.FadeInFakeTint(0.05f);
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.08f));

        // Objects are enlarged and the parent activated before the translators are collected,
        // since GetComponentsInChildren skips inactive children by default.
        GUtility.Me.ScaleObjTo_1_1_1_forLang(PumpObjects);
        LangMenuIntance.ChangeFlag();

        SettingMenuParentObj.SetActive(true);
        FBLogoutTex.gameObject.SetActive(true);
        FBIcon.SetActive(true);

        SettingMenuTTrans = SettingMenuParentObj.transform.GetComponentsInChildren<GarviZoTranslator.TextTranslator>();
        foreach (GarviZoTranslator.TextTranslator tt in SettingMenuTTrans)
        {
            tt.Refresh();
        }
        GarviZoTranslator.Translator.ValidateText(facebook);
        GarviZoTranslator.Translator.ValidateText(twitter);
        // gameCenterTM may be unassigned, so it is the only one of the three labels that is
        // null-checked.
        if (gameCenterTM != null)
        {
            GarviZoTranslator.Translator.ValidateText(gameCenterTM);
        }

        FBChange();

        AdsChange();

        yield return new WaitForEndOfFrame();

        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpObjects);
        GUtility.Me.FadeOutFakeTint(0.05f);
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.08f));

        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Settings";
        GUtility.Me.CurMenu = Menus.Settings;
        yield return StartCoroutine(GUtility.Me.PunchInObjects(PumpObjects, false));

        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Settings";
        GUtility.Me.OnScreenChange("Settings", "Open");
        PluginManager.HideBanner();
        PluginManager.LogEvent("click_settings_button");

        // Set last, so RateNow stays disabled until the punch-in has finished.
        isShowed = true;
    }

    public IEnumerator HideSettingMenu(ButtonEventArgs args)
    {
        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";

        yield return StartCoroutine(GUtility.Me.PunchOutObjects(PumpObjects, 0f, 0.1f, 0f));
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.2f));

        SettingMenuParentObj.SetActive(false);
        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpObjects);


        isShowed = false;
    }

    public IEnumerator CloseSettingMenu(ButtonEventArgs args)
    {
        yield return StartCoroutine(HideSettingMenu(args));
        // The main menu is reopened only in a scene whose name contains "MainMenu"; elsewhere
        // closing just hides this screen.
        if (Application.loadedLevelName.Contains("MainMenu"))
        {
            NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "ShowMainMenu"));
        }
        GUtility.Me.LastLayer = "";
        GUtility.Me.OnScreenChange("Settings", "Closed");
        // This runs last and also ends any other coroutine still running on this component, such
        // as a ShowSettingMenu in progress.
        StopAllCoroutines();
    }

    public void SetFBBribe()
    {
        int amount = 0;
        string FBAmount = GUtility.Me.GetValvitixRemoteParameter("GAME_REWARD_FACEBOOK");
        // TryParse leaves amount at 0 for null or non-numeric text, which hides the badge. For
        // example, "50" shows "+50" unless the app is in review or already liked, while "-5" or
        // "abc" hides it.
        int.TryParse(FBAmount, out amount);
        if (PluginManager.IsInReview() || amount <= 0 || GUtility.Me.PProgress.IsAppLikedOnFacebook)
        {
            facebookReward.SetActive(false);
        }
        else
        {
            facebookReward.SetActive(true);
            facebookRewardTM.text = "+" + amount;
        }
    }

    public void SetTwitterBribe()
    {
        int amount = 0;
        string twitterAmount = GUtility.Me.GetValvitixRemoteParameter("GAME_REWARD_TWITTER");
        // Same rule as SetFBBribe. For example, "20" shows "+20" unless the app is in review or
        // already followed on Twitter, and "0" hides the badge.
        int.TryParse(twitterAmount, out amount);
        if (PluginManager.IsInReview() || amount <= 0 || GUtility.Me.PProgress.IsAppFollowedOnTwitter)
        {
            twitterReward.SetActive(false);
        }
        else
        {
            twitterReward.SetActive(true);
            twitterRewardTM.text = "+" + amount;
        }
    }
}//class
