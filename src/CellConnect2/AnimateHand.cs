/*
 * Drives a tutorial pointer hand that callers reach through the static Instance. Animate cancels
 * any running sequence and starts AnimateThis, which reads the tutorial state once and loops that
 * state's routine until the state moves to the next expected value. Each pass pops the hand in
 * from zero scale and pumps it once; in two of the three states it then slides to a target.
 * Positions depend on whether Classic mode is active, and Disable stops the routine and hides the
 * hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CellConnect2 {
	public class AnimateHand : MonoBehaviour {

		/// <summary>
		/// Assigned in Awake; if several copies wake, the last one to wake is kept.
		/// </summary>
		public static AnimateHand Instance;
		public GameObject HandObj;
		private bool IsAnimating;

		public string TutorialState = "Option1";


		// Use this for initialization
		void Awake () {
			Instance = this;
			// The hand graphic is taken from the first child and starts hidden, while the tweens
			// below act on this parent transform rather than on the child.
			HandObj = transform.GetChild (0).gameObject;
			HandObj.SetActive (false);
		}


		public void Disable(){ 

			StopAllCoroutines ();
			IsAnimating = false;
			HandObj.SetActive (false);

		}

		public void Animate () {

			// StopAllCoroutines here means only one AnimateThis runs on this component at a time.
			StopAllCoroutines ();
			// In the MessageSecondDone case this keeps the hand hidden through the restarted
			// routine's 3 second delay.
			if (IsAnimating) {
				HandObj.SetActive (false);
			}
			IsAnimating = true;
			StartCoroutine (AnimateThis ());
		}

		IEnumerator AnimateThis () {

			// A state that matches no case ends the routine at once.
			switch (GamePlayScriptCellConnect2.Instance.CurrentState) {

			case TutorialStates.MessageSecondDone:


				yield return new WaitForSeconds (3f);
				HandObj.SetActive (true);

				// One pass: appear over 0.3 s, hold to 1 s, pump to 1.2 and back at 0.6 s each,
				// then start a 2 s slide; with the 2.1 s wait a pass lasts 4.3 s.
				do {

					HandObj.SetActive (true);

					transform.localScale = Vector3.zero;

					if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic) {
						transform.position = new Vector3 (-1.79f, -3.36f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);

						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);

						iTween.MoveTo (gameObject, new Vector3(0.46f, 1.03f, 0), 2.0f);
					} else {
						transform.position = new Vector3 (-1.72f, -3.31f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);

						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);

						iTween.MoveTo (gameObject, new Vector3(-0.24f, 1.56f, 0), 2.0f);
					}

					// Checked just after the slide starts, so reaching PlacedOne exits without the
					// 2.1 s wait or the shrink to zero.
					if (GamePlayScriptCellConnect2.Instance.CurrentState == TutorialStates.PlacedOne) {
						break;
					}
					yield return new WaitForSeconds (2.1f);
					transform.localScale = Vector3.zero;
				} while (GamePlayScriptCellConnect2.Instance.CurrentState != TutorialStates.PlacedOne);
				break;

			case TutorialStates.PlacedOne:

				yield return new WaitForSeconds (0f);
				HandObj.SetActive (true);

				do {

					HandObj.SetActive (true);


					transform.localScale = Vector3.zero;

					if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic) {
						transform.position = new Vector3 (-0.1f, -3.31f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);

						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);
					} else {
						transform.position = new Vector3 (-0.05f, -3.31f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);
						
						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);
					}

					// No slide here, so a pass is 1 + 0.6 + 2 + 1 = 4.6 s; reaching
					// RotatedSecondOption during the 2 s hold leaves the hand visible.
					yield return new WaitForSeconds (2f);
					if (GamePlayScriptCellConnect2.Instance.CurrentState == TutorialStates.RotatedSecondOption) {
						break;
					}
					transform.localScale = Vector3.zero;
					yield return new WaitForSeconds (1f);
				} while (GamePlayScriptCellConnect2.Instance.CurrentState != TutorialStates.RotatedSecondOption);

				break;

			case TutorialStates.RotatedSecondOption:
				
				yield return new WaitForSeconds (0f);
				
				do {



					HandObj.SetActive (true);

					transform.localScale = Vector3.zero;

					transform.localScale = Vector3.zero;


					if (Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic) {
						transform.position = new Vector3 (-0.1f, -3.31f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);

						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);

						yield return new WaitForSeconds (0.6f);

						iTween.MoveTo (gameObject, new Vector3(0.46f, 2.43f, 0), 2.0f);
					} else {
						transform.position = new Vector3 (-0.05f, -3.31f, 0);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.3f);
						yield return new WaitForSeconds (1f);
						
						iTween.ScaleTo (gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f);
						yield return new WaitForSeconds (0.6f);
						iTween.ScaleTo (gameObject, new Vector3(1f, 1f, 1f), 0.5f);
						
						yield return new WaitForSeconds (0.6f);
						
						iTween.MoveTo (gameObject, new Vector3(-0.24f, 2.29f, 0), 2.0f);
					}

					// Same exit rule as the first case, ending on TutorialFinished while the slide
					// is still running.
					if (GamePlayScriptCellConnect2.Instance.CurrentState == TutorialStates.TutorialFinished) {
						break;
					}
					yield return new WaitForSeconds (2.1f);
					transform.localScale = Vector3.zero;
				} while (GamePlayScriptCellConnect2.Instance.CurrentState != TutorialStates.TutorialFinished);

				break;
			}

			// The hand is left visible here; Disable is what hides it.
			IsAnimating = false;
		}
		
	}
}
