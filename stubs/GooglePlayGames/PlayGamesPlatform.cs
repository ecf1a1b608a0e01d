// Stand-in for Google Play Games (sign-in, leaderboards, cloud save). Nothing leaves this machine: the local
// user signs in unless the host refuses, scores and saved games are kept in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool refuseSignIn;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform ();
		readonly Dictionary<string, long> boards = new Dictionary<string, long> ();
		readonly Dictionary<string, string> savedGames = new Dictionary<string, string> ();

		public static PlayGamesPlatform Activate () {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => this;
		public bool authenticated { get; set; }

		public void Authenticate (Action<bool> callback) {
			authenticated = !refuseSignIn;
			callback (authenticated);
		}

		// Keeps the best score of each board; answers whether the score was recorded.
		public void ReportScore (long score, string board, Action<bool> callback) {
			if (authenticated && score > boards.GetValueOrDefault (board, long.MinValue)) {
				boards [board] = score;
			}
			callback?.Invoke (authenticated);
		}

		public void ShowLeaderboardUI (string board) => Console.WriteLine ("Leaderboard " + board + ": best " + boards [board]);

		public void SaveGame (string fileName, string data, Action<bool> callback) {
			if (authenticated) {
				savedGames [fileName] = data;
			}
			callback (authenticated);
		}

		public void LoadGame (string fileName, Action<bool, string> callback) {
			string data = null;
			callback (authenticated && savedGames.TryGetValue (fileName, out data), data);
		}
	}
}
