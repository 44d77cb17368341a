using UnityEngine;

/// <summary>On the level's "Settings" object: the level number; its Start begins the level's results.</summary>
public class LevelSettings : MonoBehaviour
{
	public int levelNumber;

	void Start()
	{
		LevelStatics.Clear();
		LevelStatics.RecordSoldierRanksInLevelStart();
	}
}
