// Stand-in for the sign-in service's saved games: the outcome of a cloud read or write.
namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}
}
