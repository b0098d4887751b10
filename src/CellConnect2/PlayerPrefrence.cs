using System;
using System.Collections.Generic;

namespace CellConnect2
{
    /// <summary>
    /// This game's saved progress, written by GUtilityForCellConnect2 under the key "Config". Lists
    /// start empty because the XML reader adds the stored entries to them.
    /// </summary>
    [Serializable]
    public class PlayerPrefrence
    {
        public bool IsTutorial = true;
        public bool IsPowerHelpPopUpCalled;

        public int BestScoreClassic;
        public int BestScoreExtreme;
        public int SavedClassicScore;
        public int SavedExtremeScore;

        /// <summary>
        /// Board rows of colour indexes, -1 for an empty cell; empty when no game is saved.
        /// </summary>
        public List<List<int>> SavedBoardClassic = new List<List<int>>();
        public List<List<int>> SavedBoardExtreme = new List<List<int>>();

        /// <summary>
        /// The three tray pieces of the saved game, one entry per tray slot.
        /// </summary>
        public List<OptionProperties> OptionsForClassic = new List<OptionProperties>();
        public List<OptionProperties> OptionsForExtreme = new List<OptionProperties>();

        public int CurrentFiveTileCostClassic = 50;
        public int CurrentSwitchTileClassic = 250;
        public int CurrentOptionCostClassic = 50;
        public int CurrentUndoCostClassic = 50;

        public int CurrentTenTileCostExtreme = 50;
        public int CurrentSwitchTileExtreme = 250;
        public int CurrentOptionCostExtreme = 50;
        public int CurrentUndoCostExtreme = 50;
    }
}
