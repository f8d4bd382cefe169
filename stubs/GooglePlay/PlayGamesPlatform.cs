// Stand-in for the Google Play Games plugin's platform (GooglePlayGames.PlayGamesPlatform): sign-in, achievements,
// leaderboards and the saved-game client, kept in this process's memory. Sign-in succeeds as one local player;
// achievement progress and reported scores are kept; saved games are kept by name (SavedGameClient.cs); the UIs the
// game asks for show nothing, since nobody is at the screen. The real-time part is in RealTime/ (same partial class).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public sealed partial class PlayGamesPlatform
	{
		static PlayGamesPlatform sInstance;

		PlayGamesClientConfiguration mConfiguration = PlayGamesClientConfiguration.DefaultConfiguration;
		bool mSignedIn;
		SavedGameClient mSavedGameClient;

		/// <summary>Achievement id → progress (0-100) the game reported.</summary>
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		/// <summary>Every score the game reported, in order.</summary>
		public readonly List<IScore> Scores = new List<IScore>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null) sInstance = new PlayGamesPlatform();
				return sInstance;
			}
		}

		/// <summary>Host side: a fresh service (signed out, nothing reported or saved), as a new run sees it.</summary>
		public static void Reset()
		{
			sInstance = null;
		}

		/// <summary>Host side: the game starts again on this device: signed out and not configured, while the service keeps what
		/// was reported and saved.</summary>
		public static void Restart()
		{
			Instance.mSignedIn = false;
			Instance.mConfiguration = PlayGamesClientConfiguration.DefaultConfiguration;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance.mConfiguration = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		internal bool SavedGamesEnabled { get { return mConfiguration.EnableSavedGames; } }
		// invitations reach the signed-in player only
		internal InvitationReceivedDelegate InvitationDelegate { get { return mSignedIn ? mConfiguration.InvitationDelegate : null; } }

		public void Authenticate(Action<bool> callback)
		{
			mSignedIn = true;
			if (callback != null) callback(true);
		}

		public bool IsAuthenticated()
		{
			return mSignedIn;
		}

		public string GetUserEmail()
		{
			return mSignedIn ? "player@localhost" : null;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = mSignedIn && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				double before;
				Achievements.TryGetValue(achievementID, out before);
				Achievements[achievementID] = Math.Max(before, Math.Min(100.0, progress));
			}
			if (callback != null) callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = mSignedIn && !string.IsNullOrEmpty(board);
			if (ok) Scores.Add(new Score(board, score));
			if (callback != null) callback(ok);
		}

		/// <summary>The scores kept on the board (only the local player plays here).</summary>
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] found = mSignedIn ? Scores.Where(s => s.leaderboardID == leaderboardID).ToArray() : new IScore[0];
			if (callback != null) callback(found);
		}

		public void ShowAchievementsUI() { }

		public void ShowLeaderboardUI() { }

		public void ShowLeaderboardUI(string leaderboardId) { }

		public ISavedGameClient SavedGame
		{
			get
			{
				if (mSavedGameClient == null) mSavedGameClient = new SavedGameClient(this);
				return mSavedGameClient;
			}
		}

		sealed class Score : IScore
		{
			public Score(string board, long value) { leaderboardID = board; this.value = value; }
			public string leaderboardID { get; set; }
			public long value { get; set; }
		}
	}
}
