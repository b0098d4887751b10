/*
 * Holds one game mode's saved progress and its configuration. XML serialization stores only the
 * fields without XmlIgnore: scores, board data, undos, costs, match counts, PauseGameOverAfter,
 * Achievements, and ModeName, which is written as an XML attribute. The XmlIgnore fields are
 * configuration exposed to the Unity inspector. Both constructors run SetDefault, and Copy builds
 * a fresh Mode carrying only the name and the achievements.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mode : ICopy<Mode>
{
    [HideInInspector]public int Score = 0; //= current score at gameplay
    [HideInInspector]public int BestScore=0;//best score by gameover
    [HideInInspector]public bool IsPowerHelpShown = false;
    [HideInInspector]public string BoardData = string.Empty;
    [HideInInspector]public List<UndoData> Undos = new List<UndoData>();
    [HideInInspector]public int LastPowerCost = 0;
    [HideInInspector]public int LastUndoCost = 0;
    [HideInInspector]public int CoinAwarded = 0;

    [HideInInspector] public int MatchWon = 0;
    [HideInInspector] public int MatchLost = 0;
    [HideInInspector] public int ContiWon = 0;
    [HideInInspector] public int ContiLost = 0;

    [XmlAttribute("ModeName")]
    public GameModes ModeName;
    [XmlIgnore]public bool IsModeActive = false;
    [XmlIgnore]public bool HasDynamicBoard = false;

    #region MultiPlayerSetting
    [Space(10)]
    [XmlIgnore]public bool IsMultiplyer = false;
    [XmlIgnore]public MPCellGenrate MPNewCell;
    [Space(10)]
    [XmlIgnore]public MPTurnChnage ChangeTurnOn = MPTurnChnage.OnTimeNMove;
    /// <summary>
    /// Range only limits the inspector slider to 2..120; values assigned from code are not clamped.
    /// </summary>
    [Space(10)]
    [XmlIgnore][Range(2, 120)]public int TurnDuration = 10;
    [Space(10)]
    [XmlIgnore]public bool IsTimerWorkOnPreocess = false;
    [Space(10)]
    [XmlIgnore]public CellAccess MPCellToAccess;
    [XmlIgnore]public CellAccess MPCellToMearge;
    /// <summary>
    /// Unlike the other multiplayer settings this field has no XmlIgnore, so it is stored with the
    /// saved progress.
    /// </summary>
    [Range(5, 30)]public int PauseGameOverAfter = 10;
    #endregion
    #region gameplay Data
    [Space(10)]
    [XmlIgnore] public int Row;
    [XmlIgnore]public int Column;
    [XmlIgnore]public int FirstGenNumber;
    [Space(10)]
    [XmlIgnore]public int PowerClear = 0;
    [XmlIgnore]public int PowerCost = 0;
    [XmlIgnore]public int UndoCost = 0;
    [XmlIgnore]public int MaxUndoStep;
    [Space(10)]
    [XmlIgnore]public float CamSize = 0;
    [XmlIgnore]public Vector3 CamPosi = new Vector3(0, 0, 0);
    [XmlIgnore]public Color32 BGColor;
    [XmlIgnore]public Color32 CmnMenuBGColor;
    [Space(10)]
    [XmlIgnore]public int ScoreBonus = 0;
    [XmlIgnore]public int ScoreBonusAtEvery = 0;
    [XmlIgnore]public bool IsDifferantColor = true;

    [XmlIgnore]public List<BonusSetting> Bonuses;

    [Space(10)]
    [XmlIgnore]public List<int> TileToClear;
    [XmlIgnore]public List<GenrateableValue> ValueGen;

    #endregion

    [Space(10)]
    [XmlIgnore] public List<Leaderboard> Leaderboards;

    public List<Achievement> Achievements;
    [Space(10)]
    [XmlIgnore]public List<TileGSystem> TileGenSystem;
    [XmlIgnore]public List<TutorialFeed> TutorialValues;
    //ColorCustomize

    [XmlIgnore]public List<ColorInfo> CellColors;
    [XmlIgnore]public List<ColorInfo> CellColors2P;
    [XmlIgnore]public Color BlankCellColor;

    
    public Mode()
    {
        // XmlSerializer also calls this constructor before applying saved values, so every Mode
        // starts with CoinAwarded 1 and fresh Undos and Achievements lists.
        SetDefault();
    }

    public Mode(GameModes thisMode)
        : this()
    {
        // this() has already run SetDefault, so the name is set on top of the defaults.
        this.ModeName = thisMode;
        
    }

    #region ICopy<Mode> Members

    public Mode Copy()
    {
        Mode mode = new Mode();
        mode.ModeName = this.ModeName;
        // A new list holding the same Achievement references: adding or removing entries in the
        // copy leaves this Mode's list untouched, but edits to a shared Achievement show in both.
        // this.Achievements must be non-null.
        mode.Achievements = new List<Achievement>();
        mode.Achievements.AddRange(this.Achievements.ToArray());
       
        return mode;
    }

    #endregion

    public void SetDefault()
    {
        Score = 0;
        BestScore = 0;
        IsPowerHelpShown = false;
        BoardData = string.Empty;
        Undos = new List<UndoData>();
        LastPowerCost = 0;
        // SetDefault gives CoinAwarded 1, not the initializer's 0, and leaves LastUndoCost and the
        // match and streak counters unchanged.
        CoinAwarded = 1;
        Achievements = new List<Achievement>();
    }

    #region Nested Items - Like, HolesPositions, ObstacleSprite, ValuesIcons, AddonsPrefabs
    [XmlIgnore]public List<Vector2> HolesPositions;
    [XmlIgnore]public Sprite ObstacleSprite;
    [XmlIgnore]public SerializableDictionaries.IntSpriteDictionary ValuesIcons = new SerializableDictionaries.IntSpriteDictionary();

    [XmlIgnore]
    public List<Addon> AddonsPrefabs;

    [Serializable]
    public struct Addon
    {
        public GameObject prefab;
        public Vector3 position;
    }
    #endregion
}
