/*
 * Holds the current level's results in static fields that stay readable after the level ends.
 * Clear zeroes them and RecordSoldierRanksInLevelStart snapshots the squad's ranks, in that order,
 * when a level starts. The getters only read the fields.
 */
using System.Linq;

/// <summary>The results of the level being played.</summary>
public static class LevelStatics
{
	public static bool isMissionPlayedSuccessfully;
	public static int levelStars;
	public static int successfulPrimaryMissionCount;
	public static int successfulSecondaryMissionCount;
	/// <summary>
	/// Starts as an empty array rather than null, so readers can loop over it before any level has
	/// run.
	/// </summary>
	public static SoldierStorage.SoldierRanks[] soldierRanksInLevelStart = new SoldierStorage.SoldierRanks[0];

	public static int GetLevelStars()
	{
		return levelStars;
	}

	public static int GetSuccessfulPrimaryMissionCount()
	{
		return successfulPrimaryMissionCount;
	}

	public static int GetSuccessfulSecondaryMissionCount()
	{
		return successfulSecondaryMissionCount;
	}

	public static SoldierStorage.SoldierRanks[] GetSoldierRanksInLevelStart()
	{
		return soldierRanksInLevelStart;
	}

	public static void Clear()
	{
		isMissionPlayedSuccessfully = false;
		levelStars = 0;
		successfulPrimaryMissionCount = 0;
		successfulSecondaryMissionCount = 0;
		// A fresh empty array is assigned rather than the old one being emptied, since arrays
		// cannot shrink.
		soldierRanksInLevelStart = new SoldierStorage.SoldierRanks[0];
	}

	/// <summary>Keeps the squad's ranks at the level start, so the debrief can spot promotions.</summary>
	public static void RecordSoldierRanksInLevelStart()
	{
		// With no squad on a mission the snapshot is empty rather than null.
		if (SoldierStorage.activeSoldiers == null)
		{
			soldierRanksInLevelStart = new SoldierStorage.SoldierRanks[0];
		}
		else
		{
			// Entry i is the rank of activeSoldiers[i], so a later comparison must use the same
			// squad order.
			soldierRanksInLevelStart = SoldierStorage.activeSoldiers.Select(soldier => SoldierStorage.GetRank(soldier.xp)).ToArray();
		}
	}
}
