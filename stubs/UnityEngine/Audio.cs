// Part of the stand-in for the Unity engine (not a renderer): sounds are only logged, never played.
namespace UnityEngine;

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
	public float volume = 1f;

	public bool isPlaying { get; private set; }

	public void Play()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
	{
		if (clip != null)
		{
			Debug.Log("Sound: " + clip.name);
		}
	}
}
