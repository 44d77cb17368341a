/*
 * Spawns supply drops during a mission. Each Call*Drop method picks a prefab and passes it to
 * CallDrop, which places it either over the object tagged "Soldier" or at a position the caller
 * supplies, raised by GameSettings.airDropYValue. A combination drop also passes a shopping cart
 * to its AirdropItem. All drops are skipped while support is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Troopers/Misc/Airsupport")]
public class Airsupport : MonoBehaviour
{
	public GameObject AirsupportBazooka;
	public GameObject AirsupportGrenade;
	public GameObject AirsupportMedpack;
	public GameObject airsupportAirStrike;
	public GameObject airsupportSpeedBoost;
	public GameObject combinationDrop;//SHOPPINGCART
	private Vector3 dropPosition;
	private Quaternion tempRotation;
	private bool airsupportEnabled = true;

	void Start()
	{
		
		// Computed once here and reused as the spawn rotation for every drop.
		tempRotation = Quaternion.LookRotation(Vector3.zero);
	}




	/// <summary>
	/// Zombie air drops use the supplied position instead of searching for the soldier. The index
	/// is passed to the spawned Airdrop only when the next mission is a zombie mission, and that
	/// branch expects the prefab to carry an Airdrop component.
	/// </summary>
	private void CallDrop(GameObject dropType, bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		// only call drop if enabled:
		if (!airsupportEnabled)
		{
			return;
		}

		if (!isZombieAirDrop)
			FindDropPosition();
		else
			dropPosition = zombieAirDropPosition;

		Vector3 dropPos = dropPosition;
		dropPos.y += GameSettings.airDropYValue;

		// create the drop
		GameObject dropInstance = (GameObject)Instantiate(dropType, dropPos, tempRotation);

		// only needed to track airdrops:
		if (MenuProperties.nextMissionIsZombie)
			dropInstance.transform.GetComponent<Airdrop>().SetZombieAirDropIndex(zombieAirDropIndex);
	}

	public void CallBazookaDrop(bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		CallDrop(AirsupportBazooka, isZombieAirDrop, zombieAirDropPosition, zombieAirDropIndex);
	}

	public void CallGranadeDrop(bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		CallDrop(AirsupportGrenade, isZombieAirDrop, zombieAirDropPosition, zombieAirDropIndex);
	}

	public void CallMedpackDrop(bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		CallDrop(AirsupportMedpack, isZombieAirDrop, zombieAirDropPosition, zombieAirDropIndex);
	}

	public void CallAirStrikeDrop(bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		CallDrop(airsupportAirStrike, isZombieAirDrop, zombieAirDropPosition, zombieAirDropIndex);
	}

	public void CallSpeedBoostDrop(bool isZombieAirDrop, Vector3 zombieAirDropPosition, int zombieAirDropIndex)
	{
		CallDrop(airsupportSpeedBoost, isZombieAirDrop, zombieAirDropPosition, zombieAirDropIndex);
	}

	/// <summary>
	/// Always drops at the soldier's position; the cart goes to the first AirdropItem among the
	/// spawned object's children and is skipped if there is none.
	/// </summary>
	public void CallCombinationDrop(Dictionary<ItemBase.ItemName, int> shoppingCart)
	{
		// only call drop if enabled:
		if (!airsupportEnabled)
		{
			return;
		}
		FindDropPosition();

		Vector3 dropPos = dropPosition;
		dropPos.y += GameSettings.airDropYValue;
		
		GameObject dropInstance = Instantiate(combinationDrop, dropPos, tempRotation) as GameObject;

		AirdropItem airdropitem = dropInstance.GetComponentInChildren<AirdropItem>();
		if (airdropitem != null)
			airdropitem.SetShoppingCart(shoppingCart);
	}

	void FindDropPosition()
	{
		// If no object has the "Soldier" tag, the position read on the next line fails, so a
		// soldier must exist before any drop not aimed at a given position.
		GameObject soldierInstance = GameObject.FindGameObjectWithTag("Soldier");
		dropPosition = soldierInstance.transform.position;
	}

	/// <summary>
	/// Only blocks new drops; drops already spawned are unaffected.
	/// </summary>
	public void DisableAirsupport()
	{
		airsupportEnabled = false;
	}

	public void EnableAirsupport()
	{
		airsupportEnabled = true;
	}

	public bool IsAirsupportAvailable()
	{
		return airsupportEnabled;
	}

}
