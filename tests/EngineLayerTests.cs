/*
 * Tests how NotificationCentre delivers posted names to observer methods, how buttons post their
 * event data, how translated labels follow a language switch, and how a tween stops through its
 * registered owner. The constructor runs before every test and restores the shared static state: a
 * reset runtime, the "Base" layer, enabled input and English. Runtime.Run advances the scene by
 * seconds and Runtime.Frame by one frame. Each test then reads the scene or the calls its Observer
 * recorded.
 */
using System.Collections.Generic;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Notifications;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

/// <summary>
/// xUnit runs tests in one collection one at a time, so the static engine state is never driven by
/// two tests at once.
/// </summary>
[Collection("Engine")]
public class EngineLayerTests
{
    public EngineLayerTests()
    {
        Runtime.Reset();
        GameEngine.CurrentLayer = "Base";
        InputHandler.inputsEnabled = true;
        GarviZoTranslator.Translator.UseLanguage("English");
    }

    [Fact]
    public void PostedNameRunsTheGameObserverOfThatName()
    {
        Runtime.LoadScene("MainMenu");
        // Three seconds let the menu finish starting, so the coins object exists before the post.
        Runtime.Run(3f);
        Assert.NotNull(GameObject.Find("MainMenu/MainMenuParent/TopBar/Coins"));

        // As the store posts it: with button data, to MainMenu's coroutine HideMainMenu(), which takes none.
        NotificationCentre.Me.PostNotification(new Notification(this, "HideMainMenu", new ButtonEventArgs()));
        Runtime.Run(0.5f);

        // GameObject.Find only returns active objects, so this passes whether the coins were
        // hidden or destroyed.
        Assert.Null(GameObject.Find("MainMenu/MainMenuParent/TopBar/Coins"));
    }

    /// <summary>Records which handler ran with what, as the game's observers are written.</summary>
    public class Observer : MonoBehaviour
    {
        /// <summary>
        /// Each entry holds the handler name and what it received, so one sequence check covers
        /// both order and overload choice.
        /// </summary>
        public List<string> Calls = new List<string>();

        /// <summary>
        /// Private handlers show that posting reaches non-public methods.
        /// </summary>
        private void Plain() { Calls.Add("Plain"); }
        private void WithArgs(ButtonEventArgs args) { Calls.Add("WithArgs:" + (args == null ? "null" : args.Data)); }
        public void Overloaded(ButtonEventArgs args) { Calls.Add("Overloaded:args"); }
        /// <summary>
        /// A post whose data fits no parameter type lands here with the default, and is recorded as
        /// "Overloaded:0".
        /// </summary>
        public void Overloaded(float delay = 0f) { Calls.Add("Overloaded:" + delay); }
    }

    /// <summary>
    /// Every call builds its own GameObject, so each returned observer is separate and registered
    /// under every given name.
    /// </summary>
    private static Observer Watch(params string[] names)
    {
        Observer o = new GameObject("observer").AddComponent<Observer>();
        foreach (string name in names)
        {
            NotificationCentre.Me.AddObserver(o, name);
        }
        return o;
    }

    [Fact]
    public void PostCallsTheMethodThatFitsTheData()
    {
        Observer o = Watch("Plain", "WithArgs", "Overloaded");
        ButtonEventArgs args = new ButtonEventArgs(null, "yes", null);

        // Plain takes no parameter, so the args are dropped and only "Plain" is recorded.
        NotificationCentre.Me.PostNotification(new Notification(this, "Plain", args));
        NotificationCentre.Me.PostNotification(new Notification(this, "WithArgs", args));
        // This post carries no data, so WithArgs receives null and records "WithArgs:null".
        NotificationCentre.Me.PostNotification(this, "WithArgs");
        NotificationCentre.Me.PostNotification(new Notification(this, "Overloaded", args));
        // A bool fits neither Overloaded signature, so the float overload runs with its default 0.
        NotificationCentre.Me.PostNotification(new Notification(this, "Overloaded", true));

        Assert.Equal(new[] { "Plain", "WithArgs:yes", "WithArgs:null", "Overloaded:args", "Overloaded:0" }, o.Calls);
    }

    [Fact]
    public void RemovedAndDestroyedObserversAreNotCalled()
    {
        Observer removed = Watch("Plain");
        Observer destroyed = Watch("Plain");
        Observer kept = Watch("Plain");
        NotificationCentre.Me.RemoveObserver(removed, "Plain");
        // Unity destroys objects at the end of the frame, so the Frame call is needed before the
        // post finds the observer gone.
        Object.Destroy(destroyed.gameObject);
        Runtime.Frame();

        NotificationCentre.Me.PostNotification(this, "Plain");

        Assert.Empty(removed.Calls);
        Assert.Equal(new[] { "Plain" }, kept.Calls);
        // An empty error list shows that posting past a destroyed observer raises nothing.
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void ClickedButtonPostsItsEventData()
    {
        Observer o = Watch("WithArgs");
        Button button = Scenes.Btn("YesButton", null, "WithArgs", "yes");
        Runtime.Frame();

        Runtime.Click(button.gameObject);

        Assert.Equal(new[] { "WithArgs:yes" }, o.Calls);
        // The posted data names the clicked button's own GameObject as its Container.
        Assert.Same(button.gameObject, button.ClickEvent[0].EventData.Container);
    }

    [Fact]
    public void ButtonActsOnlyOnItsLayerWhileEnabled()
    {
        Observer o = Watch("Plain");
        // The last argument is the layer the button answers on.
        Button button = Scenes.Btn("UndoButton", null, "Plain", "", "Game Play");
        Runtime.Frame();

        GameEngine.CurrentLayer = "Wait";
        // The click on the "Wait" layer and the click while disabled must both be ignored.
        Runtime.Click(button.gameObject);
        GameEngine.CurrentLayer = "Game Play";
        button.SetDisable(true);
        Runtime.Click(button.gameObject);
        Assert.Empty(o.Calls);

        button.SetDisable(false);
        Runtime.Click(button.gameObject);
        Assert.Equal(new[] { "Plain" }, o.Calls);
    }

    [Fact]
    public void LanguageChangeRewritesShownTextsWithTheirInserts()
    {
        TextMesh label = Scenes.Label("Message", null);
        GarviZoTranslator.TextTranslator tt = label.gameObject.AddComponent<GarviZoTranslator.TextTranslator>();
        tt.key = "needAtleast7Tiles";
        // Refresh stores "9" as the insert for the key's text.
        tt.Refresh("9");
        Assert.Equal("At least 9 numbered tiles are needed for this power.", label.text);

        // Switching language rewrites the label without another Refresh call and keeps the stored
        // "9".
        GarviZoTranslator.Translator.UseLanguage("French");

        Assert.Equal("Il faut au moins 9 cases numérotées pour ce pouvoir.", label.text);
    }

    [Fact]
    public void PingPongTweenRunsUntilItsRegisteredOwnerIsStopped()
    {
        GameObject tile = new GameObject("Hexagon");
        Transform graphics = new GameObject("Graphics").transform;
        // Scales from the default 1 toward 2 over 0.2 s, then back, repeating.
        int id = bTween.instance.ScaleTo(graphics, new Vector3(2f, 2f, 1f), 0.2f, bTween.eLoopType.PingPong, Ease.Linear, true);
        // The tween is registered under the tile rather than the transform it scales, so
        // Stop(tile) must reach it through this link.
        bTween.instance.RegisterID(tile, id);
        Runtime.Run(0.3f);
        // After 0.3 s the scale is 2 at 0.2 s, then halfway back at 0.3 s, so about 1.5; the range
        // allows for frame steps.
        Assert.InRange(graphics.localScale.x, 1.4f, 1.6f);

        bTween.instance.Stop(tile);
        Vector3 stoppedAt = graphics.localScale;
        Runtime.Run(0.5f);

        // An unchanged scale after half a second shows the loop stopped.
        Assert.Equal(stoppedAt, graphics.localScale);
    }
}
