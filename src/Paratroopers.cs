/*
 * Counts the soldiers tagged "Soldier" in the scene against the game's limit and spawns the
 * paratrooper prefab above one of them. Each paratrooper is placed higher by yIncreaseFactor
 * steps, so several calls can stack drops.
 */
using UnityEngine;

/// <summary>On "Features": counts the soldiers and drops a paratrooper above the squad.</summary>
public class Paratroopers : MonoBehaviour
{
	public GameObject paratrooper;

	public int GetSoldierCount()
	{
		return GameObject.FindGameObjectsWithTag("Soldier").Length;
	}

	public int GetMaxSoldierCount()
	{
		return GameSettings.maxSoldierCount;
	}

	public void CallParatrooper(int yIncreaseFactor)
	{
		// Needs at least one object tagged "Soldier"; the drop is placed above whichever one Unity
		// finds first.
		Vector3 position = GameObject.FindGameObjectWithTag("Soldier").transform.position;
		// Height is airDropYValue plus yIncreaseFactor times paratrooperStepHeight, so factor 0
		// drops at the base height and factor 2 drops two steps higher.
		position += Vector3.up * (GameSettings.airDropYValue + yIncreaseFactor * GameSettings.paratrooperStepHeight);
		Instantiate(paratrooper, position, Quaternion.identity);
	}
}
