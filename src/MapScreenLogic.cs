using UnityEngine;

/// <summary>The campaign map screen: hidden while its object is inactive; shows the selected mission's number.</summary>
public class MapScreenLogic : MonoBehaviour
{
	public void ShowMap(bool useAnimation)
	{
		gameObject.SetActiveRecursively(true);
		SetCurrentMission(MenuProperties.nextLevel);
	}

	public void ResetToHiddenState()
	{
		gameObject.SetActiveRecursively(false);
	}

	public void SetCurrentMission(int level)
	{
		if (level > MenuProperties.campaignProgress)
		{
			return;
		}

		MenuProperties.nextLevel = level;
		MenuProperties.nextLevelStr = "Level" + level;
		UpdateMissionNumber();
	}

	void UpdateMissionNumber()
	{
		transform.Find("MissionNumberText").GetComponent<SpriteText>().Text = MenuProperties.nextLevel.ToString();
	}
}
