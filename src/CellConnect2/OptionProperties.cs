/*
 * Serializable data for an option: cell count defaults to 1, position index to 0, and the
 * color-index and position lists start empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellConnect2
{
    [System.Serializable]
    public class OptionProperties
    {
        public int NumberOfCells;
        public int IndexOfPosition;
        public List<int> ColorIndexesAtPosition;
        public List<Vector3> ColorObjectsPositions;

        public OptionProperties()
        {
            NumberOfCells = 1;
            IndexOfPosition = 0;
            ColorIndexesAtPosition = new List<int>();
            ColorObjectsPositions = new List<Vector3>();
        }

    }
}
