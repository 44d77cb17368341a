/*
 * Plays the debrief screen end to end through the menus. A level is started from the map, mission
 * results are set by hand and the Debrief prefab is spawned. The tests then check command points,
 * campaign progress, saving and the step on to the next mission. They also cover resurrecting
 * soldiers with medals and sharing the level's quote.
 */
using UnityEngine;
using Xunit;

public class DebriefTests : GameTest
{
	/// <summary>Picks a level on the map, makes up the squad and starts the level, as a player does.</summary>
	void StartLevel(int level, string tap)
	{
		Run("load MainMenuNew");
		MenuProperties.campaignProgress = level;
		// The tap position picks the level on the map: the tests use "720 570" for level 7 and "60
		// 570" for level 1. The TopBar states then pass the squad screen and the loading state,
		// and the wait lets the level load.
		Run("send MainScreen/2D/PlayButton PlayButton", "tap " + tap, "send TopBar SetState SquadScreen",
			"send TopBar SetState Loading", "wait 1");
		Assert.Equal("Level" + level, Application.loadedLevelName);
	}

	[Fact]
	public void SuccessCreditsTheTotalMovesProgressPastTheSeparatorSavesAndForwardsThroughTheChapterIntroToTheNextMission()
	{
		StartLevel(7, "720 570");
		Run("set LevelStatics.isMissionPlayedSuccessfully true", "set LevelStatics.levelStars 2",
			"set LevelStatics.successfulPrimaryMissionCount 1", "spawn Debrief");

		// The credit is the primary-mission points plus the first-time bonus plus the camo bonus,
		// and the balance must be the start amount plus exactly that sum.
		int total = GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.PrimaryMission) + GameSettings.firstTimeBonus + GameSettings.camoCommandPointsBonusValue;
		Assert.Equal(GameSettings.startCommandPoints + total, CommandPoints.GetCommandPoints());
		// Finishing level 7 moves both campaignProgress and nextLevel to 9, not 8. The 2 stars
		// land in slot 6, the zero-based slot of level 7.
		Assert.Equal(9, MenuProperties.campaignProgress);
		Assert.Equal(9, MenuProperties.nextLevel);
		Assert.Equal(2, MenuProperties.levelStars[6]);

		// Zeroing the points and loading again shows the credit had already been written by the
		// debrief.
		CommandPoints.SetCommandPoints(0);
		SaveSystem.Load();
		Assert.Equal(GameSettings.startCommandPoints + total, CommandPoints.GetCommandPoints());

		Run("wait 10");
		// After ten seconds the count-up has ended, so the total text matches the total formatted
		// by GetSpaceToCPAmount.
		Assert.Equal(Functions.GetSpaceToCPAmount(total.ToString()), Text("Debrief(Clone)/FG/MissionTotalScoreText"));
		Run("send Debrief(Clone)/FG/ButtonForward ForwardButtonClicked");
		// The load is polled for at most 30 frames, since a level requested during a frame only
		// loads at that frame's end.
		for (int i = 0; i < 30 && Application.loadedLevelName != "chapter2_intro"; i++)
		{
			Engine.Frame();
		}
		Assert.Equal("chapter2_intro", Application.loadedLevelName);
		Run("wait 1");
		Assert.Equal(GameSettings.mainMenuSceneName, Application.loadedLevelName);

		// No map tap is needed here: Play goes to the mission set as next, Level9.
		Run("send MainScreen/2D/PlayButton PlayButton", "send TopBar SetState SquadScreen", "send TopBar SetState Loading", "wait 1");
		Assert.Equal("Level9", Application.loadedLevelName);
	}

	[Fact]
	public void ARowBelowThirtyFourPointsStillCountsUpToItsValue()
	{
		// The camo bonus is a static setting that other tests read, so it is restored in finally
		// even when an assertion fails.
		int camoBonus = GameSettings.camoCommandPointsBonusValue;
		try
		{
			StartLevel(1, "60 570");
			Run("set GameSettings.camoCommandPointsBonusValue 20", "set LevelStatics.isMissionPlayedSuccessfully true",
				"set LevelStatics.successfulPrimaryMissionCount 1", "spawn Debrief", "wait 10");
			Assert.Equal("20", Text("Debrief(Clone)/FG/CamoBonusScoreText"));
			// A bonus row of 20, below 34, still counts up to show 20. The total is shown with a
			// space separating the thousands.
			Assert.Equal("1 520", Text("Debrief(Clone)/FG/MissionTotalScoreText"));
		}
		finally
		{
			GameSettings.camoCommandPointsBonusValue = camoBonus;
		}
	}

	[Fact]
	public void ResurrectTakesMedalsOrOffersTheMedalsPage()
	{
		StartLevel(1, "60 570");
		SoldierStorage.SoldierData first = SoldierStorage.activeSoldiers[0];
		SoldierStorage.SoldierData second = SoldierStorage.activeSoldiers[1];
		// Marking the first two soldiers dead before the debrief puts them among the evacuated
		// soldiers, where each has a resurrect button.
		first.isDead = true;
		second.isDead = true;
		Run("spawn Debrief", "wait 1");
		Assert.Contains(first, SoldierStorage.evacuatedSoldiers);

		Run("send Debrief(Clone)/FG/Soldier1Bar/ButtonResurrect Resurrect1", "send Popup/RightButton RightButton");
		// Confirming costs resurrectionPriceInMedals from the starting medals, returns the soldier
		// to the living and clears isDead.
		Assert.Equal(GameSettings.startDogTags - GameSettings.resurrectionPriceInMedals, DogTags.GetDogTags());
		Assert.Contains(first, SoldierStorage.livingSoldiers);
		Assert.False(first.isDead);

		// One medal short of the price, the confirm brings the not-enough-medals popup, and
		// neither the medals nor the soldier change.
		DogTags.SetDogTags(GameSettings.resurrectionPriceInMedals - 1);
		Run("send Debrief(Clone)/FG/Soldier2Bar/ButtonResurrect Resurrect2", "send Popup/RightButton RightButton");
		Assert.Equal(TextManager.GetText("NOT_ENOUGH_MEDALS_TOPIC"), PopupHeader());
		Assert.Equal(GameSettings.resurrectionPriceInMedals - 1, DogTags.GetDogTags());
		Assert.Contains(second, SoldierStorage.evacuatedSoldiers);

		// That popup's right button opens the shop on its medals page.
		Run("send Popup/RightButton RightButton", "wait 1");
		Assert.True(Object.FindObjectOfType<RealMoneyMenuNew>() != null);
		Assert.Equal(RealMoneyMenuNew.RealMoneyState.MedalsPage, MenuProperties.realMoneyPageToShow);
	}

	[Fact]
	public void ShareHandsTheLevelsQuoteToTheChosenNetwork()
	{
		StartLevel(1, "60 570");
		Run("spawn Debrief", "send Debrief(Clone)/FG/ShareButton ShareButton", "wait 1", "send Popup/RightButton RightButton");
		// The popup's right button picks the network, and the last post must begin with that
		// network's name and level 1's quote in quotes.
		Assert.StartsWith("Twitter: \"" + MurphyCombatQuotes.GetLevelMurphyCombatQuoteText(1) + "\"", SocialNetworking.posts[SocialNetworking.posts.Count - 1]);
	}
}
