/*
 * Shared key strings for saved player settings, so every write and read of a setting uses the same
 * key. Each constant has a distinct value, so no two settings share storage.
 */
using UnityEngine;

public class Keys {
	
	public const string MaxLevelCompleded 	= "mlc";
	public const string AllStarsString 		= "ass";
	/// <summary>
	/// GameCurrency reads this key with PlayerPrefs.GetInt, which returns 0 when the key is
	/// missing, so a new player sees 0.
	/// </summary>
	public const string Currency 			= "cur";
	public const string LevelStars 			= "lsta";
	public const string LevelScore 			= "lsco";
	public const string UserRated 			= "urgm";
	public const string MainScreenCount 	= "msc";
	public const string GameOverCount 		= "goc";
	public const string PressedBoost		= "prsbost";
	public const string StartSet			= "strted";
	public const string ShowObjectivesFinger= "objfinger";
	public const string DidInstall			= "ddinst";
	public const string SpecialOfferActive	= "specof";
	/// <summary>
	/// Unlike the others, this value matches its constant name.
	/// </summary>
	public const string SwitchBallFirstTime	= "SwitchBallFirstTime";
	public const string LastGameWon			= "lstgmwn";
	public const string LastGiftLevel		= "giftlvl";
	public const string WinBringDown		= "winBringd";
	public const string InstallTime			= "instme";
	public const string SpecialOfferTime	= "offertime";
	public const string SpinTime			= "spintime";
	public const string NoAds				= "noads";
	public const string StartGameBoost		= "sgboost";

}
