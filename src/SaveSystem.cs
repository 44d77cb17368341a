/*
 * Gathers the player's state from the static game classes into PlayerData and the soldier lists
 * into SoldiersData, and writes them as save.json and soldiers.json under
 * Application.persistentDataPath. Save and SaveSoldiers can also push both parts together as one
 * CloudData blob to a Play Games saved game, but only while the player is signed in. Load reads
 * each file on its own, and a missing file calls Reset or ResetSoldiers, which write that file
 * anew. CloudSave reads a cloud slot once per sign-in and pushes its data through the same apply
 * methods before rewriting the local files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>Saves and loads the player's state and soldiers as JSON files, and both as one blob in the cloud slot.</summary>
public static class SaveSystem
{
	/// <summary>
	/// Picks the cloud slot that writes go to, e.g. 0 writes "slot0"; loads take their slot as an
	/// argument instead.
	/// </summary>
	public static int saveSlotNumber = 0;

	private const string saveFileName = "save.json";
	private const string soldiersFileName = "soldiers.json";
	/// <summary>
	/// System.Text.Json skips public fields by default, and every data class here uses fields, so
	/// without IncludeFields they would serialize as empty objects.
	/// </summary>
	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
	private static CloudSave cloudSave;

	[Serializable]
	private class PlayerData
	{
		public int commandPoints;
		public int dogTags;
		public Dictionary<ItemBase.ItemName, int> inventory;
		public int campaignProgress;
		public int nextLevel;
		public string nextLevelStr;
		public int chapterChange;
		public bool[] isChapterIntroShown;
		public bool isOutroShown;
		public bool[] isFirstTimeBonusCollected;
		public int[] levelStars;
		public int levelSuccessForRating;
		public RealMoneyMenuNew.RealMoneyState realMoneyPageToShow;
		public bool isFirstTimeInGameShopPurchased;
		public bool isFirstTimeRealMenuShown;
		public bool isFirstTimeShopCartButtonPressed;
		public bool nextMissionIsZombie;
		public bool isAuthenticatedInGoogle;
		public bool[] collectedCombatQuotes;
		public int[] achievementData;
		public bool acceptedSocialGameLogin;
		public bool declinedSocialGameLogin;
	}

	[Serializable]
	private class SoldiersData
	{
		public List<SoldierStorage.SoldierData> livingSoldiers;
		public List<SoldierStorage.SoldierData> evacuatedSoldiers;
		public int nextSoldierId;
	}

	[Serializable]
	private class CloudData
	{
		public PlayerData player;
		public SoldiersData soldiers;
	}

	/// <summary>The cloud slot of the signed-in player, read once per sign-in.</summary>
	public class CloudSave
	{
		/// <summary>
		/// Set before the read request goes out, so a second call while the read is pending, or
		/// after a failed read, does nothing until setLoadFalse runs.
		/// </summary>
		private bool isLoaded;

		public void LoadState(int slot)
		{
			if (isLoaded)
			{
				return;
			}
			isLoaded = true;

			PlayGamesPlatform.Instance.SavedGame.Read("slot" + slot, (status, data) =>
			{
				// A failed or empty read is only logged and leaves the current state untouched.
				if (status != SavedGameRequestStatus.Success || data == null)
				{
					Debug.Log("Cloud load: " + status + (data == null ? ", empty slot" : ""));
					return;
				}

				CloudData cloud = JsonSerializer.Deserialize<CloudData>(data, jsonOptions);
				ApplyPlayer(cloud.player);
				ApplySoldiers(cloud.soldiers);
				// Local-only saves keep the freshly loaded cloud data from being written straight
				// back to the cloud.
				Save(false);
				SaveSoldiers(false);
			});
		}

		/// <summary>Lets the next sign-in load the cloud slot again.</summary>
		public void setLoadFalse()
		{
			isLoaded = false;
		}
	}

	public static CloudSave GetGoogleCloudInstance()
	{
		// A single shared instance, so the read-once flag holds across every caller.
		if (cloudSave == null)
		{
			cloudSave = new CloudSave();
		}
		return cloudSave;
	}

	public static void Save(bool toCloud)
	{
		WriteFile(saveFileName, JsonSerializer.Serialize(CapturePlayer(), jsonOptions));
		if (toCloud)
		{
			// Writes both parts, not just the player data, since the cloud keeps them as one blob.
			WriteCloud();
		}
	}

	public static void SaveSoldiers(bool toCloud)
	{
		WriteFile(soldiersFileName, JsonSerializer.Serialize(CaptureSoldiers(), jsonOptions));
		if (toCloud)
		{
			// As in Save, the whole blob is written, so either method brings the cloud copy fully
			// up to date.
			WriteCloud();
		}
	}

	/// <summary>A new game's state, saved.</summary>
	public static void Reset()
	{
		CommandPoints.SetCommandPoints(GameSettings.startCommandPoints);
		DogTags.SetDogTags(GameSettings.startDogTags);
		// Every item name gets an explicit 0, so no count from before the reset survives.
		foreach (ItemBase.ItemName name in Enum.GetValues<ItemBase.ItemName>())
		{
			PlayerInventory.SetAmount(name, 0);
		}
		MenuProperties.Reset();
		ShopInventory.Restock();
		LevelStatics.Clear();
		// Clears the flags in place; the array keeps its length.
		Array.Clear(MurphyCombatQuotes.isCollected);
		AchievementAgent.ResetData();
		AchievementAgent.acceptedSocialGameLogin = false;
		AchievementAgent.declinedSocialGameLogin = false;
		// Writes only the local file; the cloud copy changes on the next save that asks for it.
		Save(false);
	}

	/// <summary>The starting squad of rookies, saved.</summary>
	public static void ResetSoldiers()
	{
		SoldierStorage.livingSoldiers = new List<SoldierStorage.SoldierData>();
		SoldierStorage.evacuatedSoldiers = new List<SoldierStorage.SoldierData>();
		// A fresh roster has no squad on a mission.
		SoldierStorage.activeSoldiers = null;
		// Reset before the names are added, so ids start at 0: three names give ids 0, 1 and 2 and
		// leave nextSoldierId at 3.
		SoldierStorage.nextSoldierId = 0;
		foreach (string name in GameSettings.startingSoldierNames)
		{
			SoldierStorage.AddSoldier(name);
		}
		SaveSoldiers(false);
	}

	/// <summary>Reads both save files back; a missing file starts that part anew.</summary>
	public static void Load()
	{
		string savePath = Path.Combine(Application.persistentDataPath, saveFileName);
		if (File.Exists(savePath))
		{
			// The file's values replace the current ones through the same path the cloud load
			// uses.
			ApplyPlayer(JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(savePath), jsonOptions));
		}
		else
		{
			// No save file means a new game, and Reset also writes save.json so the next Load
			// finds it.
			Reset();
		}

		string soldiersPath = Path.Combine(Application.persistentDataPath, soldiersFileName);
		if (File.Exists(soldiersPath))
		{
			ApplySoldiers(JsonSerializer.Deserialize<SoldiersData>(File.ReadAllText(soldiersPath), jsonOptions));
		}
		else
		{
			// Handled apart from the player file, so one file can exist without the other.
			ResetSoldiers();
		}
	}

	private static void WriteFile(string fileName, string json)
	{
		// Creates the folder if it is missing; WriteAllText then replaces any previous file whole.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), json);
	}

	private static void WriteCloud()
	{
		// Without a signed-in player the cloud write is skipped quietly and only the local file is
		// updated.
		if (PlayGamesPlatform.Instance != null && PlayGamesPlatform.Instance.IsAuthenticated())
		{
			CloudData cloud = new CloudData { player = CapturePlayer(), soldiers = CaptureSoldiers() };
			// The result arrives later in the callback, and a failure is only logged, so the
			// caller cannot tell whether the cloud copy changed.
			PlayGamesPlatform.Instance.SavedGame.Write("slot" + saveSlotNumber, JsonSerializer.SerializeToUtf8Bytes(cloud, jsonOptions), status =>
			{
				if (status != SavedGameRequestStatus.Success)
				{
					Debug.Log("Cloud save: " + status);
				}
			});
		}
	}

	private static PlayerData CapturePlayer()
	{
		PlayerData data = new PlayerData
		{
			commandPoints = CommandPoints.GetCommandPoints(),
			dogTags = DogTags.GetDogTags(),
			inventory = new Dictionary<ItemBase.ItemName, int>(),
			campaignProgress = MenuProperties.campaignProgress,
			nextLevel = MenuProperties.nextLevel,
			nextLevelStr = MenuProperties.nextLevelStr,
			chapterChange = MenuProperties.chapterChange,
			isChapterIntroShown = MenuProperties.isChapterIntroShown,
			isOutroShown = MenuProperties.isOutroShown,
			isFirstTimeBonusCollected = MenuProperties.isFirstTimeBonusCollected,
			levelStars = MenuProperties.levelStars,
			levelSuccessForRating = MenuProperties.levelSuccessForRating,
			realMoneyPageToShow = MenuProperties.realMoneyPageToShow,
			isFirstTimeInGameShopPurchased = MenuProperties.isFirstTimeInGameShopPurchased,
			isFirstTimeRealMenuShown = MenuProperties.isFirstTimeRealMenuShown,
			isFirstTimeShopCartButtonPressed = MenuProperties.isFirstTimeShopCartButtonPressed,
			nextMissionIsZombie = MenuProperties.nextMissionIsZombie,
			isAuthenticatedInGoogle = MenuProperties.isAuthenticatedInGoogle,
			collectedCombatQuotes = MurphyCombatQuotes.isCollected,
			achievementData = AchievementAgent.GetData(),
			acceptedSocialGameLogin = AchievementAgent.acceptedSocialGameLogin,
			declinedSocialGameLogin = AchievementAgent.declinedSocialGameLogin
		};
		// Records every item name, zeros included, so the saved dictionary always lists the full
		// item set.
		foreach (ItemBase.ItemName name in Enum.GetValues<ItemBase.ItemName>())
		{
			data.inventory[name] = PlayerInventory.GetAmount(name);
		}
		return data;
	}

	/// <summary>
	/// Holds the live lists themselves, so the serialized output shows the soldiers as they are at
	/// the moment of writing.
	/// </summary>
	private static SoldiersData CaptureSoldiers()
	{
		return new SoldiersData
		{
			livingSoldiers = SoldierStorage.livingSoldiers,
			evacuatedSoldiers = SoldierStorage.evacuatedSoldiers,
			nextSoldierId = SoldierStorage.nextSoldierId
		};
	}

	/// <summary>The one apply path of the local and the cloud load.</summary>
	private static void ApplyPlayer(PlayerData data)
	{
		CommandPoints.SetCommandPoints(data.commandPoints);
		DogTags.SetDogTags(data.dogTags);
		foreach (ItemBase.ItemName name in Enum.GetValues<ItemBase.ItemName>())
		{
			// An item missing from the saved dictionary becomes 0 rather than keeping its current
			// count.
			PlayerInventory.SetAmount(name, data.inventory.GetValueOrDefault(name));
		}
		MenuProperties.campaignProgress = data.campaignProgress;
		MenuProperties.nextLevel = data.nextLevel;
		MenuProperties.nextLevelStr = data.nextLevelStr;
		MenuProperties.chapterChange = data.chapterChange;
		// Arrays are replaced whole, so their lengths come from the saved data rather than from
		// MenuProperties.Reset.
		MenuProperties.isChapterIntroShown = data.isChapterIntroShown;
		MenuProperties.isOutroShown = data.isOutroShown;
		MenuProperties.isFirstTimeBonusCollected = data.isFirstTimeBonusCollected;
		MenuProperties.levelStars = data.levelStars;
		MenuProperties.levelSuccessForRating = data.levelSuccessForRating;
		MenuProperties.realMoneyPageToShow = data.realMoneyPageToShow;
		MenuProperties.isFirstTimeInGameShopPurchased = data.isFirstTimeInGameShopPurchased;
		MenuProperties.isFirstTimeRealMenuShown = data.isFirstTimeRealMenuShown;
		MenuProperties.isFirstTimeShopCartButtonPressed = data.isFirstTimeShopCartButtonPressed;
		MenuProperties.nextMissionIsZombie = data.nextMissionIsZombie;
		MenuProperties.isAuthenticatedInGoogle = data.isAuthenticatedInGoogle;
		MurphyCombatQuotes.isCollected = data.collectedCombatQuotes;
		AchievementAgent.SetData(data.achievementData);
		AchievementAgent.acceptedSocialGameLogin = data.acceptedSocialGameLogin;
		AchievementAgent.declinedSocialGameLogin = data.declinedSocialGameLogin;
	}

	private static void ApplySoldiers(SoldiersData data)
	{
		SoldierStorage.livingSoldiers = data.livingSoldiers;
		SoldierStorage.evacuatedSoldiers = data.evacuatedSoldiers;
		SoldierStorage.nextSoldierId = data.nextSoldierId;
		// Loaded data never includes a squad, so no mission is in progress after a load.
		SoldierStorage.activeSoldiers = null;
	}
}
