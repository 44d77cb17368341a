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
		if (!AchievementAgent.declinedSocialGameLogin)
		{
			AchievementAgent.AuthenticateUser();
		}
	}

	/// <summary>Opens the map: the inverse of the top bar's Back on the map screen.</summary>
	public void PlayButton()
	{
		TopBarLogic topBar = Object.FindObjectOfType<TopBarLogic>();
		gameObject.SetActiveRecursively(false);
		topBar.AnimateIn();
		topBar.SetState(TopBarLogic.TopBarState.MapScreen);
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
