// Stand-in for the sign-in and leaderboard services: Unity's Social API (UnityEngine.Social,
// UnityEngine.SocialPlatforms, its GameCenter part for the iOS lines) and the Google Play Games plug-in
// (GooglePlayGames.PlayGamesPlatform). A local user signs in (unless a test has the service refuse);
// reported scores and achievement progress are kept, and the leaderboard and achievement screens print
// them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { AllTime = 2 }

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		bool underage { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The service all platforms reach here: one local user, the best score of each board, the progress
	// of each achievement.
	public class LocalService : ISocialPlatform, ILocalUser
	{
		public static bool refuseSignIn;
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		static bool signedIn;

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public string userName { get { return signedIn ? "LocalPlayer" : string.Empty; } }
		public string id { get { return signedIn ? "0" : string.Empty; } }
		public bool underage { get { return false; } }

		// The answer comes on the next frame, as a real sign-in answers later.
		public void Authenticate(Action<bool> callback)
		{
			Loop.Later(() =>
			{
				signedIn = !refuseSignIn;
				callback(signedIn);
			});
		}
		public void SignOut() { signedIn = false; }
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (signedIn) scores[board] = scores.ContainsKey(board) ? Math.Max(scores[board], score) : score;
			callback(signedIn);
		}
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (signedIn) achievements[achievementID] = achievements.ContainsKey(achievementID) ? Math.Max(achievements[achievementID], progress) : progress;
			callback(signedIn);
		}
		public void ShowAchievementsUI()
		{
			Debug.Log("[Achievements]");
			foreach (KeyValuePair<string, double> a in achievements) Debug.Log("  " + a.Key + " " + a.Value.ToString("0") + "%");
		}
		public void ShowLeaderboardUI() { ShowLeaderboardUI(string.Empty); }
		public void ShowLeaderboardUI(string board)
		{
			Debug.Log("[Leaderboard " + board + "]");
			foreach (KeyValuePair<string, long> s in scores) if (board == string.Empty || board == s.Key) Debug.Log("  " + s.Key + " " + userName + " " + s.Value);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : LocalService
	{
		public static void ShowLeaderboardUI(string board, TimeScope scope) { new LocalService().ShowLeaderboardUI(board); }
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active = new LocalService();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : LocalService
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Social.Active = Instance;
			return Instance;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { Success = 0 }
}
