using UnityEngine;

/// <summary>Mouse or touch input in one place.</summary>
public static class Pointer
{
	public static bool IsClicked()
	{
		return Input.GetMouseButtonDown(0);
	}

	public static Vector2 Position(int i)
	{
		return Input.mousePosition;
	}
}
