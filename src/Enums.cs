/// <summary>
/// Game modes. Classic = 0 and Challenge (extreme) = 1 follow the order of PlayerPrefrence.Modes;
/// the weekly event modes Brawl1..Brawl5 are 4..8 (GameModesHandler checks 4 &lt;= mode &lt; 9).
/// </summary>
public enum GameModes
{
    Classic = 0,
    Challenge = 1,
    CellConnect2 = 2,
    MPACAMTT = 3,
    Brawl1 = 4,
    Brawl2 = 5,
    Brawl3 = 6,
    Brawl4 = 7,
    Brawl5 = 8,
    Brawl6 = 9
}

/// <summary>
/// The screen or popup currently shown (GUtility.CurMenu).
/// </summary>
public enum Menus
{
    MainMenu,
    GamePlay,
    GameOver,
    Store,
    Settings,
    Localizations,
    RateMePopup,
    RewardPopup,
    RestartGamePopup,
    ExtremeModePopup,
    TutorialEndPopup,
    DecoratingSpreeTutorial,
    CellConnect2GamePlay,
    RemoveTilePower,
    UndoPower,
    Tutorial
}

/// <summary>
/// Where the game is (GUtility.GameStatus).
/// </summary>
public enum GamePlayState
{
    MainMenu,
    Gameplay,
    Gameover,
    Tutorial
}

/// <summary>
/// What the custom message popup that is up was shown for; its answer is handled by this.
/// </summary>
public enum AlertType
{
    None,
    BoardUpdate,
    InAppWindow,
    NotEnoughCoin,
    Continue4Power
}

/// <summary>
/// What sent the player to the store.
/// </summary>
public enum StoreOrigan
{
    None,
    BetScreen,
    UnlockExtreme,
    UndoPower,
    RemoveTilePower
}

/// <summary>
/// Buttons of the custom message popup: OK alone, or Yes and No.
/// </summary>
public enum MessageButtonStyle
{
    OK,
    YesNo
}

/// <summary>
/// Seat of the player in a two-player room; InRoomAs1st equals Model.TileStatus.User1st,
/// because MenuOptions compares the two as ints.
/// </summary>
public enum PlayerStates
{
    None = 0,
    InRoomAs1st = 4
}
