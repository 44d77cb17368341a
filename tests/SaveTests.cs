/*
 * Tests loading without a save file and loading the cloud slot on Google Play sign-in, inside the
 * base class's fresh data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	[Fact]
	public void NoSaveFileStartsANewGame()
	{
		CommandPoints.SetCommandPoints(1);
		SoldierStorage.livingSoldiers.Clear();
		// A subfolder that was never written, so Load finds no file and resets to the start
		// values.
		Application.persistentDataPath = Path.Combine(Application.persistentDataPath, "empty");
		SaveSystem.Load();
		Assert.Equal(GameSettings.startCommandPoints, CommandPoints.GetCommandPoints());
		Assert.Equal(GameSettings.startingSoldierNames.Length, SoldierStorage.livingSoldiers.Count);
	}

	[Fact]
	public void CloudSlotLoadsOncePerSignIn()
	{
		AchievementAgent.Init();
		AchievementAgent.acceptedSocialGameLogin = true;
		AchievementAgent.AuthenticateUser();
		CommandPoints.SetCommandPoints(9999);
		SaveSystem.Save(true);

		AchievementAgent.DeauthenticateUser();
		CommandPoints.SetCommandPoints(1);
		AchievementAgent.acceptedSocialGameLogin = true;
		// Signing in again loads the cloud save of 9999; a direct LoadState afterwards leaves the
		// balance at 1, so the slot is applied once per sign-in.
		AchievementAgent.AuthenticateUser();
		Assert.Equal(9999, CommandPoints.GetCommandPoints());

		CommandPoints.SetCommandPoints(1);
		SaveSystem.GetGoogleCloudInstance().LoadState(SaveSystem.saveSlotNumber);
		Assert.Equal(1, CommandPoints.GetCommandPoints());
	}
}
