/*
 * Detaches the BlueGlow child, if any, to the top level, where DontDestroyOnLoad keeps it through
 * scene loads.
 */
using UnityEngine;

/// <summary>A button's press glow.</summary>
public class ButtonAnimations : MonoBehaviour
{
	public void DoNotDestroyBlueGlow()
	{
		Transform blueGlow = transform.Find("BlueGlow");
		if (blueGlow != null)
		{
			blueGlow.parent = null;
			Object.DontDestroyOnLoad(blueGlow.gameObject);
		}
	}
}
