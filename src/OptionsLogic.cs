using UnityEngine;

/// <summary>The menu's options panel.</summary>
public class OptionsLogic : MonoBehaviour
{
	public void ResetToHiddenState()
	{
		Destroy(gameObject);
	}
}
