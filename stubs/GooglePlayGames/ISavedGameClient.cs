// Stand-in for the sign-in service's saved games: reads and writes a cloud slot.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>Reads and writes named cloud slots; callbacks answer at once.</summary>
	public interface ISavedGameClient
	{
		void Write(string slot, byte[] data, Action<SavedGameRequestStatus> callback);
		void Read(string slot, Action<SavedGameRequestStatus, byte[]> callback);
	}
}
