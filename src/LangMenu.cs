/*
 * Runs the language picker. Showing it hides the settings screen, fades a tint in, and enlarges
 * the animated objects so their text translators can refresh. It then shrinks them and punches
 * them in under the "Localization" layer. Choosing a language applies the clicked container's name
 * to both translators, saves progress, updates the flag sprite and closes the picker. Closing
 * always ends by posting "ShowSettingMenu", so the picker returns to the settings screen. All
 * shared state lives on GUtility.Me and GameEngine.CurrentLayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LangMenu : MonoBehaviour
{
    GarviZoTranslator.TextTranslator[] LangMenuTTrans;
    public SpriteRenderer LangFlag;
    public GameObject LangMenuParentObj;
    public List<GameObject> PumpObjects;

    /// <summary>
    /// Each registered notification name matches a method of this class with the same name.
    /// </summary>
    void Awake()
    {
        NotificationCentre.Me.AddObserver(this, "ShowLangMenu");
        NotificationCentre.Me.AddObserver(this, "CloseLangMenu");
        NotificationCentre.Me.AddObserver(this, "HideLangMenu");
        NotificationCentre.Me.AddObserver(this, "ChangeLang");
    }

    public void ChangeLang(ButtonEventArgs args)
    {
        // The clicked container's GameObject name is the language identifier, so container names
        // must be names the translators accept.
        string strLang = args.Container.name;
        GarviZoTranslator.Translator.UseLanguage(strLang);
        Translator.UseLanguage(strLang);
        GUtility.Me.SavePProgres(false, true);
        ChangeFlag();
        // CloseLangMenu is an iterator, so it must go through StartCoroutine; calling it directly
        // would run none of its body.
        StartCoroutine(CloseLangMenu(new ButtonEventArgs()));
    }

    public void ChangeFlag()
    {
        // The flag path comes from the translator's current language, and Resources.Load gives
        // null when no sprite exists at that path.
        LangFlag.sprite = Resources.Load<Sprite>("LangFlag/" + GarviZoTranslator.Translator.usedLanguage);
    }

    public IEnumerator ShowLangMenu(ButtonEventArgs args)
    {
        NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "HideSettingMenu", new ButtonEventArgs()));
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.09f));

        GUtility.Me.FadeInFakeTint(0.05f);
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.09f));

        // The objects are enlarged and the parent activated before the lookup, because
        // GetComponentsInChildren skips inactive children by default.
        GUtility.Me.ScaleObjTo_1_1_1_forLang(PumpObjects);
        LangMenuParentObj.SetActive(true);
     
        LangMenuTTrans = LangMenuParentObj.transform.GetComponentsInChildren<GarviZoTranslator.TextTranslator>();
        foreach (GarviZoTranslator.TextTranslator tt in LangMenuTTrans)
        {
            tt.Refresh();
        }
       
        // One frame plus 0.1 s passes with the refreshed text before the objects shrink to 0,0,1,
        // the starting scale for the punch-in.
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.1f));

        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpObjects);
        GUtility.Me.FadeOutFakeTint(0.05f);
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.09f));

        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Localization";
        GUtility.Me.CurMenu = Menus.Localizations;
        yield return StartCoroutine(GUtility.Me.PunchInObjects(PumpObjects, 1f, 0.25f, 0f, false, 0f, 0.05f));

        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Localization";
        GUtility.Me.OnScreenChange("Localization", "Open");
        GUtility.Me.ShowBannerMenu();
    }

    public IEnumerator HideLangMenu(ButtonEventArgs args)
    {
        // The layer that was active is kept as both LastMenu and LastLayer, and "Wait" is set
        // while the punch-out runs.
        GUtility.Me.LastMenu = global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer;
        GUtility.Me.LastLayer = global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer;
        global::IxlaVel.Gaming.Engine.GameEngine.CurrentLayer = "Wait";

        yield return StartCoroutine(GUtility.Me.PunchOutObjects(PumpObjects, 0f, 0.1f, 0f));
        yield return StartCoroutine(global::IxlaVel.Gaming.Engine.GameEngine.Wait(0.2f));

        LangMenuParentObj.SetActive(false);
        GUtility.Me.ScaleObjTo_0_0_1_forLang(PumpObjects);
    }

    public IEnumerator CloseLangMenu(ButtonEventArgs args)
    {
        yield return StartCoroutine(HideLangMenu(args));
        // This overwrites the value HideLangMenu stored. ShowSettingMenu checks for "Localization"
        // to skip hiding the main menu and then clears it.
        GUtility.Me.LastLayer = "Localization";
        NotificationCentre.Me.PostNotification(new global::IxlaVel.Gaming.Engine.Notifications.Notification(this, "ShowSettingMenu", new ButtonEventArgs()));
        GUtility.Me.OnScreenChange("Localization", "Closed");
    }

}
