using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerPrefrence {
	
	[HideInInspector]
	public int lastLoadedWeek;
	
	public string UserLang;
	//if false then voice is on
	public bool IsMute = false;
	//if false then the game play music is on
	public bool IsMuteBackgroundMusic = false;

	//if we download the game from market we save game data by this line
	public bool IsDownloaded;

	public bool IsTutorial = true;
	public float AppVersion;

	/// <summary>
	/// Field initializers run before the constructor, so the value SetDefault assigns is the one
	/// that counts, and both should be changed together.
	/// </summary>
	public int Coins = 200; //initialized with 200 default coins


	public bool IsRemoveAds = false;

	public bool IsExtremeModePurchased = true;
	
	public List<Achievement> Achievements = new List<Achievement>();
	
	public List<Mode> Modes = new List<Mode>();

	public bool IsNeverReview = false;
	public bool IsRated = false;

	public DateTime LastFBShare;
	public DateTime LastFBPage;
	public DateTime LastTwitterShare;
	public DateTime LastOtherShare;
	
	public DateTime LastVideoReward;


	public bool IsAppLikedOnFacebook;

	public bool IsAppFollowedOnTwitter;

	public bool IsReplayKitOn;

	public FBUser MyFBInfo;

	public int GamePlayed;

	public int MPWins;

	/// <summary>
	/// This will set default values
	/// </summary>
	public PlayerPrefrence() {
		// Every new instance starts from the values SetDefault assigns, and SetDefault can also be
		// called later to reset an existing object.
		SetDefault();
	}

	/// <summary>
	/// Actual function of default set up
	/// </summary>
	public void SetDefault() {
		UserLang = SystemLanguage.English.ToString();
		IsMute = false;
		IsDownloaded = false;
		IsTutorial = true;
		IsNeverReview = false;
		IsRated = false;
		AppVersion = 3.0f;
		Coins = 200;
		IsRemoveAds = false;
		IsExtremeModePurchased = true;
		// Every share and reward time starts from this same fixed past time.
		LastFBShare = DateTime.Parse("1-Aug-2015 12:00:00", System.Globalization.CultureInfo.InvariantCulture);//default
		LastFBPage = DateTime.Parse("1-Aug-2015 12:00:00", System.Globalization.CultureInfo.InvariantCulture);//default
		LastTwitterShare = DateTime.Parse("1-Aug-2015 12:00:00", System.Globalization.CultureInfo.InvariantCulture);//default
		LastOtherShare = DateTime.Parse("1-Aug-2015 12:00:00", System.Globalization.CultureInfo.InvariantCulture);//default
		LastVideoReward = DateTime.Parse("1-Aug-2015 12:00:00", System.Globalization.CultureInfo.InvariantCulture);//default
		MyFBInfo = new FBUser ();
		IsAppLikedOnFacebook = false;
		IsAppFollowedOnTwitter = false;
		IsReplayKitOn = false;
	}
}
