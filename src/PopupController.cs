/*
 * Configures a popup built by PopupFactory and runs the chosen button's action. Setup must run
 * first: it stores both actions and the share text, then fills the child objects found by name.
 * LeftButton and RightButton both lead to RunAndClose, which runs the action and then destroys the
 * popup.
 */
using UnityEngine;

/// <summary>A popup: shows its image, header, text and button labels; a button runs its action and closes the popup.</summary>
public class PopupController : MonoBehaviour
{
	public enum PopupImage
	{
		Basic,
		CommandPoint,
		Medal,
		Revive,
		IntelPack,
		Medipack,
		SpeedBoost,
		Airborne,
		AirStrike,
		Bazooka,
		Grenade,
		GPGScontroller,
		Congratulations
	}

	public enum ButtonActionType
	{
		Close,
		ResurrectSoldier,
		OpenRealMoneyMenu,
		AbortMission,
		LogInSocialGaming,
		RejectedSocialGamingPrompt,
		PostFacebook,
		PostTwitter
	}

	/// <summary>
	/// Chosen at Setup; the Close value has no case in RunAndClose, so it only closes the popup.
	/// </summary>
	private ButtonActionType leftAction;
	private ButtonActionType rightAction;
	/// <summary>
	/// Only used by the Facebook and Twitter actions; it is null for popups made without share
	/// text.
	/// </summary>
	private string shareText;

	public void Setup(PopupImage image, string header, string text, string leftLabel, string rightLabel, ButtonActionType leftAction, ButtonActionType rightAction, string shareText)
	{
		this.leftAction = leftAction;
		this.rightAction = rightAction;
		this.shareText = shareText;

		// Loads the texture named after the enum value, e.g. Medal loads "Popups/Medal" from
		// Resources.
		transform.Find("Image").renderer.material.mainTexture = Resources.Load("Popups/" + image, typeof(Texture)) as Texture;
		transform.Find("HeaderText").GetComponent<SpriteText>().Text = header;
		transform.Find("BodyText").GetComponent<SpriteText>().Text = text;
		transform.Find("LeftButton/Label").GetComponent<SpriteText>().Text = leftLabel;

		// Single-button popups have no RightButton child, so its label is only set when the child
		// exists.
		Transform rightButton = transform.Find("RightButton");
		if (rightButton != null)
		{
			rightButton.Find("Label").GetComponent<SpriteText>().Text = rightLabel;
		}
	}

	public void LeftButton()
	{
		RunAndClose(leftAction);
	}

	public void RightButton()
	{
		RunAndClose(rightAction);
	}

	void RunAndClose(ButtonActionType action)
	{
		switch (action)
		{
			case ButtonActionType.ResurrectSoldier:
				Object.FindObjectOfType<InGameDebrief>().ResurrectSelectedSoldier();
				break;

			case ButtonActionType.OpenRealMoneyMenu:
				// In a level the in-game menu opens its real-money page; on menu screens no
				// InGameMenuNew is found, so the top bar's shop opens instead.
				InGameMenuNew inGameMenu = Object.FindObjectOfType<InGameMenuNew>();
				if (inGameMenu != null)
				{
					inGameMenu.OpenRealMoney();
				}
				else
				{
					Object.FindObjectOfType<TopBarLogic>().ShopButton();
				}
				break;

			case ButtonActionType.AbortMission:
				// Ends the mission first, so survivors and fallen soldiers land in their lists
				// before the mission's bought items and sold-out marks are cleared.
				SoldierStorage.MoveActiveSoldiersToLiving();
				PlayerPurchasedStuff.clearSpendables();
				PlayerInventory.ResetMissionItemsToDefault();
				ShopInventory.Restock();
				// LevelLoader in the loading scene loads whatever nextLevelStr names, so setting
				// it before the load sends the player to the main menu.
				MenuProperties.nextLevelStr = GameSettings.mainMenuSceneName;
				Application.LoadLevel("LevelLoadingScene");
				break;

			case ButtonActionType.LogInSocialGaming:
				// The acceptance is recorded before the sign-in starts.
				AchievementAgent.acceptedSocialGameLogin = true;
				AchievementAgent.AuthenticateUser();
				break;

			case ButtonActionType.RejectedSocialGamingPrompt:
				AchievementAgent.RejectedAuthentication();
				break;

			case ButtonActionType.PostFacebook:
				SocialNetworking.PostFacebook(shareText);
				break;

			case ButtonActionType.PostTwitter:
				SocialNetworking.PostTwitter(shareText);
				break;
		}

		// Every action ends here, so the popup never stays open after a button press.
		Destroy(gameObject);
	}
}
