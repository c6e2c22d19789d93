// Stand-in for the Unity engine's social API: Social, the SocialPlatforms interfaces and a plain local platform.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// A plain field that stays null once set to null, so Social calls then throw; Unity's
		/// Active getter recreates the default platform when it is null.
		/// </summary>
		public static ISocialPlatform Active = new Local();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, Offline }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		bool isFriend { get; }
		UserState state { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
		void LoadFriends(Action<bool> callback);
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface IAchievement
	{
		void ReportProgress(Action<bool> callback);
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription { }
	public interface ILeaderboard { }
	public interface IScore { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void Authenticate(ILocalUser user, Action<bool, string> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		IAchievement CreateAchievement();
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		bool GetLoading(ILeaderboard board);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The default platform: nobody signed in; reported progress and best scores are kept in memory.
	public class Local : ISocialPlatform, ILocalUser
	{
		public readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser => this;
		/// <summary>
		/// Sign-in always fails here; Unity's local platform signs in a local user and reports
		/// success.
		/// </summary>
		public void Authenticate(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
		public void Authenticate(ILocalUser user, Action<bool, string> callback) => callback?.Invoke(false, "No user signed in");
		public void LoadFriends(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => callback?.Invoke(new IUserProfile[0]);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// Progress and scores are recorded with no signed-in user; Unity's local platform
			// refuses them until sign-in.
			this.progress[achievementID] = Math.Max(progress, this.progress.GetValueOrDefault(achievementID));
			callback?.Invoke(true);
		}
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);
		public void LoadAchievements(Action<IAchievement[]> callback) =>
			callback?.Invoke(progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
		public IAchievement CreateAchievement() => new Achievement();
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = Math.Max(score, scores.GetValueOrDefault(board, long.MinValue));
			callback?.Invoke(true);
		}
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) => callback?.Invoke(new IScore[0]);
		public void LoadScores(ILeaderboard board, Action<bool> callback) => callback?.Invoke(false);
		/// <summary>
		/// Null here, where Unity's local platform returns a new leaderboard.
		/// </summary>
		public ILeaderboard CreateLeaderboard() => null;
		public bool GetLoading(ILeaderboard board) => false;
		public void ShowAchievementsUI() => Debug.Log("ShowAchievementsUI");
		public void ShowLeaderboardUI() => Debug.Log("ShowLeaderboardUI");

		public void Authenticate(Action<bool> callback) => Authenticate(this, callback);
		public void Authenticate(Action<bool, string> callback) => Authenticate(this, callback);
		public void LoadFriends(Action<bool> callback) => LoadFriends(this, callback);
		public IUserProfile[] friends => new IUserProfile[0];
		public bool authenticated => false;
		public bool underage => false;
		public string userName => "";
		public string id => "";
		public bool isFriend => false;
		public UserState state => UserState.Offline;
		public Texture2D image => null;

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
			public bool hidden => false;
			public DateTime lastReportedDate => DateTime.MinValue;
			public void ReportProgress(Action<bool> callback) => Social.ReportProgress(id, percentCompleted, callback);
		}
	}
}
