/*
 * Shows or hides this object's first child as a loading indicator and keeps the shared IsLoading
 * flag matching it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CellConnect2
{
    public class LoadingIndicatorScript : MonoBehaviour
    {
        public LoadingIndicatorScript Instance;

        GameObject loadingObj;

        // Use this for initialization
        void Awake()
        {
            Instance = this;
            loadingObj = transform.GetChild(0).gameObject;
            loadingObj.transform.FindChild("indicator").GetComponent<RotateRing>().speed = 360f;
            // Starts hidden, which also clears IsLoading when the object loads.
            SetIndicator(false);
        }

        /// <summary>
        /// Both branches write the child's visibility and IsLoading together, keeping them equal.
        /// </summary>
        public void SetIndicator(bool active)
        {
            if (active)
            {
                loadingObj.SetActive(true);
                Singleton<GUtilityForCellConnect2>.Me.IsLoading = true;

            }
            else
            {
                loadingObj.SetActive(false);
                Singleton<GUtilityForCellConnect2>.Me.IsLoading = false;
            }
        }
    }
}
