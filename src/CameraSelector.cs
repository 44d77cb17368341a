/*
 * Returns the first camera that is not orthographic, or null when none is.
 */
using UnityEngine;

/// <summary>Picks the scene's perspective camera.</summary>
public static class CameraSelector
{
	public static Camera GetPerspective()
	{
		foreach (Camera camera in Camera.allCameras)
		{
			if (!camera.orthographic)
			{
				return camera;
			}
		}
		return null;
	}
}
