/*
 * Drives one board cell: it draws the value as a colored cell with text or an icon, takes taps,
 * and plays value-based bonuses. A tap that passes IsBack goes to BoardBehaviour.OnTileSelected.
 * SetValue runs SetStatus (visibility and Tile.Status), then UpdateValueText (colors, text or
 * icon), then an optional stamp animation, then the bonus checks. A plain bonus runs GiveBonus,
 * which waits 1 s and counts the text up with iTween. OnITweenCompleted then flies the cell away,
 * clears it and calls ChangeScore 0.5 s later. isCounting blocks input from the start of GiveBonus
 * until the count-up finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Model;

public class TileBehaviour : MonoBehaviour
{
    [SerializeField]
    public SpriteRenderer emptyCell;
    [SerializeField]
    public SpriteRenderer shadowCellBorder;
    [SerializeField]
    public SpriteRenderer cell;
    [SerializeField]
    public SpriteRenderer icon;

    [Space(5)]	public Transform graphicsTransform;

    public Tile Tile;
    public TextMesh TextM;
    public exSpriteFont E2DText;
    public GameObject BlockingOverlay;

    [NonSerialized]
    [Space(5)]
    public int CurrentValue;

    [NonSerialized]
    public ColorInfo CellCInfo;

    Material obJMat;
    /// <summary>
    /// Passed to AddInScore. It stays Filled until a finished count-up copies the tile's status
    /// into it.
    /// </summary>
    TileStatus ts = TileStatus.Filled;
    /// <summary>
    /// Target of the fly effect and star burst. It is only set in single player, so in multiplayer
    /// it stays at the origin.
    /// </summary>
    Vector3 brustDest = Vector3.zero;
    bool isMPEvent;

    bool isCounting;
    bool isAddScroe;
    int scoreToAdd;
    Sprite defaultCellSprite;

    private static int lastSoundIndex = -1;

    /// <summary>
    /// Sets the empty-cell color from the current mode and caches the cell's starting sprite.
    /// </summary>
    public void Init()
    {
        emptyCell.color = GUtility.Me.CurEMode.BlankCellColor;
        defaultCellSprite = cell.sprite;
    }

    #region  events
    private void OnMouseDown()
    {
        if (IsBack()) {
            return;
        }
        // Non-obstacle cells hide their shadow border while pressed and restore it on release,
        // which makes a pressed look.
        if (Tile.Status != TileStatus.Obstacle) {
            shadowCellBorder.enabled = false;
        }
    }

    private void OnMouseUp()
    {
        if (IsBack()) {
            return;
        }
        if (Tile.Status != TileStatus.Obstacle) {
            shadowCellBorder.enabled = true;
        }
        isMPEvent = true;
        BoardBehaviour.Me.OnTileSelected (this,isMPEvent);
    }

    private bool IsBack()
    {
        bool returnVal = false;
        // Taps are rejected off the "Game Play" layer, during a bonus count-up, while the board is
        // moving, or while multiplayer pauses the game.
        if (!IxlaVel.Gaming.Engine.GameEngine.CurrentLayer.Equals ("Game Play") ||isCounting||BoardBehaviour.Me.IsMoving||BoardBehaviour.Me.IsPausedByMP) {
            returnVal = true;
        }

        // In single player a bot blocks every tap. In multiplayer it only blocks taps during the
        // bot's turn.
        if (!GUtility.Me.CurEMode.IsMultiplyer) {
            if (GUtility.Me.IsBotPlay) {
                returnVal = true;
            }
        } else {
            if (GUtility.Me.IsBotPlay && BoardBehaviour.Me.IsBotTurn) {
                returnVal = true;
            }
        }

        return returnVal;
    }
    #endregion

    public void SetMaterial()
    {
        SetValue(0);
    }

    /// <summary>
    /// -1 makes an obstacle and hides the graphics, and 0 makes a free cell. Any other value,
    /// including ones below -1, makes a filled cell.
    /// </summary>
    public void SetStatus(int value)
    {
        // Set tile as blank
        if(value == -1)
        {
            graphicsTransform.gameObject.SetActive(false);
            Tile.Status = TileStatus.Obstacle;// Obstacle
        }
        else if(value == 0)
        {
            graphicsTransform.gameObject.SetActive(true);
            Tile.Status = TileStatus.Free;// Free
        }
        else
        {
            graphicsTransform.gameObject.SetActive(true);
            Tile.Status = TileStatus.Filled;// Filled
        }
        
    }

    public string ValueToString()
    {
        return CurrentValue.ToString();
    }

    private void UpdateValueText(int value)
    {
        CellCInfo = GetCellColor(value);

        // If the mode has an icon for this value, the icon replaces the number text.
        if (GUtility.Me.CurEMode.ValuesIcons.ContainsKey(value))
        {

            Sprite sp = GUtility.Me.CurEMode.ValuesIcons[value];
            if (icon.sprite != sp)
            {
                icon.sprite = GUtility.Me.CurEMode.ValuesIcons[value];

            }

            icon.enabled = true;
            bTween.instance.ColorTo(cell, CellCInfo.BG, .2f,bTween.eLoopType.None,Ease.Linear,true);
            bTween.instance.ColorTo(shadowCellBorder, CellCInfo.CellShadow, .2f,bTween.eLoopType.None,Ease.Linear,true);

            TextM.gameObject.SetActive(false);

        }
        else
        {
            bTween.instance.ColorTo(cell, CellCInfo.BG,.2f,bTween.eLoopType.None,Ease.Linear,true); 
            bTween.instance.ColorTo(shadowCellBorder, CellCInfo.CellShadow,.2f,bTween.eLoopType.None,Ease.Linear,true);

            icon.enabled = false;
            TextM.transform.localPosition = CellCInfo.Pos;
            // Zero and negative values show no number.
            if(value <= 0)
            {
                if(TextM.gameObject.activeSelf)
                {
                    TextM.gameObject.SetActive(false);
                }
                TextM.text = string.Empty;
            }
            else
            {
                if(!TextM.gameObject.activeSelf)
                {
                    TextM.gameObject.SetActive(true);
                }
                TextM.text = value.ToString();
            }
            
            TextM.color = CellCInfo.Text;
            TextM.characterSize = CellCInfo.CharacterSize;
        }
    }

    /// <summary>
    /// Returns true when value equals a bonus threshold and differs from the value the cell already
    /// held. For example, setting a threshold value twice only triggers the bonus the first time.
    /// With isStamp and a positive value, the cell pops in from scale 0 over 0.2 s and a sound
    /// plays 0.1 s later.
    /// </summary>
    public bool SetValue(int value, bool isStamp=false)
    {
        bool hasBonus = false;

        SetStatus(value); 

        UpdateValueText(value);

        if (value > 0 && isStamp) {
            if (!icon.enabled) {
                // The running tween is stopped before the new one is registered, so two scale
                // tweens do not fight over the same transform.
                bTween.instance.Stop (graphicsTransform.gameObject);
                int tweenId = bTween.instance.ScaleFrom (graphicsTransform, new Vector3 (0, 0, 1), .2f, bTween.eLoopType.None, Ease.Linear, true);
                bTween.instance.RegisterID (graphicsTransform.gameObject, tweenId);
            } else {
                bTween.instance.Stop (icon.gameObject);
                int tweenId = bTween.instance.ScaleFrom (icon.transform, new Vector3 (0, 0, 1), .2f, bTween.eLoopType.None, Ease.Linear, true);
                bTween.instance.RegisterID (icon.gameObject, tweenId);
            }
            Invoke("PlayStampSound",.1f);
        }

        for (int i = 0; i < GUtility.Me.CurEMode.Bonuses.Count; i++) {
            // CurrentValue still holds the previous value here because it is only assigned after
            // the loop.
            if (value == GUtility.Me.CurEMode.Bonuses [i].BonusAt && CurrentValue != value) {
                hasBonus = true;
                switch (GUtility.Me.CurEMode.Bonuses [i].BonusEffect) {
                    case BonusSetting.eBonusEffect.None:
                        StartCoroutine (GiveBonus (GUtility.Me.CurEMode.Bonuses [i].BonusAt, GUtility.Me.CurEMode.Bonuses [i].BonusValue));
                        break;
                    case BonusSetting.eBonusEffect.InsertOtherValue:
                        // The recursive call can chain into another bonus when EffectParam is
                        // itself a threshold. It leaves CurrentValue equal to the new value, so
                        // later iterations do not match it again.
                        value = GUtility.Me.CurEMode.Bonuses [i].EffectParam;
                        SetValue (value); 
                        break;
                    case BonusSetting.eBonusEffect.ClearNeighbours:
						// Awards BonusValue immediately, resets every filled neighbour to 0, plays
						// an explosion, and clears this cell through a recursive SetValue(0).
						CustomParticlesHandler.instance.CheckForCoinGain(GUtility.Me.Score,GUtility.Me.CurEMode.Bonuses [i].BonusValue,GUtility.Me.CurEMode.ScoreBonusAtEvery,this.transform.position);
                        MenuOptions.Me.AddInScore(GUtility.Me.CurEMode.Bonuses [i].BonusValue,ts);

                        IEnumerable<Tile> tiles = this.Tile.FilledNeighbours;
                        BoardBehaviour.Me.SetTilesValues (tiles, 0);

						CustomParticlesHandler.instance.PlayUnityParticles (CustomParticlesHandler.instance.explosionParticles, this.transform.position, -1f);
                        value = 0;
                        SetValue (value); 
                        break;
                }
            }
        }

        // After a plain bonus this is the threshold value. The count-up later resets it through
        // SetValue(0).
        CurrentValue = value;

        
        return hasBonus;
    }

    IEnumerator GiveBonus(int valFrom, int valTo)
    {
        isCounting = true;

        // The one-second pause lets the new value show before the count-up starts. isCounting
        // keeps taps out for the whole time.
        yield return StartCoroutine(IxlaVel.Gaming.Engine.GameEngine.Wait(1f));
        scoreToAdd = valTo;
        Singleton<SFX>.Me.AudioPlaySFX (SFXType.Effect256, false);

        //Animate to our bonus
        iTween.ValueTo(gameObject, iTween.Hash(
                        "from", valFrom,
                        "to", valTo,
                        "time", 0.5f,
                        "onupdate", "OnITweenUpdate",
                        "oncomplete", "OnITweenCompleted")
        );

    }

    // engine function called via reflection
    void OnITweenUpdate(float value)
    {
        if (!TextM.gameObject.activeSelf) {
            TextM.gameObject.SetActive (true);
        }
        // The tweened float is truncated. The text turns on even when the cell normally shows an
        // icon.
        TextM.text = ((int)value).ToString();
    }

    // engine function called via reflection
    void OnITweenCompleted()
    {
        // Only single player records the status and destination and marks the score to be added in
        // ChangeScore.
        if (!GUtility.Me.CurEMode.IsMultiplyer) {
            ts = this.Tile.Status;
            brustDest = MenuOptions.Me.Score.transform.position;
            isAddScroe = true;
        }

        // The move object is taken before SetValue(0) clears the cell.
        GameObject g = BoardBehaviour.Me.GetMoveObj (this);

        SetValue(0);

        GUtility.Me.ChangeCam (g, BoardBehaviour.Me.GPCam, BoardBehaviour.Me.HUDCam);
        GUtility.Me.FlyObjectEffect(g,brustDest);

        isCounting = false;
		CustomParticlesHandler.instance.CheckForCoinGain(GUtility.Me.Score,scoreToAdd,GUtility.Me.CurEMode.ScoreBonusAtEvery,this.transform.position);
		// The score is added 0.5 s after the fly effect starts.
		Invoke ("ChangeScore",.5f);
    }

    void ChangeScore()
    {
        if (isAddScroe) {
            MenuOptions.Me.AddInScore (scoreToAdd, ts);
        }
        // Cleared so a later ChangeScore without a new bonus adds nothing.
        scoreToAdd = 0;
        GUtility.Me.CreateStartBurst (brustDest);
    }
    void PlayStampSound()
    {
        Singleton<SFX>.Me.AudioPlaySFX (SFXType.NumberAppearOnBoard, false);
    }

    public void StartBlockinAnimation(){
        BlockingOverlay.SetActive (true);
        bTween.instance.Stop (this.graphicsTransform.gameObject);
        // Pulses between the current scale and 1.2 while the blocking overlay is visible.
        int tweenId = bTween.instance.ScaleTo (graphicsTransform,new Vector3(1.2f,1.2f,1),.2f,bTween.eLoopType.PingPong,Ease.Linear,true);
        bTween.instance.RegisterID (graphicsTransform.gameObject, tweenId);
    }

    public void StopBlockinAnimation(){
        BlockingOverlay.SetActive (false);
        bTween.instance.Stop (this.graphicsTransform.gameObject);
        // Settles back to scale 1 over 0.25 s.
        int tweenId = bTween.instance.ScaleTo (graphicsTransform,new Vector3(1f,1f,1),.25f,bTween.eLoopType.None,Ease.Linear,true);
        bTween.instance.RegisterID (graphicsTransform.gameObject, tweenId);
    }
    /// <summary>
    /// Scans from the end and returns the last entry whose CellValue is not above value. With
    /// ascending thresholds 0, 2, 8 and value 5, it returns the entry for 2. A value below every
    /// threshold falls back to the last entry, and an empty list throws at Count-1.
    /// </summary>
    public ColorInfo GetCellColor(int value)
    {
        List<ColorInfo> CellColors = GUtility.Me.CurEMode.CellColors;
        ColorInfo cInfo = CellColors[CellColors.Count-1];

        for(int i = CellColors.Count-1; i >= 0; i--)
        {
            if (value >= CellColors[i].CellValue)
            {
                cInfo = CellColors[i];
                break;
            }
        }
        return cInfo;
    }
}
