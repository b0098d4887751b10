/*
 * Arranges up to six objects on six fixed local positions around a center and turns them one step
 * clockwise per Rotate call. ObjectsAtPositions is the slot table: Rotate moves each object to the
 * next position and then shifts the array the same way, so slot i keeps holding the object drawn
 * at Positions[i]. SetRing places MyRing for two-cell options, and Rotate and ResetPositions
 * ignore single-cell options.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellConnect2
{
    public class OptionScript : MonoBehaviour
    {
        public int NumberOfCellsIncluded = 2;

        public int IndexOfPosition;

        /// <summary>
        /// Index 0 is at the left, then clockwise: upper-left, upper-right, right, lower-right,
        /// lower-left.
        /// </summary>
        public static Vector3[] Positions = new Vector3[6] {
        new Vector3(-0.652f, -0.004f, 0),
        new Vector3(-0.345f, 0.563f, 0),
        new Vector3(0.345f, 0.563f, 0),
        new Vector3(0.652f, -0.004f, 0),
        new Vector3(0.345f, -0.563f, 0),
        new Vector3(-0.345f, -0.563f, 0)
    };

        public List<GameObject> CellsIncluded;
        /// <summary>
        /// Indexed 0 to 5 by Rotate, SetRing and ResetPositions, so it needs at least six entries;
        /// null marks an empty slot.
        /// </summary>
        public GameObject[] ObjectsAtPositions;
        public GameObject MyRing;

        // Use this for initialization
        void Awake()
        {
            CellsIncluded = new List<GameObject>();
        }

        public void Rotate()
        {
            if (NumberOfCellsIncluded == 1)
                return;

            Singleton<SFX>.Me.AudioPlaySFX(SFXType.SelectTiles1, false);

            // temp is the same array, not a copy, but it is only read before the shift below, so
            // the moves use the pre-rotation slots.
            var temp = ObjectsAtPositions;

            // Example: an object in slot 0 moves to Positions[1], and slot 5 wraps to
            // Positions[0].
            if (temp[0] != null)
                ObjectsAtPositions[0].transform.localPosition = Positions[1];

            if (temp[1] != null)
                ObjectsAtPositions[1].transform.localPosition = Positions[2];

            if (temp[2] != null)
                ObjectsAtPositions[2].transform.localPosition = Positions[3];

            if (temp[3] != null)
                ObjectsAtPositions[3].transform.localPosition = Positions[4];

            if (temp[4] != null)
                ObjectsAtPositions[4].transform.localPosition = Positions[5];

            if (temp[5] != null)
                ObjectsAtPositions[5].transform.localPosition = Positions[0];


            // Shifts the entries up by one with wrap-around, so each object stays indexed by the
            // position it now occupies.
            var t = ObjectsAtPositions[5];
            ObjectsAtPositions[5] = ObjectsAtPositions[4];
            ObjectsAtPositions[4] = ObjectsAtPositions[3];
            ObjectsAtPositions[3] = ObjectsAtPositions[2];
            ObjectsAtPositions[2] = ObjectsAtPositions[1];
            ObjectsAtPositions[1] = ObjectsAtPositions[0];
            ObjectsAtPositions[0] = t;


            SetRing();
        }

        public void SetRing()
        {
            // The ring is placed only for two-cell options; other counts leave MyRing where it is.
            if (NumberOfCellsIncluded == 2)
            {
                // Each tested pair is two slots with one slot between them; adjacent filled slots
                // match no branch and leave the ring unmoved.
                if (ObjectsAtPositions[0] != null && ObjectsAtPositions[2] != null)
                {
                    MyRing.transform.localPosition = new Vector3(-0.12f, 0.19f, 0);
                }
                else if (ObjectsAtPositions[1] != null && ObjectsAtPositions[3] != null)
                {
                    MyRing.transform.localPosition = new Vector3(0.08f, 0.19f, 0);
                }
                else if (ObjectsAtPositions[2] != null && ObjectsAtPositions[4] != null)
                {
                    MyRing.transform.localPosition = new Vector3(0.35f, 0f, 0);
                }
                else if (ObjectsAtPositions[3] != null && ObjectsAtPositions[5] != null)
                {
                    MyRing.transform.localPosition = new Vector3(0.10f, -0.22f, 0);
                }
                else if (ObjectsAtPositions[0] != null && ObjectsAtPositions[4] != null)
                {
                    MyRing.transform.localPosition = new Vector3(-0.12f, -0.22f, 0);
                }
                else if (ObjectsAtPositions[1] != null && ObjectsAtPositions[5] != null)
                {
                    MyRing.transform.localPosition = new Vector3(-0.34f, 0f, 0);
                }
            }
        }

        /// <summary>
        /// Snaps each filled slot's object back to the Positions entry with the same index; the
        /// slot order left by earlier rotations is kept.
        /// </summary>
        public void ResetPositions()
        {
            if (NumberOfCellsIncluded == 1)
                return;

            var temp = ObjectsAtPositions;

            if (temp[0] != null)
                ObjectsAtPositions[0].transform.localPosition = Positions[0];

            if (temp[1] != null)
                ObjectsAtPositions[1].transform.localPosition = Positions[1];

            if (temp[2] != null)
                ObjectsAtPositions[2].transform.localPosition = Positions[2];

            if (temp[3] != null)
                ObjectsAtPositions[3].transform.localPosition = Positions[3];

            if (temp[4] != null)
                ObjectsAtPositions[4].transform.localPosition = Positions[4];

            if (temp[5] != null)
                ObjectsAtPositions[5].transform.localPosition = Positions[5];
        }
    }
}
