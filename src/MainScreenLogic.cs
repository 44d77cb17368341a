using UnityEngine;

/// <summary>The main menu screen; its first Start in a run is the game's start.</summary>
public class MainScreenLogic : MonoBehaviour
{
	private static bool isGameStarted;

	void Start()
	{
		if (isGameStarted)
		{
			return;
		}

		isGameStarted = true;
		SaveSystem.Load();
		AchievementAgent.Init();
		AchievementAgent.AuthenticateUser();
	}

	public void Show3Dand2DObjects()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Hide2DObjects()
	{
		transform.Find("2D").gameObject.SetActiveRecursively(false);
	}
}
