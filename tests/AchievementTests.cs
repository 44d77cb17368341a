using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	/// <summary>
	/// AuthenticateUser shows the sign-in popup rather than signing in at once, so the test checks
	/// its header and presses the accepting right button before anything is reported.
	/// </summary>
	void SignInThroughThePrompt()
	{
		AchievementAgent.Init();
		AchievementAgent.AuthenticateUser();
		Assert.Equal(TextManager.GetText("SOCIAL_GAMING_GOOGLE_HEADER"), PopupHeader());
		Run("send Popup/RightButton RightButton");
		Assert.True(AchievementAgent.IsAuthenticated());
	}

	[Fact]
	public void NothingIsSubmittedBeforeInitAndGrenadierIsReportedWhenSignedIn()
	{
		// Clearing the private static isInited through reflection makes the agent act as if Init
		// never ran, so the GRENADIER report of 50 must leave its slot at 0.
		typeof(AchievementAgent).GetField("isInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		AchievementAgent.CheckAgainstValue(AchievementAgent.AchievementType.GRENADIER, 50);
		Assert.Equal(0, AchievementAgent.GetData()[(int)AchievementAgent.AchievementType.GRENADIER]);

		SignInThroughThePrompt();
		for (int i = 0; i < 50; i++)
		{
			AchievementAgent.IncreaseAndCheck(AchievementAgent.AchievementType.GRENADIER);
		}
		Assert.Contains("YOUR_GPGS_ACHIEVEMENT_ID_03", PlayGamesPlatform.Instance.unlockedAchievements);
		Assert.Equal(2, AchievementAgent.GetData()[(int)AchievementAgent.AchievementType.GRENADIER]);
	}

	[Fact]
	public void ScoreReachesItsLeaderboard()
	{
		SignInThroughThePrompt();
		AchievementAgent.ReportScore(1234, 2);
		Assert.Equal(1234, PlayGamesPlatform.Instance.bestScores["YOUR_GPGS_LEADERBOARD_ID_2"]);
		Assert.Equal(TextManager.GetText("ACHIEVEMENTS_SCORE_SENT_GPGS_HEADER"), PopupHeader());
	}

	[Fact]
	public void AchievementDataComesBackAfterSaveAndLoad()
	{
		AchievementAgent.Init();
		AchievementAgent.IncreaseAndCheck(AchievementAgent.AchievementType.SPOTTER, 7);
		SaveSystem.Save(false);
		AchievementAgent.ResetData();
		SaveSystem.Load();
		// The 7 added to SPOTTER is read back from GetData at offset 30 plus the type's index,
		// after ResetData and SaveSystem.Load.
		Assert.Equal(7, AchievementAgent.GetData()[30 + (int)AchievementAgent.AchievementType.SPOTTER]);
	}

	[Fact]
	public void DecliningThePromptStopsLaterPromptsAlsoAfterARestart()
	{
		AchievementAgent.Init();
		AchievementAgent.AuthenticateUser();
		Run("send Popup/LeftButton LeftButton");
		Assert.True(AchievementAgent.declinedSocialGameLogin);

		// After the refusal a score report neither prompts again nor signs in.
		AchievementAgent.ReportScore(10, 1);
		Assert.Empty(Popups());
		Assert.False(AchievementAgent.IsAuthenticated());

		Engine.Reset();
		AchievementAgent.declinedSocialGameLogin = false;
		// Resetting the engine, the in-memory refusal flag and MainScreenLogic's private
		// isGameStarted makes the MainMenuNew load start as fresh, so the flag read back as true
		// afterwards shows the refusal outlived the static field.
		typeof(MainScreenLogic).GetField("isGameStarted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Run("load MainMenuNew", "wait 1");
		Assert.True(AchievementAgent.declinedSocialGameLogin);
		Assert.Empty(Popups());
	}
}
