/// <summary>The player's command points, the in-game currency.</summary>
public static class CommandPoints
{
	public enum CommandPointsType
	{
		PrimaryMission,
		SecondaryMission
	}

	/// <summary>
	/// The balance starts at GameSettings.startCommandPoints and lives only in this static field.
	/// </summary>
	private static int commandPoints = GameSettings.startCommandPoints;

	public static int GetCommandPoints()
	{
		return commandPoints;
	}

	public static void AddCommandPoints(int amount)
	{
		commandPoints += amount;
	}

	public static void ReduceCommandPoints(int amount)
	{
		// There is no floor, so reducing by more than is held leaves a negative balance.
		commandPoints -= amount;
	}

	public static void SetCommandPoints(int amount)
	{
		commandPoints = amount;
	}
}
