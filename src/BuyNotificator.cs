/// <summary>Counts the levels ended (won or lost) in this run.</summary>
public static class BuyNotificator
{
	public static int endedLevels;

	public static void EndOfLevel()
	{
		endedLevels++;
	}
}
