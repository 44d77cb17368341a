using UnityEngine;

/// <summary>On each support drop; remembers which zombie drop point it belongs to.</summary>
public class Airdrop : MonoBehaviour
{
	public int zombieAirDropIndex;

	public void SetZombieAirDropIndex(int index)
	{
		zombieAirDropIndex = index;
	}
}
