using System.Collections.Generic;
using System.Linq;

/// <summary>The player's soldiers: the living ones, the squad on a mission and the fallen (evacuated) ones.</summary>
public static class SoldierStorage
{
	public class SoldierData
	{
		public int id;
		public string name;
		public int xp;
		public bool isDead;
	}

	public enum SoldierRanks
	{
		Rookie,
		Private,
		Corporal,
		Sergeant,
		Lieutenant,
		Captain,
		Major,
		Colonel,
		General
	}

	public static List<SoldierData> livingSoldiers = new List<SoldierData>();
	public static SoldierData[] activeSoldiers;
	public static List<SoldierData> evacuatedSoldiers = new List<SoldierData>();
	public static int nextSoldierId;

	/// <summary>The highest rank whose XP threshold the soldier has reached.</summary>
	public static SoldierRanks GetRank(int xp)
	{
		SoldierRanks rank = SoldierRanks.Rookie;
		for (int i = 0; i < GameSettings.rankXpThresholds.Length; i++)
		{
			if (GameSettings.rankXpThresholds[i] <= xp)
			{
				rank = (SoldierRanks)i;
			}
		}
		return rank;
	}

	/// <summary>Ends the mission: survivors are living, the fallen evacuated, and no squad is left.</summary>
	public static void MoveActiveSoldiersToLiving()
	{
		if (activeSoldiers == null)
		{
			return;
		}

		// The squad may or may not still be listed among the living; either way each ends up in one list.
		foreach (SoldierData soldier in activeSoldiers)
		{
			if (soldier.isDead)
			{
				livingSoldiers.Remove(soldier);
				evacuatedSoldiers.Add(soldier);
			}
			else if (!livingSoldiers.Contains(soldier))
			{
				livingSoldiers.Add(soldier);
			}
		}
		activeSoldiers = null;
	}

	public static void ResurrectEvacuatedSoldier(int id)
	{
		SoldierData soldier = evacuatedSoldiers.First(evacuated => evacuated.id == id);
		evacuatedSoldiers.Remove(soldier);
		soldier.isDead = false;
		livingSoldiers.Add(soldier);
	}

	public static SoldierData AddSoldier(string name)
	{
		SoldierData soldier = new SoldierData { id = nextSoldierId++, name = name };
		livingSoldiers.Add(soldier);
		return soldier;
	}
}
