using UnityEngine;

/// <summary>The in-level map menu under "InGameButtons"; shows the balances.</summary>
public class InGameMapMenu : MonoBehaviour
{
	public void UpdateCPamount()
	{
		transform.Find("CPAmountText").GetComponent<SpriteText>().Text = Functions.GetSpaceToCPAmount(CommandPoints.GetCommandPoints().ToString());
	}

	public void UpdateMedalamount()
	{
		transform.Find("MedalAmountText").GetComponent<SpriteText>().Text = DogTags.GetDogTags().ToString();
	}
}
