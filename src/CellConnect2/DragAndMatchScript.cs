/*
 * Handles pointer input on the gameplay screen, moving tray pieces ("options") onto the board grid
 * and driving a two-step tile-switch mode. Update reads the press, hold and release of mouse
 * button 0. A press picks up an option. An upward drag moves it. A release either places the
 * option, when every one of its cells lies over a BaseTile, or sends it back to its tray slot. A
 * short tap with no drag rotates the option instead. Placement runs in the SetOptionInGrid
 * coroutine, which links the cells, shifts the tray, starts a match check and requests one new
 * option. While IsSwitchTileRunning is set, presses go to the switch-tile branch instead: the
 * first tap picks a linked tile, and a later tap on an unlinked cell starts AnimateCell to move
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CellConnect2
{
    public class DragAndMatchScript : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened instance is the one other code reaches.
        /// </summary>
        public static DragAndMatchScript Instance;
        /// <summary>
        /// The option currently held by the pointer; null when nothing is picked up.
        /// </summary>
        GameObject OptionGameObject;
        public List<GridIndex> SetOptionsIndexes;
        bool canMoveObject = false;
        float IdleTimer;
        /// <summary>
        /// Tray slot positions indexed by OptionScript.IndexOfPosition. Both arrays hold three
        /// entries, so IndexOfPosition must stay in 0..2 when SendBackOption uses it.
        /// </summary>
        public Vector3[]  ClassicOptionPositions = { new Vector3(-3f, -5.9f, 0f),  new Vector3(0f, -5.9f, 0f), new Vector3(3f, -5.9f, 0f) };
        public Vector3[]  ExtremeOptionPositions = { new Vector3(-2.46f, -9.9f, 0f),  new Vector3(1.25f, -9.9f, 0f), new Vector3(4.99f, -9.9f, 0f) };
        /// <summary>
        /// Scale that SendBackOption restores a returned option to. Awake sets it to the Extreme
        /// tray scale in Extreme mode and to 1 otherwise.
        /// </summary>
        float scaleMultiPlier=1;
        GameObject SwitchTileSelectedObject;
        GameObject SwitchTileSelectedBaseObject;
        /// <summary>
        /// Counts placements made while IsRotated is false. Rotating resets it to 0, and it wraps
        /// back to 0 on reaching 10.
        /// </summary>
        int RotateCount;
        bool IsRotated;
        /// <summary>
        /// While true, a press is handled by the switch-tile branch of Update instead of picking up
        /// an option.
        /// </summary>
        public bool IsSwitchTileRunning;
        /// <summary>
        /// While true, a release does not place the held option.
        /// </summary>
        public bool IsSwitchTileSelectRunning;
        /// <summary>
        /// True once a tile has been chosen, so the next tap on the board picks the destination.
        /// </summary>
        public bool IsSwitchTilePlaceRunning;

        void Awake()
        {
            Instance = this;
            SetOptionsIndexes = new List<GridIndex>();
            if (GUtilityForCellConnect2.Me.CurrentGamePlayMode == GamePlayModes.Extreme)
            {
                scaleMultiPlier = OptionsManager.ExtremeTrayScale;
            }
            else
            {
                scaleMultiPlier = 1f;
            }
            RotateCount = 0;
        }

        /// <summary>
        /// The setter writes BackButtonManager.isPlayerDragging only when the value actually
        /// changes, keeping the two flags equal.
        /// </summary>
        public bool CanMoveObject
        {
            get
            {
                return canMoveObject;
            }
            set
            {
                if (canMoveObject != value)
                {
                    canMoveObject = value;
                    BackButtonManager.isPlayerDragging = value;
                }
            }
        }
        /// <summary>
        /// True from the moment an option is linked until its replacement is generated; Update
        /// ignores new presses meanwhile.
        /// </summary>
        bool IsSettingOption;
        /// <summary>
        /// Pointer y in screen pixels at the press; -999 means no press has been recorded.
        /// </summary>
        float yDownPos = -999;   

        // Update is called once per frame
        void Update()
        {
            // Leaving gameplay, or opening a popup or loading screen, cancels any drag in progress
            // and returns the held option to its slot.
            if (GUtilityForCellConnect2.Me.ActiveScreen != ScreenType.GamePlay || UIButtonsScript.IsPopup || GUtilityForCellConnect2.Me.IsLoading)
            {
                if (OptionGameObject)
                {
                    SendBackOption(OptionGameObject);
                }
                OptionGameObject = null;
                CanMoveObject = false;
                yDownPos = -999;
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (OptionGameObject != null && !IsSwitchTileSelectRunning)
                {
                    OptionScript opt = OptionGameObject.GetComponent<OptionScript>();
                    List<GameObject> hittedBaseTiles = new List<GameObject>();
                    for (int i = 0; i < opt.NumberOfCellsIncluded; i++)
                    {
                        // A zero direction makes this a point test at each cell's centre, limited
                        // by the mask 1 << 12 to colliders on layer 12.
                        RaycastHit2D hit1 = Physics2D.Raycast(opt.CellsIncluded[i].transform.position, Vector2.zero, 100, 1 << 12);
                        
                        if (hit1.collider != null && hit1.collider.gameObject.CompareTag("BaseTile"))
                        {
                            hittedBaseTiles.Add(hit1.collider.gameObject);
                        }
                    }

                    // The count equals the cell count only when every cell found a BaseTile. As a
                    // result, hittedBaseTiles[i] belongs to CellsIncluded[i]. A piece that is only
                    // partly over the board falls through to the send-back path.
                    if (hittedBaseTiles.Count == OptionGameObject.GetComponent<OptionScript>().NumberOfCellsIncluded)
                    {
                        StartCoroutine(SetOptionInGrid(OptionGameObject, hittedBaseTiles));
                        //Rotate Counter increment                    
                        if (!IsRotated)
                            RotateCount++;
                        if (RotateCount >= 10)
                        {
                            RotateCount = 0;
                        }
                    }
                    else
                    {
                        // The drop failed, so the code checks whether the release point is on the
                        // held option itself or one of its children, which counts as a tap.
                        RaycastHit2D hit = Physics2D.Raycast(GamePlayScriptCellConnect2.Instance.GamePlayCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        if (hit.collider != null && OptionGameObject != null)
                        {
                            if (OptionGameObject == hit.transform.gameObject || (hit.transform.parent != null && OptionGameObject == hit.transform.parent.gameObject))
                            {
                                // Rotation happens only for a tap, meaning no drag was ever
                                // enabled, and only for pieces of more than one cell.
                                if (!CanMoveObject && hit.transform.GetComponent<OptionScript>().NumberOfCellsIncluded > 1)
                                {
                                    // During the tutorial, rotation is allowed only at the
                                    // "Rotate" step. IsRotated and RotateCount still change even
                                    // when the rotation is skipped.
                                    if(!GUtilityForCellConnect2.Me.PProgress.IsTutorial || (GUtilityForCellConnect2.Me.PProgress.IsTutorial && AnimateHand.Instance.TutorialState=="Rotate"))
                                        hit.transform.GetComponent<OptionScript>().Rotate();
                                    IsRotated = true;
                                    RotateCount = 0;
                                    // The first rotation after the first tutorial placement
                                    // advances the tutorial. The helpMsg04 popup appears only if
                                    // the hand state was not already "Rotated".
                                    if (GUtilityForCellConnect2.Me.PProgress.IsTutorial && GamePlayScriptCellConnect2.Instance.CurrentState == TutorialStates.PlacedOne)
                                    {
                                        GamePlayScriptCellConnect2.Instance.CurrentState = TutorialStates.RotatedSecondOption;
                                        if(AnimateHand.Instance.TutorialState!= "Rotated")
                                        {
                                            PopUpScript.Instance.TextToReplace = new string[] { };
                                            PopUpScript.Instance.TextToInsert = new string[] { };
                                            PopUpScript.Instance.DisplayPopUp("", "helpMsg04", 10, "0", false, false, false);
                                        }
                                        AnimateHand.Instance.TutorialState = "Rotated";
                                        AnimateHand.Instance.HandObj.SetActive(false);
                                    }
                                        

                                }
                                // Refreshing the board and resetting the cell positions follows
                                // every tap on the held option, whether or not it rotated.
                                GamePlayScriptCellConnect2.RefreshBoardObjects();
                                hit.transform.GetComponent<OptionScript>().ResetPositions();
                            }
                        }
                        // Both a tap and a failed drop return the option to its tray slot.
                        SendBackOption(OptionGameObject);
                    }
                }
                // Every release clears the hold state, including when switch-tile selection
                // blocked placement.
                OptionGameObject = null;
                CanMoveObject = false;
                yDownPos = -999;
            }

            // Presses are ignored while matches are being checked, tiles are joining, or a
            // placement coroutine is still running.
            if (Input.GetMouseButtonDown(0) && !GamePlayScriptCellConnect2.Instance.IsChecking && !GamePlayScriptCellConnect2.Instance.IsJoiningTiles && !IsSettingOption)
            {
                int layermask = (1 << 2);
                layermask = ~layermask;
                RaycastHit2D hit = Physics2D.Raycast(GamePlayScriptCellConnect2.Instance.GamePlayCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, layermask);
                // In the tutorial this block is entered even with no hit, so each inner test
                // checks hit.collider itself.
                if ((hit.collider != null && !PopUpScript.Instance.IsHiding && !UIButtonsScript.IsPopup )|| GUtilityForCellConnect2.Me.PProgress.IsTutorial )
                {
                    if (!IsSwitchTileRunning)
                    {
                        #region Original Code
                        // Outside the tutorial, any collider tagged "Option" is picked up. In the
                        // tutorial, only "1_Option" can be taken at step "Option1", and only
                        // "2_Option" at step "Rotate" or "Rotated".
                        if (!GUtilityForCellConnect2.Me.PProgress.IsTutorial && hit.collider != null && hit.collider.tag == "Option" || ( GUtilityForCellConnect2.Me.PProgress.IsTutorial && hit.collider!=null && hit.collider.tag == "Option" && AnimateHand.Instance.TutorialState == "Option1" && hit.collider.gameObject.name == "1_Option") || (GUtilityForCellConnect2.Me.PProgress.IsTutorial && hit.collider != null && hit.collider.tag == "Option" && AnimateHand.Instance.TutorialState =="Rotate" && hit.collider.gameObject.name == "2_Option") ||(GUtilityForCellConnect2.Me.PProgress.IsTutorial && hit.collider != null && hit.collider.tag == "Option" && AnimateHand.Instance.TutorialState == "Rotated" && hit.collider.gameObject.name == "2_Option"))
                        {
                            //Get Current OPTION GAME OBJECT on hit 
                            OptionGameObject = hit.transform.gameObject;
                            // Raises the sorting orders so the held piece draws above the board.
                            MakeOptionLayerHigher(OptionGameObject.GetComponent<OptionScript>(), true);
                            yDownPos = Input.mousePosition.y;
                        }
                        else if (!GUtilityForCellConnect2.Me.PProgress.IsTutorial && hit.collider != null && hit.collider.transform.parent.tag == "NumberTile")//Taking Rotation part
                        {
                            // A press on a child of a "NumberTile" object selects that parent,
                            // with no sorting change, so it can still be tapped to rotate.
                            OptionGameObject = hit.transform.parent.gameObject;
                            yDownPos = Input.mousePosition.y;
                        }
                        #endregion
                    }
                    else
                    {
                        // Looks for a BaseTile among everything under the pointer. If none is
                        // found, hit keeps the single-ray result from above.
                        RaycastHit2D[] hits = Physics2D.RaycastAll(GamePlayScriptCellConnect2.Instance.GamePlayCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, layermask);
                        for (int i = 0; i < hits.Length; i++)
                        {
                            if (hits[i].collider.CompareTag("BaseTile"))
                            {
                                hit = hits[i];
                                break;
                            }
                        }

                        // First stage: a tap on a base tile holding a tile selects that tile and
                        // moves on to the place stage.
                        if (IsSwitchTileSelectRunning && !IsSwitchTilePlaceRunning)
                        {
                            if (hit.collider.tag == "BaseTile" && hit.collider.GetComponent<GamePlayCell>().LinkedObject != null)
                            {
                                // Stops the pulse on any previously selected tile and restores its
                                // scale before selecting another one.
                                if (SwitchTileSelectedObject != null && SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>() != null)
                                {
                                    SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().IsAnimate = false;
                                    iTween.Stop(SwitchTileSelectedObject);
                                    SwitchTileSelectedObject.transform.localScale = SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().originalScale;
                                    Destroy(SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>());
                                }

                                SwitchTileSelectedObject = hit.collider.GetComponent<GamePlayCell>().LinkedObject;
                                SwitchTileSelectedBaseObject = hit.collider.gameObject;
                                // The added AnimateScaleOfCell component pulses the chosen tile
                                // until it is stopped and destroyed.
                                SwitchTileSelectedObject.AddComponent<AnimateScaleOfCell>().IsAnimate = true;
                                StartCoroutine(SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().AnimateScale());
                                IsSwitchTilePlaceRunning = true;
                                PopUpScript.Instance.popUpType = PopUpKind.SwitchTilePlace;
                            }
                        }
                        else if (IsSwitchTileSelectRunning && IsSwitchTilePlaceRunning)
                        {
                            // Second stage: tapping another occupied cell either cancels the
                            // selection or reselects.
                            if (hit.collider.tag == "BaseTile" && hit.collider.GetComponent<GamePlayCell>().IsLinked)
                            {
                                if (SwitchTileSelectedObject != null && SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>() != null)
                                {
                                    SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().IsAnimate = false;
                                    iTween.Stop(SwitchTileSelectedObject);
                                    SwitchTileSelectedObject.transform.localScale = SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().originalScale;
                                    Destroy(SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>());
                                }

                                // Tapping the already-selected tile again drops back to the select
                                // stage, with select mode still on and the pulse removed.
                                if (SwitchTileSelectedObject.Equals(hit.collider.GetComponent<GamePlayCell>().LinkedObject))
                                {
                                    IsSwitchTilePlaceRunning = false;
                                }
                                else
                                {
                                    SwitchTileSelectedObject = hit.collider.GetComponent<GamePlayCell>().LinkedObject;
                                    SwitchTileSelectedBaseObject = hit.collider.gameObject;
                                    SwitchTileSelectedObject.AddComponent<AnimateScaleOfCell>().IsAnimate = true;
                                    StartCoroutine(SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().AnimateScale());
                                    IsSwitchTilePlaceRunning = true;
                                    PopUpScript.Instance.popUpType = PopUpKind.SwitchTilePlace;
                                }

                            }
                            else if (hit.collider.tag == "BaseTile" && !hit.collider.GetComponent<GamePlayCell>().IsLinked)
                            {
                                // Scale is not restored here, because AnimateCell shrinks the tile
                                // and sets its scale to 1 itself.
                                if (SwitchTileSelectedObject != null && SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>() != null)
                                {
                                    SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>().IsAnimate = false;
                                    iTween.Stop(SwitchTileSelectedObject);
                                    Destroy(SwitchTileSelectedObject.GetComponent<AnimateScaleOfCell>());
                                }

                                // The coroutine starts first, but the link data below is updated
                                // in the same frame before the coroutine's first wait. The target
                                // cell takes the tile and the colour index, and the source cell is
                                // emptied.
                                StartCoroutine(AnimateCell(hit.collider.gameObject, SwitchTileSelectedObject, hit.collider.transform, hit.collider.GetComponent<GamePlayCell>().RowNumber, hit.collider.GetComponent<GamePlayCell>().ColumnNumber));
                                hit.collider.GetComponent<GamePlayCell>().IsLinked = true;
                                hit.collider.GetComponent<GamePlayCell>().LinkedObject = SwitchTileSelectedObject;
                                hit.collider.GetComponent<GamePlayCell>().ColorIndex = SwitchTileSelectedBaseObject.GetComponent<GamePlayCell>().ColorIndex;
                                SwitchTileSelectedBaseObject.GetComponent<GamePlayCell>().IsLinked = false;
                                SwitchTileSelectedBaseObject.GetComponent<GamePlayCell>().LinkedObject = null;
                                // All switch flags are cleared. SwitchTileSelectedObject is left
                                // set because AnimateCell still uses it and nulls it at the end.
                                IsSwitchTilePlaceRunning = false;
                                IsSwitchTileSelectRunning = false;
                                IsSwitchTileRunning = false;
                                SwitchTileSelectedBaseObject = null;
                            }
                        }
                    }
                }
            }

            //For dragging Logic;

            if (Input.GetMouseButton(0))
            {
                // Only upward movement enables dragging. For example, a press at y = 300 enables
                // it once the pointer reaches y = 311, since 11 > 10. With yDownPos at -999, the
                // test passes for any on-screen position.
                if (Input.mousePosition.y - yDownPos > 10)
                {
                    CanMoveObject = true;
                }

                if (OptionGameObject!=null && CanMoveObject)
                {
                    // A dragged option is shown at 1.35 scale, and SendBackOption restores it.
                    OptionGameObject.transform.localScale = new Vector3(1.35f, 1.35f, 1);
                }
            }
            // Movement is frozen at the tutorial "Rotate" step so the piece can only be tapped.
            if(OptionGameObject!=null && CanMoveObject && AnimateHand.Instance.TutorialState != "Rotate")
            {
                Vector3 v = GamePlayScriptCellConnect2.Instance.GamePlayCamera.ScreenToWorldPoint(Input.mousePosition);
                if (OptionGameObject.GetComponent<OptionScript>().MyRing != null)
                {
                    OptionGameObject.GetComponent<OptionScript>().MyRing.SetActive(false);
                }

                // Lifts the piece above the pointer by 1.5 units in Classic mode and 3.25 units
                // otherwise.
                float YOffset = (GUtilityForCellConnect2.Me.CurrentGamePlayMode == GamePlayModes.Classic) ? 1.5f : 3.25f;
                // Moves at most 1 world unit per frame, so a target 3 units away is reached in
                // three frames.
                OptionGameObject.transform.position = Vector3.MoveTowards(OptionGameObject.transform.position, new Vector3(v.x, v.y + YOffset, 0), 1);
            }
        }

        /// <summary>
        /// Moves the selected tile to the target cell. It shrinks the tile, relocates it, bounces
        /// it back in and shakes the camera, then runs a match check at row i, column j and saves
        /// the board. IsChecking is held true for the whole animation, which blocks presses in
        /// Update.
        /// </summary>
        IEnumerator AnimateCell(GameObject targetCell,GameObject movedTile,Transform positionTo,int i,int j)
        {
            // The -0.5 z offset places the tile in front of the cell.
            Vector3 itweenPositionTo = positionTo.position + new Vector3(0, 0, -0.5f);
            GamePlayScriptCellConnect2.Instance.IsChecking = true;

            iTween.Stop(movedTile);
            // The tile and its child draw at 25 and 26 during the move, then return to 11 and 12
            // at the end.
            SwitchTileSelectedObject.GetComponent<SpriteRenderer>().sortingOrder = 25;
            SwitchTileSelectedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 26;
            SwitchTileSelectedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
            // The shrink takes 0.3 s, and the 0.4 s wait lets it finish before the tile jumps to
            // the target.
            iTween.ScaleTo(movedTile, Vector3.zero, 0.3f);
            yield return new WaitForSeconds(0.4f);

            movedTile.transform.position = itweenPositionTo;

            // Bounces the tile back in to 1.05 scale, and the scale is then forced to exactly 1
            // below.
            iTween.ScaleTo(movedTile, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1), "time", 0.3f, "easetype", iTween.EaseType.easeOutBounce));
            yield return new WaitForSeconds(0.11f);

            targetCell.GetComponent<GamePlayCell>().MyChildHover.SetActive(false);
            iTween.ShakePosition(GamePlayScriptCellConnect2.Instance.GamePlayCamera.gameObject, new Vector3(0.2f, 0.2f, 0), 0.2f);

            movedTile.transform.localScale = new Vector3(1, 1, 1);
            SwitchTileSelectedObject.GetComponent<SpriteRenderer>().sortingOrder = 11;
            SwitchTileSelectedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 12;
            SwitchTileSelectedObject.transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
            // IsChecking is released before the match check starts.
            GamePlayScriptCellConnect2.Instance.IsChecking = false;
            GamePlayScriptCellConnect2.Instance.CheckForMatchesNew(0, i, j, true);
            SwitchTileSelectedObject = null;
            GamePlayScriptCellConnect2.Instance.SaveBoard();
            UIButtonsScript.Instance.FadeInPowerUpTint(false);
            
            MakeCollidersBigger(false);
        }

        /// <summary>
        /// Sets the radius of every generated cell's CircleCollider2D to 0.5 when value is true and
        /// 0.25 when false, skipping cells without one. StartSwitchTile enlarges the colliders and
        /// AnimateCell shrinks them back.
        /// </summary>
        void MakeCollidersBigger(bool value)
        {
            for (int i = 0; i < GamePlayScriptCellConnect2.Instance.GeneratedCells.Count; i++)
            {
                for (int j = 0; j < GamePlayScriptCellConnect2.Instance.GeneratedCells[i].Count; j++)
                {
                    if(value)
                    {
                        if (GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].GetComponent<CircleCollider2D>() != null)
                            GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].GetComponent<CircleCollider2D>().radius = 0.5f;
                    }
                    else
                    {
                        if (GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].GetComponent<CircleCollider2D>() != null)
                            GamePlayScriptCellConnect2.Instance.GeneratedCells[i][j].GetComponent<CircleCollider2D>().radius = 0.25f;
                    }
                }
            }
        }
        /// <summary>
        /// Enters switch-tile mode with the select stage off. It tints the screen, shows the
        /// placeTileMsg1 popup and enlarges the cell colliders for tapping.
        /// </summary>
        public void StartSwitchTile()
        {
            UIButtonsScript.Instance.FadeInPowerUpTint(true);
            IsSwitchTileRunning = true;
            IsSwitchTileSelectRunning = false;
            PopUpScript.Instance.popUpType = PopUpKind.SwitchTileSelect;
            PopUpScript.Instance.TextToReplace = new string[] { };
            PopUpScript.Instance.TextToInsert = new string[] { };
            PopUpScript.Instance.DisplayPopUp("", "placeTileMsg1", 3, "0", false, true, false);
            MakeCollidersBigger(true);
        }

        /// <summary>
        /// Places a dropped option. The undo snapshots are saved before any cell is linked, so they
        /// hold the board and tray as they were before this placement.
        /// </summary>
        IEnumerator SetOptionInGrid(GameObject Option, List<GameObject> hittedBaseTiles)
        {
            GamePlayScriptCellConnect2.Instance.SaveUndoOptions();
            GamePlayScriptCellConnect2.Instance.SaveBoardForUndo();

            OptionScript os = Option.GetComponent<OptionScript>();
            SetOptionsIndexes = new List<GridIndex>();
            for (int i = 0; i < os.NumberOfCellsIncluded; i++)
            {
                // Links each option cell to the base tile found under it, pairing the two lists by
                // index.
                os.CellsIncluded[i].GetComponent<OptionCell>().LinkTheTilesToGrid(hittedBaseTiles[i]);
            }

            // Blocks new presses until the method ends, including across the tutorial waits below.
            IsSettingOption = true;
            SFX.Me.AudioPlaySFX(SFXType.DestinationTiles, false);
            if (Option.GetComponent<OptionScript>().MyRing != null)
            {
                Option.GetComponent<OptionScript>().MyRing.SetActive(false);
            }

            int indexremoved = os.IndexOfPosition;

            // Slots left of the used one shift right by one. For example, if slot 2 was used, the
            // option in slot 1 becomes slot 2 and the one in slot 0 becomes slot 1. If slot 0 was
            // used, nothing shifts.
            if (indexremoved > 0)
            {
                for (int i = indexremoved - 1; i >= 0; i--)
                {
                    if (i == 1)
                    {
                        GamePlayScriptCellConnect2.Instance.GeneratedOptions[i].GetComponent<OptionScript>().IndexOfPosition = 2;
                    }
                    else if (i == 0)
                    {
                        GamePlayScriptCellConnect2.Instance.GeneratedOptions[i].GetComponent<OptionScript>().IndexOfPosition = 1;
                    }
                    GamePlayScriptCellConnect2.Instance.GeneratedOptions[i + 1] = GamePlayScriptCellConnect2.Instance.GeneratedOptions[i];
                }
            }

            // Slot 0 is always left empty after a placement.
            GamePlayScriptCellConnect2.Instance.GeneratedOptions[0] = null;
            yield return new WaitForSeconds(0.07f);
            // Copies whatever SetOptionsIndexes holds after the linking into a separate list of
            // row/column pairs for the match check.
            List<GridIndex> IndexesPlaced = new List<GridIndex>();
            if (SetOptionsIndexes.Count > 0)
            {
                for (int i = 0; i < SetOptionsIndexes.Count; i++)
                {
                    IndexesPlaced.Add(new GridIndex(SetOptionsIndexes[i].Row, SetOptionsIndexes[i].Column));
                }
            }
            StartCoroutine(GamePlayScriptCellConnect2.Instance.CheckForMatchesNew(true, IndexesPlaced, 0, true));
           
            yield return new WaitForSeconds(0.15f);

            // The first tutorial placement moves the tutorial to the rotate step, with a popup and
            // the hand animation after short waits. The second placement ends the tutorial and
            // shows the banner.
            if (GUtilityForCellConnect2.Me.PProgress.IsTutorial && Option.name == "1_Option")
            {
                AnimateHand.Instance.TutorialState = "Rotate";
                AnimateHand.Instance.HandObj.SetActive(false);
                AnimateHand.Instance.Disable();
                yield return new WaitForSeconds(1.5f);
                PopUpScript.Instance.TextToReplace = new string[] { };
                PopUpScript.Instance.TextToInsert = new string[] { };
                PopUpScript.Instance.DisplayPopUp("", "helpMsg03", 10, "0", false, false, false);
                yield return new WaitForSeconds(1f);
                GamePlayScriptCellConnect2.Instance.CurrentState = TutorialStates.PlacedOne;
                AnimateHand.Instance.TutorialState = "Rotate";
                AnimateHand.Instance.Animate();
                GamePlayScriptCellConnect2.Instance.EnableAlphaOnCells();
            }
            else if (GUtilityForCellConnect2.Me.PProgress.IsTutorial && Option.name == "2_Option")
            {
                AnimateHand.Instance.TutorialState = "Placed2";
                GamePlayScriptCellConnect2.Instance.CurrentState = TutorialStates.TutorialFinished;
                AnimateHand.Instance.HandObj.SetActive(false);
                yield return new WaitForSeconds(1.5f);
                PopUpScript.Instance.TextToReplace = new string[] { };
                PopUpScript.Instance.TextToInsert = new string[] { };
                PopUpScript.Instance.DisplayPopUp("", "helpEnd", 10, "0", false, false, false);
                GUtility.Me.ShowBannerGame();
            }

            // The option is destroyed and one new option is requested only after any tutorial
            // waits, and then input is unblocked.
            SetOptionsIndexes = new List<GridIndex>();
            Destroy(Option);
            OptionsManager.Instance.GenerateOptionSetsOnlyOne();
            IsSettingOption = false;
        }

        /// <summary>
        /// Sets each included cell's sprite to order 20 when held or 15 when in the tray. The
        /// cell's first child gets one more than that, so it draws above the cell.
        /// </summary>
        void MakeOptionLayerHigher(OptionScript opS, bool make)
        {
            if (make)
            {
                foreach (GameObject item in opS.CellsIncluded)
                {
                    if (item != null)
                    {
                        item.GetComponent<SpriteRenderer>().sortingOrder = 20;
                        item.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 21;
                        item.transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
                    }
                }
            }
            else
            {
                foreach (GameObject item in opS.CellsIncluded)
                {
                    if (item != null)
                    {
                        item.GetComponent<SpriteRenderer>().sortingOrder = 15;
                        item.transform.GetChild(0).GetComponent<SetSortingOrder>().SortingOrder = 16;
                        item.transform.GetChild(0).GetComponent<SetSortingOrder>().SetOrder();
                    }
                }
            }
        }

        /// <summary>
        /// Polls every 0.5 s until tile joining finishes, then requests one new option.
        /// </summary>
        IEnumerator CheckIfJoiningCompletedAndThenGenerate()
        {
            while (GamePlayScriptCellConnect2.Instance.IsJoiningTiles)
            {
                yield return new WaitForSeconds(0.5f);
            }

            OptionsManager.Instance.GenerateOptionSetsOnlyOne();
        }

        /// <summary>
        /// Returns an option to its tray slot with its normal sorting and ring. It does nothing for
        /// null.
        /// </summary>
        void SendBackOption(GameObject Option)
        {
            if (Option == null) return;
            MakeOptionLayerHigher(Option.GetComponent<OptionScript>(), false);

            if (Option.GetComponent<OptionScript>().MyRing != null)
            {
                Option.GetComponent<OptionScript>().MyRing.SetActive(true);
            }

            // Tweens over 0.1 s to the slot for IndexOfPosition, choosing the Extreme or Classic
            // position table by the current mode.
            iTween.MoveTo(Option, (GUtilityForCellConnect2.Me.CurrentGamePlayMode == GamePlayModes.Extreme)? DragAndMatchScript.Instance.ExtremeOptionPositions[Option.GetComponent<OptionScript>().IndexOfPosition] : DragAndMatchScript.Instance.ClassicOptionPositions[Option.GetComponent<OptionScript>().IndexOfPosition], 0.1f);
            iTween.ScaleTo(Option, new Vector3(1, 1, 1) * scaleMultiPlier, 0.1f);
            SetOptionsIndexes = new List<GridIndex>();
        }              
    }
    
    /// <summary>
    /// A row and column pair on the board grid. Being a struct, it is copied whenever it is
    /// assigned.
    /// </summary>
    public struct GridIndex
    {
        public int Row;
        public int Column;

        public GridIndex(int row,int column)
        {
            Row = row;
            Column = column;
        }
    }
}
