/*
 * Applies SortingOrder to the attached Renderer on Awake; SetOrder lets other components reapply
 * it later.
 */
using UnityEngine;

namespace CellConnect2
{
    public class SetSortingOrder : MonoBehaviour
    {
        public int SortingOrder = 40;

        private void Awake()
        {
            SetOrder();
        }

        public void SetOrder()
        {
            GetComponent<Renderer>().sortingOrder = SortingOrder;
        }
    }
}
