/*
 * Tests the main menu's top bars, map markers and screen changes by loading MainMenuNew, then
 * setting values directly or sending button commands. Engine.Frame lets the bars take up changed
 * balances before their labels are read.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TopBarsShowSpacedCommandPointsAndClampedMedalsButNotOnZombieMissions()
	{
		Run("load MainMenuNew");
		CommandPoints.SetCommandPoints(1234567);
		DogTags.SetDogTags(150);
		Engine.Frame();

		// 1234567 is spaced into threes on both bars, and 150 medals shows as 99 on the mirror
		// bar.
		Assert.Equal("1 234 567", Text("TopBar/PointsBarPos/CPAmountText"));
		Assert.Equal("1 234 567", Text("TopBarMirror/PointsBarPos/CPAmountText"));
		Assert.Equal("99", Text("TopBarMirror/PointsBarPos/DTAmountText"));

		// With the next mission marked as zombie, the mirror bar keeps the earlier amount instead
		// of showing 5.
		MenuProperties.nextMissionIsZombie = true;
		CommandPoints.SetCommandPoints(5);
		Engine.Frame();
		Assert.Equal("1 234 567", Text("TopBarMirror/PointsBarPos/CPAmountText"));
	}

	[Fact]
	public void TapOnUnlockedMarkerSelectsItsLevelAndOtherTapsSelectNone()
	{
		Run("load MainMenuNew");
		// Progress 3 unlocks the marker tapped at 170, 570, which picks level 2; the two later
		// taps leave nextLevel at 2.
		MenuProperties.campaignProgress = 3;
		Run("send MainScreen/2D/PlayButton PlayButton");

		Run("tap 170 570");
		Assert.Equal(2, MenuProperties.nextLevel);
		Assert.Equal("Level2", MenuProperties.nextLevelStr);
		Assert.Equal("2", Text("MapScreen/MissionNumberText"));

		Run("tap 500 570", "tap 900 30");
		Assert.Equal(2, MenuProperties.nextLevel);
	}

	[Fact]
	public void TopBarMovesBetweenScreensAndTogglesStoreOptionsAndDebugPanel()
	{
		Run("load MainMenuNew", "send MainScreen/2D/PlayButton PlayButton", "wait 1");
		TopBarLogic bar = Find<TopBarLogic>("TopBar");
		// After Play the bar sits at the origin and the main screen is hidden.
		Assert.Equal(Vector3.zero, bar.transform.localPosition);
		Assert.False(Host.Find("MainScreen").activeInHierarchy);

		Run("send TopBar/BackButton BackButton");
		Assert.Equal(TopBarLogic.TopBarState.MainScreen, bar.GetState());
		Assert.False(Host.Find("MapScreen").activeInHierarchy);

		// ShopButton toggles: the first press opens the real-money menu and the second closes it.
		Run("send TopBar/ShopButton ShopButton", "wait 1");
		Assert.True(Object.FindObjectOfType<RealMoneyMenuNew>() != null);
		Run("send TopBar/ShopButton ShopButton", "wait 1");
		Assert.True(Object.FindObjectOfType<RealMoneyMenuNew>() == null);

		Run("send TopBar SetState MapScreen", "send TopBar/OptionsButton OptionsButton");
		Assert.True(Object.FindObjectOfType<OptionsLogic>() != null);
		int commandPoints = CommandPoints.GetCommandPoints();
		// With options open, the gui command CP adds 1000000 points.
		Run("gui CP");
		Assert.Equal(commandPoints + 1000000, CommandPoints.GetCommandPoints());
		Run("send TopBar/OptionsButton OptionsButton");
		Assert.True(Object.FindObjectOfType<OptionsLogic>() == null);
		Assert.Equal(TopBarLogic.TopBarState.MapScreen, bar.GetState());
	}
}
