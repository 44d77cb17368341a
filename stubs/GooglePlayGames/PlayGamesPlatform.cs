// Stand-in for the sign-in service (achievements, leaderboards, cloud saves): a local player, answers at once.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
	/// <summary>The sign-in service: a local player signs in, and it keeps unlocks, best scores and cloud slots.</summary>
	public class PlayGamesPlatform
	{
		/// <summary>Makes sign-in fail. Only tests set it; the game never does.</summary>
		public static bool refuseSignIn;
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		public LocalUser localUser = new LocalUser();
		public HashSet<string> unlockedAchievements = new HashSet<string>();
		public Dictionary<string, long> bestScores = new Dictionary<string, long>();
		public ISavedGameClient SavedGame { get; }

		private PlayGamesPlatform()
		{
			SavedGame = new InMemorySavedGameClient(localUser);
		}

		/// <summary>Starts a fresh service and makes it the Instance.</summary>
		public static PlayGamesPlatform Activate()
		{
			Instance = new PlayGamesPlatform();
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			if (!refuseSignIn)
			{
				localUser.authenticated = true;
			}
			callback(localUser.authenticated);
		}

		public bool IsAuthenticated()
		{
			return localUser.authenticated;
		}

		public void SignOut()
		{
			localUser.authenticated = false;
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (!localUser.authenticated || string.IsNullOrEmpty(achievementId))
			{
				callback(false);
				return;
			}
			unlockedAchievements.Add(achievementId);
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!localUser.authenticated)
			{
				callback(false);
				return;
			}
			if (!bestScores.TryGetValue(board, out long best) || score > best)
			{
				bestScores[board] = score;
			}
			callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGamesPlatform: achievements UI, unlocked: " + string.Join(", ", unlockedAchievements));
		}

		public void ShowLeaderboardUI(string board)
		{
			bestScores.TryGetValue(board, out long best);
			Debug.Log("PlayGamesPlatform: leaderboard UI " + board + ", best score: " + best);
		}
	}
}
