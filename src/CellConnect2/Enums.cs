namespace CellConnect2
{
    /// <summary>
    /// The screens of this game; TweenObject elements belong to one of them and
    /// GUtilityForCellConnect2.ActiveScreen holds the one shown.
    /// </summary>
    public enum ScreenType
    {
        MainMenuScreen,
        SettingsScreen,
        StoreScreen,
        CharacterSelectionScreen,
        GameOverScreen,
        GamePlay,
        MultiPlayer,
        Localization,
        GetFreeCoins,
        CommonScreen,
        GamePlaySettings,
        Popup
    }

    /// <summary>
    /// None until a board is built; CreateNewGrid sets GamePlay.
    /// </summary>
    public enum GameStates
    {
        None,
        GamePlay
    }

    /// <summary>
    /// Kind of the popup shown by PopUpScript; None is the value when no popup is shown.
    /// </summary>
    public enum PopUpKind
    {
        None,
        Normal,
        GameOverPopUp,
        PowerUpHelp,
        SwitchTileSelect,
        SwitchTilePlace,
        PowerUpMinusFive,
        PowerUpNewOptions,
        PowerUpUndo,
        SwitchTile,
        PurchaseFailed
    }

    /// <summary>
    /// Steps of the first-play tutorial. First and None are the same step: the board starts there,
    /// StartTutorial shows the first message in it and closing that message moves on.
    /// </summary>
    public enum TutorialStates
    {
        None = 0,
        First = None,
        MessageSecondDone,
        PlacedOne,
        RotatedSecondOption,
        TutorialFinished
    }

    public enum TweenType
    {
        TweenFromLeft,
        TweenFromRight,
        TweenFromTop,
        TweenFromBottom,
        TweenScale
    }

    /// <summary>
    /// None is the value before a mode is chosen and plays as Classic.
    /// </summary>
    public enum GamePlayModes
    {
        None,
        Classic,
        Extreme
    }

    /// <summary>
    /// A board cell and the number on it, as collected by the match scan.
    /// </summary>
    public struct GridIndexNew
    {
        public int Row;
        public int Column;
        public int value;
    }
}
