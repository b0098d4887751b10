using UnityEngine;

namespace CellConnect2
{
    public class GamePlayCell : MonoBehaviour
    {
        public int RowNumber;
        public int ColumnNumber;
        public bool IsLinked;
        public GameObject LinkedObject;	// Child objet may be SER Cell or POS Cell
        public GameObject MyChildHover;     // Textuer of POS Cell
        public int ColorIndex;
        public bool IsDisabled;

        // Default Values
        public void SetDefaults()
        {
            RowNumber = 0;
            ColumnNumber = 0;
            IsLinked = false;
        }
    }
}
