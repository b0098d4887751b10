/*
 * Moves or scales UI elements into and out of view in response to screen-wide broadcasts. Each
 * enabled instance adds its handlers to four static delegates, so a single call such as
 * StartTheTween(screen) reaches every active element, and each handler decides by screen whether
 * to act. Awake records the laid-out local position and scale as targets, then pushes the element
 * offscreen or to zero scale and saves that spot as StartPos. StartTween animates toward the
 * targets, SendBackTween back to StartPos, DisableTween deactivates the object, and SetMyScale
 * snaps scale with no animation.
 */
using System;
using UnityEngine;

namespace CellConnect2
{
    /// <summary>
    /// This component is used to give us the Tweening effects on the UI
    /// </summary>
    public class TweenObject : MonoBehaviour
    {
        /*
     * TweenFromLeft - Element is on left and comes from outside;
     * TweenFromRight - Element is on right and comes from outside;
     * TweenFromTop - Element is on top and comes from outside;
     * TweenFromBottom - Element is on bottom and comes from outside;
     * TweenScale - Element is just Scaled;
     * 
     */

        public TweenType tweenType;

        /// <summary>
        /// Screen this element belongs to; CommonScreen elements also react to other screens'
        /// broadcasts, as each handler's filter defines.
        /// </summary>
        public ScreenType screenType;

        /// <summary>
        /// Offscreen local position computed in Awake and used as the return point of
        /// SendBackTween; any value set in the inspector is overwritten.
        /// </summary>
        [HideInInspector]
        public Vector3 StartPos;

        public delegate void StartMyTween(ScreenType screen);

        /// <summary>
        /// Static broadcast points: instances add their handlers in OnEnable, so one invocation
        /// reaches all enabled elements at once.
        /// </summary>
        public static StartMyTween StartTheTween;

        public static StartMyTween SendBackTheTween;

        public static StartMyTween DisableTheTween;

        /// <summary>
        /// Laid-out local x and y, captured in Awake before the element is moved away; StartTween
        /// moves back to these.
        /// </summary>
        private float ToValueX;

        private float ToValueY;

        public delegate void SetForceScale(ScreenType screen, bool isBig);

        public static SetForceScale ForceScale;

        private float originalYValue;

        /// <summary>
        /// Laid-out local scale, the target of scale-in tweens and of SetMyScale when isBig is
        /// true.
        /// </summary>
        private Vector3 ToScale;

        /// <summary>
        /// Awake runs before the first OnEnable, so targets exist before any broadcast arrives;
        /// removing handlers in OnDisable keeps disabled or destroyed elements out of later
        /// broadcasts.
        /// </summary>
        void OnEnable()
        {
            ForceScale += SetMyScale;
            StartTheTween += StartTween;
            SendBackTheTween += SendBackTween;
            DisableTheTween += DisableTween;
        }

        void OnDisable()
        {
            ForceScale -= SetMyScale;
            StartTheTween -= StartTween;
            SendBackTheTween -= SendBackTween;
            DisableTheTween -= DisableTween;
        }

        private void Awake()
        {
            originalYValue = transform.localPosition.y;

            ToValueX = transform.localPosition.x;
            ToValueY = transform.localPosition.y;
            ToScale = transform.localScale;

            // Offscreen placement uses world coordinates, e.g. TweenFromLeft sets world x to -20
            // and keeps y and z; StartPos is read afterwards, so it holds this offscreen point in
            // local coordinates.
            switch (tweenType)
            {
                case TweenType.TweenFromLeft:
                    transform.position = new Vector3(-20f, transform.position.y, transform.position.z);
                    break;
                case TweenType.TweenFromRight:
                    transform.position = new Vector3(20f, transform.position.y, transform.position.z);
                    break;
                case TweenType.TweenFromTop:
                    transform.position = new Vector3(transform.position.x, 10f, transform.position.z);
                    break;
                case TweenType.TweenFromBottom:
                    transform.position = new Vector3(transform.position.x, -10f, transform.position.z);
                    break;
                case TweenType.TweenScale:
                    transform.localScale = Vector3.zero;
                    break;
            }
            StartPos = transform.localPosition;
        }

        public void SetMyScale(ScreenType screen, bool isBig)
        {
            // Acts for its own screen or, as a CommonScreen element, for any screen, and only when
            // the element is a TweenScale one.
            if (screen != screenType && screenType != ScreenType.CommonScreen)
                return;
            if (!tweenType.Equals(TweenType.TweenScale))
                return;
            Vector3 scale;
            // Hiding zeroes x and y but keeps z at 1; showing restores the captured scale
            // instantly.
            if (!isBig)
                scale = new Vector3(0, 0, 1);
            else
                scale = ToScale;
            transform.localScale = scale;
        }

        public void StartTween(ScreenType screen)
        {
            // CommonScreen elements come in with every screen but the settings and game-over
            // screens. Others respond only to their own screen.
            if (screen != screenType && screenType != ScreenType.CommonScreen)
                return;
            if (screenType == ScreenType.CommonScreen && screen == ScreenType.GamePlaySettings
                || screenType == ScreenType.CommonScreen && screen == ScreenType.GameOverScreen)
                return;
            // During the tutorial the gameplay broadcast is ignored, so gameplay elements stay
            // where Awake placed them.
            if (Singleton<GUtilityForCellConnect2>.Me.PProgress.IsTutorial && screen == ScreenType.GamePlay)
                return;
            // Runs once per responding element, writing the same value each time; screens not
            // listed, such as CommonScreen or GamePlaySettings, leave ActiveScreen unchanged.
            switch (screen)
            {
                case ScreenType.MainMenuScreen:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.MainMenuScreen;
                    break;
                case ScreenType.SettingsScreen:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.SettingsScreen;
                    break;
                case ScreenType.StoreScreen:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.StoreScreen;
                    break;
                case ScreenType.CharacterSelectionScreen:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.CharacterSelectionScreen;
                    break;
                case ScreenType.GameOverScreen:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.GameOverScreen;
                    break;
                case ScreenType.GamePlay:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.GamePlay;
                    break;
                case ScreenType.MultiPlayer:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.MultiPlayer;
                    break;
                case ScreenType.Localization:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.Localization;
                    break;
                case ScreenType.GetFreeCoins:
                    Singleton<GUtilityForCellConnect2>.Me.ActiveScreen = ScreenType.GetFreeCoins;
                    break;
            }
            // Random durations stagger arrival: moves take 0.2 to 0.4 seconds and scale-ins 0.2 to
            // 0.6; ignoretimescale lets them play even when Time.timeScale is zero.
            float animTime = UnityEngine.Random.Range(0.2f, 0.4f);
            float tweenTime = UnityEngine.Random.Range(0.2f, 0.6f);
            switch (tweenType)
            {
                case TweenType.TweenFromLeft:
                case TweenType.TweenFromRight:
                    // Only the x coordinate is animated, so y keeps its current value; the
                    // vertical case below likewise animates only y.
                    iTween.MoveTo(gameObject, iTween.Hash("x", ToValueX, "islocal", true, "time", animTime, "easetype", iTween.EaseType.linear,
                        "ignoretimescale", true));
                    break;
                case TweenType.TweenFromTop:
                case TweenType.TweenFromBottom:
                    iTween.MoveTo(gameObject, iTween.Hash("y", ToValueY, "islocal", true, "time", animTime, "easetype", iTween.EaseType.linear,
                        "ignoretimescale", true));
                    break;
                case TweenType.TweenScale:
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", ToScale, "islocal", true, "time", tweenTime, "easetype", iTween.EaseType.easeOutBack,
                        "ignoretimescale", true));
                    break;
            }
        }

        public void SendBackTween(ScreenType screen)
        {
            // Exact match only: unlike StartTween, CommonScreen elements go back only on a
            // CommonScreen broadcast, the one PopUpScript sends when hiding a coin popup.
            if (screen != screenType)
                return;
            switch (tweenType)
            {
                case TweenType.TweenFromLeft:
                case TweenType.TweenFromRight:
                case TweenType.TweenFromTop:
                case TweenType.TweenFromBottom:
                    // Returns to the offscreen StartPos over 0.5 seconds; these tweens do not set
                    // ignoretimescale, unlike the ones in StartTween.
                    iTween.MoveTo(gameObject, iTween.Hash("position", StartPos, "islocal", true, "time", 0.5f));
                    break;
                case TweenType.TweenScale:
                    iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "islocal", true, "time", 0.3f));
                    break;
            }
        }

        public void DisableTween(ScreenType screen)
        {
            // CommonScreen elements deactivate on any screen's broadcast; OnDisable then removes
            // all four handlers, so the element ignores broadcasts until re-enabled.
            if (screen != screenType && screenType != ScreenType.CommonScreen)
                return;
            gameObject.SetActive(false);
        }
    }
}
