/*
 * Sends one analytics event per in-level purchase, joining the item and the next level, e.g.
 * "Grenade" on level 5 gives "Grenade Level_5".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>On "LevelEnd": reports in-level purchases to analytics.</summary>
public class LevelEndCheck : MonoBehaviour
{
	public void AddInGameBoughtToFlurry(string item)
	{
		FlurryAgent.LogEventWithParameters("In_Game_Purchases_v2", new Dictionary<string, string>() { { "ITEM_BOUGHT", item + " Level_" + MenuProperties.nextLevel } });
	}
}
