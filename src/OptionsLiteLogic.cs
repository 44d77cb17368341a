using UnityEngine;

/// <summary>The in-level options panel.</summary>
public class OptionsLiteLogic : MonoBehaviour
{
	public void ResetToHiddenState()
	{
		Destroy(gameObject);
	}
}
