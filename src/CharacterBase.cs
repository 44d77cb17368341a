using UnityEngine;

/// <summary>On each soldier.</summary>
public class CharacterBase : MonoBehaviour
{
	public bool isMoving;
}
