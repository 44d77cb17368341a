// Stand-in for the EZGUI UI kit's text sprite: holds its text, colour and character size; draws nothing.
using UnityEngine;

/// <summary>A text label on a game object.</summary>
public class SpriteText : MonoBehaviour
{
	public string Text { get; set; } = "";
	public Color Color { get; set; } = Color.white;
	public float characterSize = 1f;

	public void SetColor(Color color)
	{
		Color = color;
	}
}
