using UnityEngine;

/// <summary>The loading scene's one component: loads the scene MenuProperties.nextLevelStr names.</summary>
public class LevelLoader : MonoBehaviour
{
	void Start()
	{
		Application.LoadLevel(MenuProperties.nextLevelStr);
	}
}
