// Stand-in for the sign-in service's cloud saves: slots kept in memory for as long as the platform lives.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>Cloud slots in a dictionary; refuses with AuthenticationError while nobody is signed in.</summary>
	internal class InMemorySavedGameClient : ISavedGameClient
	{
		private readonly LocalUser user;
		private readonly Dictionary<string, byte[]> slots = new Dictionary<string, byte[]>();

		public InMemorySavedGameClient(LocalUser user)
		{
			this.user = user;
		}

		public void Write(string slot, byte[] data, Action<SavedGameRequestStatus> callback)
		{
			if (!user.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError);
				return;
			}
			slots[slot] = (byte[])data.Clone();
			callback(SavedGameRequestStatus.Success);
		}

		public void Read(string slot, Action<SavedGameRequestStatus, byte[]> callback)
		{
			if (!user.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			slots.TryGetValue(slot, out byte[] data);
			callback(SavedGameRequestStatus.Success, data);
		}
	}
}
