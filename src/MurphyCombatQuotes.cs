/// <summary>The combat quote of each level (index = level number) and whether the player collected it.</summary>
public static class MurphyCombatQuotes
{
	public static bool[] isCollected = new bool[32];

	public static bool IsCollectedMurphyCombatQuote(int level)
	{
		return isCollected[level];
	}

	public static string GetLevelMurphyCombatQuoteText(int level)
	{
		return TextManager.GetText("MURPHY_COMBAT_QUOTE_" + level);
	}
}
