/*
 * Spins the object about its z axis, lowering its angle by speed degrees every second.
 */
using UnityEngine;

namespace CellConnect2
{
    public class RotateRing : MonoBehaviour
    {

        public float speed = 30;

        private void Update()
        {
            transform.eulerAngles -= new Vector3(0, 0, Time.deltaTime * speed);
        }
    }
}
