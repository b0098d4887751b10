/// <summary>
/// Kinds of achievement, each named for the game or social action it counts.
/// </summary>
public enum ZENVINIAAchievementType {
	RandomBattlesOpened,
	RoundsPlayedWithFriends,
	RoundsWon,
	InvitedFriends,
	FacebookLogin,
	UnlockedFacebookExclusiveGift,
	PlayWithYourself,
	PlayInvitedGame
}
