/// <summary>
/// Identifiers for tracked user actions, covering battle handling, game starts, screens, social
/// login and sharing, invitation channels, name edits and result-screen choices.
/// </summary>
public enum ZENVINIATrackingType {
	PlayBattle,
	PokeBattle,
	CancelBattle,
	StartNewGame,
	Ranking,
	Profile,
	Refresh,
	LoginToFB,
	ShareOnFB,
	/// <summary>
	/// The StartWith members tell apart whether a game starts with a friend, a random opponent or
	/// an invite.
	/// </summary>
	StartWithFriend,
	StartWithRandom,
	StartWithInvite,
	InviteTweet,
	InviteFB,
	IviteWhatsapp,
	InviteSMS,
	InviteMail,
	InviteCopy,
    EditName,
    LoginFBProfile,
    LogoutFBProfile,
    ResultScreenRematch,
    ResultScreenNotNow,
    NotificationTappedInGame
}
