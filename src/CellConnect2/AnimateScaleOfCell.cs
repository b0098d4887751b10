/*
 * Pulses a cell between its Awake scale and 10% larger while IsAnimate is true; the caller starts
 * AnimateScale as a coroutine and clears the flag to stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CellConnect2 {
	public class AnimateScaleOfCell : MonoBehaviour {

		public Vector3 originalScale;
		public bool IsAnimate;

		// Use this for initialization
		void Awake () {
			originalScale = transform.localScale;
		}

		public IEnumerator AnimateScale () {
			
			while (IsAnimate) {
				iTween.ScaleTo(gameObject, originalScale * 1.1f, 0.3f);
				yield return new WaitForSeconds (0.31f);
				if (IsAnimate) {
					iTween.ScaleTo(gameObject, originalScale, 0.3f);
				}
				yield return new WaitForSeconds (0.31f);
			}
		}
	}
}
