// Stand-in for the EZGUI UI kit's button: holds its control state and colour; presses come from the host.
using UnityEngine;

/// <summary>Holds the control states a button can be in.</summary>
public static class UIButton
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}
}

/// <summary>A pressable sprite button.</summary>
public class UIActionBtn : MonoBehaviour
{
	public UIButton.CONTROL_STATE controlState { get; private set; } = UIButton.CONTROL_STATE.NORMAL;
	public Color Color { get; set; } = Color.white;

	public void SetControlState(UIButton.CONTROL_STATE state)
	{
		controlState = state;
	}

	public void SetColor(Color color)
	{
		Color = color;
	}
}
