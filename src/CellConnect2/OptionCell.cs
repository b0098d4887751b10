/*
 * Lights the hover child of each BaseTile-tagged tile that this object's 2D trigger overlaps, and
 * remembers those tiles so all the highlights can be turned off together on placement or
 * destruction; LinkTheTilesToGrid then parents the object to the board on one tile and copies its
 * color there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellConnect2
{
    public class OptionCell : MonoBehaviour
    {
        public int ColorIndex;
        /// <summary>
        /// Tiles whose hover child this object turned on; ClearColliders switches each one back
        /// off.
        /// </summary>
        List<GameObject> currentCollisions = new List<GameObject>();

        void OnDestroy()
        {
            ClearColliders();
        }

        void ClearColliders()
        {
            for (int i = 0; i < currentCollisions.Count; i++)
            {
                currentCollisions[i].GetComponent<GamePlayCell>().MyChildHover.SetActive(false);
            }

            currentCollisions.Clear();
        }

        void OnTriggerStay2D(Collider2D col)
        {
            if (col.CompareTag("BaseTile"))
            {
                // Stay fires every physics step while overlapping, so Contains keeps each tile
                // listed only once.
                if (!currentCollisions.Contains(col.gameObject))
                    currentCollisions.Add(col.gameObject);
                col.gameObject.GetComponent<GamePlayCell>().MyChildHover.SetActive(true);
            }
        }

        void OnTriggerExit2D(Collider2D col)
        {
            if (col.CompareTag("BaseTile"))
            {
                currentCollisions.Remove(col.gameObject);
                col.gameObject.GetComponent<GamePlayCell>().MyChildHover.SetActive(false);

            }
        }

        public void LinkTheTilesToGrid(GameObject TriggeredGameObject)
        {
            transform.parent = GameObject.Find("BoardParent").transform;
            // Same position as the tile with z lowered by 0.5, and the tile's scale.
            transform.position = TriggeredGameObject.transform.position + new Vector3(0, 0, -0.5f);
            transform.localScale = TriggeredGameObject.transform.localScale;

            gameObject.layer = 12;

            GamePlayCell GridTile = TriggeredGameObject.GetComponent<GamePlayCell>();

            GridTile.IsLinked = true;
            GridTile.LinkedObject = this.gameObject;
            GridTile.ColorIndex = ColorIndex;
            GridTile.MyChildHover.SetActive(false);

            gameObject.GetComponent<CircleCollider2D>().radius = .5f;

            // Dropping the Rigidbody2D takes the cell out of physics simulation, while its
            // collider stays.
            Destroy(gameObject.GetComponent<Rigidbody2D>());
            transform.GetComponent<SpriteRenderer>().sortingOrder = 11;


            DragAndMatchScript.Instance.SetOptionsIndexes.Add(new GridIndex(TriggeredGameObject.GetComponent<GamePlayCell>().RowNumber, TriggeredGameObject.GetComponent<GamePlayCell>().ColumnNumber));

            transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder =  12;

            // Turns off hover on every tile still overlapped, not only the linked one.
            ClearColliders();
        }


    }
}
