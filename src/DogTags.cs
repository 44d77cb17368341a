/// <summary>The player's medals.</summary>
public static class DogTags
{
	/// <summary>
	/// Starts at GameSettings.startDogTags; ReduceDogTags has no floor, so the count can drop below
	/// zero.
	/// </summary>
	private static int dogTags = GameSettings.startDogTags;

	public static int GetDogTags()
	{
		return dogTags;
	}

	public static void AddDogTags(int amount)
	{
		dogTags += amount;
	}

	public static void ReduceDogTags(int amount)
	{
		dogTags -= amount;
	}

	public static void SetDogTags(int amount)
	{
		dogTags = amount;
	}
}
