/*
 * Steps the boot camp store tutorial through its three tasks, and on each advance sets up the
 * store menu's highlight for the new task.
 */
using UnityEngine;

/// <summary>On "LevelEnd" in the boot camp: the store tutorial's steps.</summary>
public class BootCamp : MonoBehaviour
{
	public enum TutorialTasks
	{
		OpenStore,
		BuyBazookas,
		CloseStore
	}

	private TutorialTasks currentTask = TutorialTasks.OpenStore;

	public TutorialTasks GetTutorialTask()
	{
		return currentTask;
	}

	public void NextTask()
	{
		// CloseStore is the last task, so later calls change nothing.
		if (currentTask == TutorialTasks.CloseStore)
		{
			return;
		}

		currentTask++;
		InGameMenuNew menu = Object.FindObjectOfType<InGameMenuNew>();

		if (currentTask == TutorialTasks.BuyBazookas)
		{
			menu.BootCampEnableButtons();
			menu.StartBazookaAnimation();
		}
		else
		{
			// Only CloseStore reaches this branch.
			menu.StartBackAnimation();
		}
	}
}
