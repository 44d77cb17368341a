/*
 * Holds two flags of the level map for other code to read. showAllEnemies starts false and only
 * turns on, and isMapActive starts true and is switched by the two setters.
 */
using UnityEngine;

/// <summary>On "Features": the level map's state.</summary>
public class Map : MonoBehaviour
{
	public bool showAllEnemies;
	public bool isMapActive = true;

	public void SetShowAllEnemies()
	{
		showAllEnemies = true;
	}

	public void SetMapInactive()
	{
		isMapActive = false;
	}

	public void SetMapActive(bool useAnimation)
	{
		isMapActive = true;
	}
}
