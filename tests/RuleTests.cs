/*
 * Checks plain game rules without the GameTest setup: digit spacing, rank thresholds and keeping
 * the best star count.
 */
using Xunit;

public class RuleTests
{
	[Theory]
	[InlineData("999", "999")]
	[InlineData("1000", "1 000")]
	[InlineData("1234567", "1 234 567")]
	public void AmountsAreSpacedInThrees(string digits, string spaced)
	{
		Assert.Equal(spaced, Functions.GetSpaceToCPAmount(digits));
	}

	[Fact]
	public void RanksFollowTheXpThresholds()
	{
		int lieutenant = GameSettings.rankXpThresholds[(int)SoldierStorage.SoldierRanks.Lieutenant];
		Assert.Equal(SoldierStorage.SoldierRanks.Rookie, SoldierStorage.GetRank(0));
		// One point below the Lieutenant threshold is still Sergeant, and int.MaxValue reaches the
		// top rank, General.
		Assert.Equal(SoldierStorage.SoldierRanks.Sergeant, SoldierStorage.GetRank(lieutenant - 1));
		Assert.Equal(SoldierStorage.SoldierRanks.Lieutenant, SoldierStorage.GetRank(lieutenant));
		Assert.Equal(SoldierStorage.SoldierRanks.General, SoldierStorage.GetRank(int.MaxValue));
	}

	[Fact]
	public void LevelStarsKeepTheBest()
	{
		MenuProperties.SetLevelStars(4, 3);
		// A lower result of 1 does not replace the stored 3.
		MenuProperties.SetLevelStars(4, 1);
		Assert.Equal(3, MenuProperties.levelStars[4]);
	}
}
