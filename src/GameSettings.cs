/*
 * Gathers the game's tuning values as public static fields, plus two helper methods. The fields
 * are not constants, so a change made at run time is seen by every later reader.
 */
using System;
using UnityEngine;

/// <summary>Every tunable of the game in one place.</summary>
public static class GameSettings
{
	public static float airDropYValue = 10f;
	public static float audioEffectVolume = 1f;
	/// <summary>
	/// Scenes registers Level(0) under this name.
	/// </summary>
	public static string bootCampSceneName = "BootCamp";
	public static string mainMenuSceneName = "MainMenuNew";
	public static int firstTimeBonus = 500;
	public static int camoCommandPointsBonusValue = 200;
	public static int resurrectionPriceInMedals = 3;

	/// <summary>
	/// Command points for CP packages 1 to 5; IAPagent credits package k with value k.
	/// </summary>
	public static int realMoneyMenuCommandPoints1 = 5000;
	public static int realMoneyMenuCommandPoints2 = 12000;
	public static int realMoneyMenuCommandPoints3 = 30000;
	public static int realMoneyMenuCommandPoints4 = 70000;
	public static int realMoneyMenuCommandPoints5 = 150000;

	/// <summary>
	/// Medals for medal packages 1 to 5, credited the same way.
	/// </summary>
	public static int realMoneyMenuMedals1 = 5;
	public static int realMoneyMenuMedals2 = 12;
	public static int realMoneyMenuMedals3 = 30;
	public static int realMoneyMenuMedals4 = 70;
	public static int realMoneyMenuMedals5 = 150;

	/// <summary>
	/// Opening balances of CommandPoints and DogTags, read when those classes first initialise.
	/// </summary>
	public static int startCommandPoints = 2000;
	public static int startDogTags = 5;
	public static int maxSoldierCount = 5;
	public static float paratrooperStepHeight = 2f;

	/// <summary>XP needed for each SoldierStorage.SoldierRanks value, in rank order.</summary>
	public static int[] rankXpThresholds = { 0, 100, 300, 600, 1000, 1500, 2200, 3000, 4000 };

	public static string[] startingSoldierNames = { "Miller", "Jackson", "Ortiz" };

	private static readonly string[] lowEndDeviceModels = { "iPhone3,1", "iPhone2,1", "iPod4,1" };

	/// <summary>Command points a completed mission of that type earns.</summary>
	public static int GetCommandPointsValue(CommandPoints.CommandPointsType type)
	{
		// Any other value, such as an out-of-range cast, earns 0.
		switch (type)
		{
			case CommandPoints.CommandPointsType.PrimaryMission:
				return 1000;
			case CommandPoints.CommandPointsType.SecondaryMission:
				return 500;
			default:
				return 0;
		}
	}

	public static bool IsLowiPhoneGeneration()
	{
		// Requires an exact, case-sensitive match of the device model against the listed
		// identifiers.
		return Array.IndexOf(lowEndDeviceModels, SystemInfo.deviceModel) >= 0;
	}
}
