/*
 * Shows a three-step tutorial popup. ShowScreen resets the step counter and runs the show
 * coroutine, which refreshes texts, reveals the first step and scales the content in, then
 * switches the menu and input layer to the tutorial. Each Next notification shows the step stored
 * in currentStep and then advances it, and a step past the third closes the tutorial. Closing
 * scales the content to zero and returns menu and layer to gameplay.
 */
using System.Collections;
using System.Collections.Generic;
using GarviZoTranslator;
using UnityEngine;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;

public class DecoratingSpreeTutorial : MonoBehaviour {
	public static DecoratingSpreeTutorial Me;

	public List<TextTranslator> listTexts;

    public GameObject step1, step2, step3;
    public GameObject content, popup;

    [HideInInspector]
	public bool isShowed = false;

    private int currentStep = 0;

    private void Awake()
    {
        Me = this;
        listTexts = new List<TextTranslator>();
        // Collected once at Awake. The default overload skips children that are inactive at that
        // moment.
        listTexts.AddRange(gameObject.GetComponentsInChildren<TextTranslator>());
    }

    void Start () {
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "DecoratingSpreeNext");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "DecoratingSpreeClose");
    }

    void OnDestroy()
    {
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "DecoratingSpreeNext");
        SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "DecoratingSpreeClose");
    }

    public bool ShouldShowPopup()
    {
        return true;
    }

    void RefreshTexts()
    {

        foreach (var item in listTexts)
        {
            item.Refresh();
        }

    }
	public void ShowScreen(){
	    currentStep = 0;
		// Cancels any hide or step animation still running, so a new show cannot be undone by an
		// older coroutine.
		StopAllCoroutines ();
        StartCoroutine("ShowScreenCoro");
	}

    private IEnumerator ShowScreenCoro()
    {
        isShowed = true;
        // While the content is activated and its texts refreshed, it sits on the NoRender layer at
        // full scale, and it moves to UI only after two frames and a scale-down.
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("NoRender"));

        GUtility.Me.ScaleObjTo_1_1_1_forLang(new List<GameObject>() { content });
        content.SetActive(true);
        popup.transform.localScale = Vector3.one;
        currentStep = 0;

        ShowStep(currentStep);
        // After the first step is shown, currentStep is 1, the index of the next step to show.
        currentStep++;

        RefreshTexts();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GUtility.Me.ScaleObjTo_0_0_1_forLang(new List<GameObject>() { content });
        BoardBehaviour.SetLayerOnAll(content, LayerMask.NameToLayer("UI"));

        bTween.instance.ScaleTo(content.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return StartCoroutine(GameEngine.Wait(0.2f));
        // The previous layer is saved before it is replaced.
        GUtility.Me.LastLayer = GameEngine.CurrentLayer;
        GUtility.Me.CurMenu = Menus.DecoratingSpreeTutorial;
        GameEngine.CurrentLayer = "DecoratingSpree";
    }

    void ShowStep(int step)
    {
        step1.SetActive(false);
        step2.SetActive(false);
        step3.SetActive(false);

        if (step == 0)
            step1.SetActive(true);
        else if (step == 1)
            step2.SetActive(true);
        else if (step == 2)
            step3.SetActive(true);
        else
             HideDecoratingSpreeTutorial();
    }

    IEnumerator NextStepAnimCoro()
    {
        bTween.instance.ScaleTo(popup.transform, new Vector3(0.2f, 0.2f, 0.2f), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return new WaitForSeconds(0.2f);
        bTween.instance.ScaleTo(popup.transform, new Vector3(1, 1, 1), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Traced from ShowScreen: the first Next shows step 1 and sets currentStep to 2; the second
    /// shows step 2 and sets it to 3; the third calls ShowStep(3), which hides the tutorial, and
    /// sets it to 4, so no step animation runs.
    /// </summary>
    public void DecoratingSpreeNext(ButtonEventArgs args)
    {
        ShowStep(currentStep);
        currentStep++;
        if(currentStep <= 3)
            StartCoroutine("NextStepAnimCoro");
    }

    public void DecoratingSpreeClose (ButtonEventArgs args) {
        HideDecoratingSpreeTutorial ();
	}

	public void HideDecoratingSpreeTutorial(){
        StartCoroutine ("HideDecoratingSpreeTutorialCoro");
    }

    public IEnumerator HideDecoratingSpreeTutorialCoro()
    {
        // The content stays active and is only scaled to zero.
        bTween.instance.ScaleTo(content.transform, new Vector3(0, 0, 0), 0.2f, bTween.eLoopType.None, Ease.EaseOutBack, true);

        isShowed = false;

        GUtility.Me.CurMenu = Menus.GamePlay;
        GameEngine.CurrentLayer = "Game Play";
        	
		// Stops this coroutine and any step animation started through StartCoroutine on this
		// component.
		StopAllCoroutines();
        yield break;
    }
}
