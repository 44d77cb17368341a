/*
 * Builds a popup from code as a "Popup" object whose children carry the names
 * PopupController.Setup looks up: Image, HeaderText, BodyText, LeftButton with a Label, and
 * RightButton when there is a right label. The public overloads all funnel into Create.
 * Single-button overloads pass a null right label and Close for both actions, and the shorter one
 * leaves the body text empty.
 */
using UnityEngine;

/// <summary>Builds popups: an object "Popup" with its image, texts and one or two buttons.</summary>
public static class PopupFactory
{
	public static PopupController CreateSingleButton(PopupController.PopupImage image, string header, string text, string button)
	{
		// The right action is never reachable here, since no RightButton is built for a null
		// label.
		return Create(image, header, text, button, null, PopupController.ButtonActionType.Close, PopupController.ButtonActionType.Close, null);
	}

	public static PopupController CreateSingleButton(PopupController.PopupImage image, string header, string button)
	{
		return Create(image, header, "", button, null, PopupController.ButtonActionType.Close, PopupController.ButtonActionType.Close, null);
	}

	public static PopupController CreateTwoButton(PopupController.PopupImage image, string header, string text, string left, string right, PopupController.ButtonActionType leftAction, PopupController.ButtonActionType rightAction)
	{
		return Create(image, header, text, left, right, leftAction, rightAction, null);
	}

	/// <summary>
	/// The only overload that passes share text, which the Facebook and Twitter actions need.
	/// </summary>
	public static PopupController CreateTwoButton(PopupController.PopupImage image, string header, string text, string left, string right, PopupController.ButtonActionType leftAction, PopupController.ButtonActionType rightAction, string shareText)
	{
		return Create(image, header, text, left, right, leftAction, rightAction, shareText);
	}

	/// <summary>A null right label gives a single-button popup.</summary>
	private static PopupController Create(PopupController.PopupImage image, string header, string text, string left, string right, PopupController.ButtonActionType leftAction, PopupController.ButtonActionType rightAction, string shareText)
	{
		// The children must exist before the controller is added, because Setup looks them up by
		// name straight away.
		GameObject popup = new GameObject("Popup");
		AddChild(popup, "Image").AddComponent<Renderer>();
		AddChild(popup, "HeaderText").AddComponent<SpriteText>();
		AddChild(popup, "BodyText").AddComponent<SpriteText>();
		AddButton(popup, "LeftButton");
		// This null check is what makes a popup single-button; Setup then skips the missing
		// RightButton child.
		if (right != null)
		{
			AddButton(popup, "RightButton");
		}

		PopupController controller = popup.AddComponent<PopupController>();
		controller.Setup(image, header, text, left, right, leftAction, rightAction, shareText);
		return controller;
	}

	private static void AddButton(GameObject popup, string name)
	{
		GameObject button = AddChild(popup, name);
		// Each button gets a UIActionBtn and a Label child, matching the "LeftButton/Label" and
		// "RightButton/Label" paths Setup reads.
		button.AddComponent<UIActionBtn>();
		AddChild(button, "Label").AddComponent<SpriteText>();
	}

	private static GameObject AddChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		// Parenting under the popup makes the children findable through transform.Find and lets
		// them go with the popup when it is destroyed.
		child.transform.parent = parent.transform;
		return child;
	}
}
