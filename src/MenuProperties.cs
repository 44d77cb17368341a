/// <summary>The player's progress and the menu flags; SaveSystem stores every field.</summary>
public static class MenuProperties
{
	/// <summary>
	/// Starts at 1 on a new game; MapScreenLogic rejects any mission number above it.
	/// </summary>
	public static int campaignProgress;
	public static int nextLevel;
	/// <summary>
	/// Kept in step with nextLevel as "Level" plus the number, and also used to name the main menu
	/// scene when a mission is aborted.
	/// </summary>
	public static string nextLevelStr;
	public static int chapterChange;
	public static bool[] isChapterIntroShown;
	public static bool isOutroShown;
	public static bool[] isFirstTimeBonusCollected;
	public static int[] levelStars;
	public static int levelSuccessForRating;
	public static RealMoneyMenuNew.RealMoneyState realMoneyPageToShow;
	public static bool isFirstTimeInGameShopPurchased;
	public static bool isFirstTimeRealMenuShown;
	public static bool isFirstTimeShopCartButtonPressed;
	public static bool nextMissionIsZombie;
	public static bool isAuthenticatedInGoogle;

	/// <summary>
	/// Running Reset here means every field has its new-game value before first use, even when no
	/// save file exists.
	/// </summary>
	static MenuProperties()
	{
		Reset();
	}

	/// <summary>Puts every field back to a new game's value.</summary>
	public static void Reset()
	{
		campaignProgress = 1;
		nextLevel = 1;
		nextLevelStr = "Level1";
		chapterChange = 0;
		// Arrays are replaced with new ones, so any reference held from before a reset keeps the
		// old values.
		isChapterIntroShown = new bool[5];
		isOutroShown = false;
		// Sized 31, so valid indices run from 0 to 30.
		isFirstTimeBonusCollected = new bool[31];
		levelStars = new int[31];
		levelSuccessForRating = 0;
		realMoneyPageToShow = RealMoneyMenuNew.RealMoneyState.MainPage;
		isFirstTimeInGameShopPurchased = false;
		isFirstTimeRealMenuShown = false;
		isFirstTimeShopCartButtonPressed = false;
		nextMissionIsZombie = false;
		isAuthenticatedInGoogle = false;
	}

	/// <summary>Keeps the best star count of each level.</summary>
	public static void SetLevelStars(int index, int stars)
	{
		// Only a higher count is stored: with 2 stars saved, a replay earning 1 leaves 2, and one
		// earning 3 stores 3. An index outside 0 to 30 throws.
		if (stars > levelStars[index])
		{
			levelStars[index] = stars;
		}
	}
}
