/*
 * Tracks whether the in-level store is open and keeps the child InGameMenuNew in step. Start finds
 * the menu and hides it with false; later changes show or hide it with true. ChangeStateTo needs
 * Start to have run first, since menu is found there.
 */
using UnityEngine;

/// <summary>Parent of the in-level store; switches between the plain buttons and the open store.</summary>
public class InGameButtonsNew : MonoBehaviour
{
	public enum InGameButtonState
	{
		ButtonsOnly,
		Store
	}

	private InGameButtonState currentState = InGameButtonState.ButtonsOnly;
	private InGameMenuNew menu;

	void Start()
	{
		menu = GetComponentInChildren<InGameMenuNew>();
		menu.HideAllElements(false);
	}

	public void ChangeStateTo(InGameButtonState newState)
	{
		// Asking for the current state does nothing, so the menu is not shown or hidden twice.
		if (newState == currentState)
		{
			return;
		}

		currentState = newState;
		if (newState == InGameButtonState.Store)
		{
			menu.ShowAllElements(true);
		}
		else
		{
			menu.HideAllElements(true);
		}
	}

	public InGameButtonState GetState()
	{
		return currentState;
	}
}
