using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CellConnect2
{
    /// <summary>
    /// Builds and refills the tray of three pieces under the board. GamePlayScriptCellConnect2 adds
    /// a new one for every grid, so it reads the prefabs, colours and numbers from that script.
    /// A piece is named after its tray slot: "1_Option", "2_Option", "3_Option".
    /// </summary>
    public class OptionsManager : MonoBehaviour
    {
        public static OptionsManager Instance;

        /// <summary>
        /// Tray scale in extreme mode, the same factor DragAndMatchScript returns pieces to.
        /// </summary>
        public const float ExtremeTrayScale = 1.341146f;

        void Awake()
        {
            Instance = this;
            GamePlayScriptCellConnect2.DestroyOptionsPresent += DestroyOptions;
            // The new-pieces power posts this name.
            SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GenerateOptionSets");
        }

        void OnDestroy()
        {
            GamePlayScriptCellConnect2.DestroyOptionsPresent -= DestroyOptions;
            SingletonAuto<NotificationCentre>.Me.RemoveObserver(this, "GenerateOptionSets");
        }

        /// <summary>
        /// Fills the three tray slots: with the tutorial pieces, with the pieces saved for undo, with
        /// the pieces of the saved game, or with random pieces, in that order of choice. It is also
        /// the handler of the new-pieces power ("GenerateOptionSets", posted without arguments): a
        /// tray still in use is replaced by random pieces, and the move check runs again.
        /// </summary>
        public void GenerateOptionSets(bool isBackFromUndo = false, bool IsTutorialOption = false)
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            bool isTrayInUse = false;
            for (int i = 0; i < gps.GeneratedOptions.Length; i++)
            {
                isTrayInUse |= gps.GeneratedOptions[i] != null;
            }
            DestroyOptions();
            List<OptionProperties> saved = Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Classic ? Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForClassic : Singleton<GUtilityForCellConnect2>.Me.PProgress.OptionsForExtreme;
            for (int i = 0; i < gps.GeneratedOptions.Length; i++)
            {
                if (IsTutorialOption)
                {
                    gps.GeneratedOptions[i] = CreateTutorialOption(i);
                }
                else if (isBackFromUndo && gps.UndoOptions.Count > i)
                {
                    gps.GeneratedOptions[i] = CreateOption(gps.UndoOptions[i], i);
                }
                else if (!isBackFromUndo && !isTrayInUse && saved.Count > i)
                {
                    gps.GeneratedOptions[i] = CreateOption(saved[i], i);
                }
                else
                {
                    gps.GeneratedOptions[i] = CreateRandomOption(i);
                }
            }

            if (IsTutorialOption)
            {
                // The tutorial pieces stay hidden until the second message brings them in; the first
                // message comes once the board has popped in.
                gps.StartCoroutine(gps.StartTutorial(1f));
                return;
            }
            gps.SaveOptions();
            if (isTrayInUse)
            {
                StartCoroutine(CheckIfMovePossibleWhenSettled());
            }
        }

        /// <summary>
        /// Called after a piece is placed: the pieces left have been given their new slots, so they
        /// are moved there and the empty slot gets a new random piece. The board is saved once the
        /// move has settled.
        /// </summary>
        public void GenerateOptionSetsOnlyOne()
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            for (int i = 0; i < gps.GeneratedOptions.Length; i++)
            {
                if (gps.GeneratedOptions[i] == null)
                {
                    gps.GeneratedOptions[i] = CreateRandomOption(i);
                }
                else
                {
                    int slot = gps.GeneratedOptions[i].GetComponent<OptionScript>().IndexOfPosition;
                    gps.GeneratedOptions[i].name = (slot + 1) + "_Option";
                    iTween.MoveTo(gps.GeneratedOptions[i], TrayPosition(slot), 0.2f);
                }
            }
            gps.SaveOptions();
            StartCoroutine(CheckIfMovePossibleWhenSettled());
        }

        /// <summary>
        /// Brings the hidden tutorial pieces into the tray.
        /// </summary>
        public void MoveGeneratedOptionsForTutorial()
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            for (int i = 0; i < gps.GeneratedOptions.Length; i++)
            {
                if (gps.GeneratedOptions[i] != null)
                {
                    iTween.ScaleTo(gps.GeneratedOptions[i], Vector3.one * TrayScale(), 0.4f);
                }
            }
        }

        void DestroyOptions()
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            for (int i = 0; i < gps.GeneratedOptions.Length; i++)
            {
                if (gps.GeneratedOptions[i] != null)
                {
                    Destroy(gps.GeneratedOptions[i]);
                    gps.GeneratedOptions[i] = null;
                }
            }
        }

        /// <summary>
        /// Once merging has finished the board is saved, as the powers save it after their moves,
        /// so that a restart finds the score and tiles of the last settled move. The match
        /// scan after a placement checked for a lost game while a slot was still empty, so that
        /// check runs again with the new piece in.
        /// </summary>
        IEnumerator CheckIfMovePossibleWhenSettled()
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            do
            {
                yield return new WaitForSeconds(0.5f);
            }
            while (gps.IsJoiningTiles || gps.IsChecking);
            gps.SaveBoard();
            gps.CheckIfMovePossible();
        }

        /// <summary>
        /// Tutorial pieces: "1_Option" is a single 1 that belongs on cell 23; "2_Option" is a
        /// triangle that covers cells 02, 03 and 13 after one rotation, its 4 landing next to two 4s.
        /// The third slot holds a random piece that the tutorial does not let the player pick.
        /// </summary>
        GameObject CreateTutorialOption(int slot)
        {
            GameObject option;
            if (slot == 0)
            {
                option = CreateOption(slot, 1, new int[] { 0, -1, -1, -1, -1, -1 }, new Vector3[6]);
            }
            else if (slot == 1)
            {
                option = CreateOption(slot, 3, new int[] { -1, 0, -1, 2, -1, 1 }, OptionScript.Positions);
            }
            else
            {
                option = CreateRandomOption(slot);
            }
            option.transform.localScale = Vector3.zero;
            return option;
        }

        /// <summary>
        /// One cell sits at the centre; two cells take slots two apart, and three cells every other
        /// slot, which is how board neighbours lie at the size a held piece is drawn.
        /// </summary>
        GameObject CreateRandomOption(int slot)
        {
            int numberOfCells = Random.Range(1, 4);
            int[] colorIndexes = new int[] { -1, -1, -1, -1, -1, -1 };
            Vector3[] positions = new Vector3[6];
            int first = numberOfCells == 2 ? Random.Range(0, 6) : Random.Range(0, 2);
            for (int c = 0; c < numberOfCells; c++)
            {
                int k = numberOfCells == 1 ? 0 : (first + 2 * c) % 6;
                colorIndexes[k] = Random.Range(0, GamePlayScriptCellConnect2.Instance.maxNumberOfOption);
                positions[k] = numberOfCells == 1 ? Vector3.zero : OptionScript.Positions[k];
            }
            return CreateOption(slot, numberOfCells, colorIndexes, positions);
        }

        GameObject CreateOption(OptionProperties properties, int slot)
        {
            if (properties.ColorIndexesAtPosition.Count < 6 || properties.ColorObjectsPositions.Count < 6)
            {
                return CreateRandomOption(slot);
            }
            return CreateOption(slot, properties.NumberOfCells, properties.ColorIndexesAtPosition.ToArray(), properties.ColorObjectsPositions.ToArray());
        }

        /// <summary>
        /// Builds a piece from its six hex slots (colour index -1 for an empty slot). The root takes
        /// the press and the cells wait on layer 2 (Ignore Raycast) until they are placed.
        /// </summary>
        GameObject CreateOption(int slot, int numberOfCells, int[] colorIndexes, Vector3[] positions)
        {
            GamePlayScriptCellConnect2 gps = GamePlayScriptCellConnect2.Instance;
            GameObject option = new GameObject((slot + 1) + "_Option");
            option.tag = "Option";
            option.AddComponent<CircleCollider2D>().radius = 1f;
            OptionScript os = option.AddComponent<OptionScript>();
            os.NumberOfCellsIncluded = numberOfCells;
            os.IndexOfPosition = slot;
            os.ObjectsAtPositions = new GameObject[6];

            for (int k = 0; k < 6; k++)
            {
                if (colorIndexes[k] == -1)
                {
                    continue;
                }
                GameObject cell = Instantiate(gps.GamePlayCell);
                cell.transform.parent = option.transform;
                cell.transform.localPosition = positions[k];
                cell.transform.localScale = Vector3.one;
                cell.layer = 2;
                cell.GetComponent<SpriteRenderer>().color = gps.GamePlayCellColors[colorIndexes[k]];
                cell.GetComponent<SpriteRenderer>().sortingOrder = 15;
                cell.transform.GetChild(0).GetComponent<exSpriteFont>().text = gps.GamePlayNumbers[colorIndexes[k]].ToString();
                cell.transform.GetChild(0).GetChild(0).GetComponent<Renderer>().material.color = gps.GamePlayCellColors[colorIndexes[k]];
                cell.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 16;
                cell.transform.GetChild(0).GetComponent<RefreshText>().Refresh();
                cell.GetComponent<CircleCollider2D>().isTrigger = true;
                cell.AddComponent<Rigidbody2D>().isKinematic = true;
                cell.AddComponent<OptionCell>().ColorIndex = colorIndexes[k];
                os.ObjectsAtPositions[k] = cell;
                os.CellsIncluded.Add(cell);
            }

            // The ring marks a piece that turns when tapped; a single cell does not turn.
            if (numberOfCells > 1)
            {
                os.MyRing = Instantiate(gps.OptionRing);
                os.MyRing.transform.parent = option.transform;
                os.MyRing.transform.localPosition = Vector3.zero;
                os.SetRing();
            }

            option.transform.position = TrayPosition(slot);
            option.transform.localScale = Vector3.one * TrayScale();
            return option;
        }

        Vector3 TrayPosition(int slot)
        {
            return Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Extreme ? DragAndMatchScript.Instance.ExtremeOptionPositions[slot] : DragAndMatchScript.Instance.ClassicOptionPositions[slot];
        }

        float TrayScale()
        {
            return Singleton<GUtilityForCellConnect2>.Me.CurrentGamePlayMode == GamePlayModes.Extreme ? ExtremeTrayScale : 1f;
        }
    }
}
