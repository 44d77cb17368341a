/*
 * Makes up the next squad and labels its slots: any current active squad is first passed to
 * SoldierStorage.MoveActiveSoldiersToLiving, then up to three soldiers not marked dead are taken
 * in order from livingSoldiers, removed from that list and stored as activeSoldiers. Slots
 * Soldier1 to Soldier3 then show each one's name and rank. Showing and hiding switch the whole
 * object tree on or off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>The squad screen: makes up the next mission's squad and shows its names and ranks.</summary>
public class SquadLogic : MonoBehaviour
{
	const int squadSize = 3;

	public void ReInitSquadMenuData()
	{
		// Skipped while activeSoldiers is still null, as before the first squad is made.
		if (SoldierStorage.activeSoldiers != null)
		{
			SoldierStorage.MoveActiveSoldiersToLiving();
		}

		List<SoldierStorage.SoldierData> squad = new List<SoldierStorage.SoldierData>();
		foreach (SoldierStorage.SoldierData soldier in SoldierStorage.livingSoldiers)
		{
			if (squad.Count == squadSize)
			{
				break;
			}
			if (!soldier.isDead)
			{
				squad.Add(soldier);
			}
		}
		// Removal waits until the first loop has finished enumerating livingSoldiers.
		foreach (SoldierStorage.SoldierData soldier in squad)
		{
			SoldierStorage.livingSoldiers.Remove(soldier);
		}
		SoldierStorage.activeSoldiers = squad.ToArray();

		for (int i = 0; i < squadSize; i++)
		{
			Transform slot = transform.Find("Soldier" + (i + 1));
			// With only two soldiers picked, Soldier3 gets empty name and rank texts.
			bool hasSoldier = i < squad.Count;
			slot.Find("NameText").GetComponent<SpriteText>().Text = hasSoldier ? squad[i].name : "";
			slot.Find("RankText").GetComponent<SpriteText>().Text = hasSoldier ? SoldierStorage.GetRank(squad[i].xp).ToString() : "";
		}
	}

	public void Show3Dand2DObjects()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void ResetToHiddenState(bool useAnimation)
	{
		gameObject.SetActiveRecursively(false);
	}

	public bool BackButton()
	{
		return true;
	}
}
