// Stand-in for the Unity engine: the local social platform (a signed-in local user; progress and scores in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			bool m_Authenticated;

			public string userName { get { return m_Authenticated ? "Local player" : ""; } }
			public string id { get { return m_Authenticated ? "local" : ""; } }
			public bool authenticated { get { return m_Authenticated; } }

			public void Authenticate(Action<bool> callback)
			{
				m_Authenticated = true;
				if (callback != null) callback(true);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }

			public override string ToString() { return id + " - " + percentCompleted + " - " + completed; }
		}

		class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get; set; }
			public DateTime date { get; set; }

			public override string ToString() { return "Rank: '" + userID + "' Value: '" + value + "' Date: '" + date + "'"; }
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
		}

		readonly LocalUser m_User = new LocalUser();
		readonly List<Achievement> m_Achievements = new List<Achievement>();
		readonly List<Score> m_Scores = new List<Score>();

		public ILocalUser localUser { get { return m_User; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!m_User.authenticated) { if (callback != null) callback(false); return; }
			Achievement a = m_Achievements.Find(x => x.id == achievementID);
			if (a == null) m_Achievements.Add(a = new Achievement { id = achievementID });
			a.percentCompleted = progress;
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!m_User.authenticated) { if (callback != null) callback(false); return; }
			m_Scores.Add(new Score { leaderboardID = board, value = score, userID = m_User.id, date = DateTime.Now });
			if (callback != null) callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] result = m_User.authenticated ? m_Achievements.ToArray() : new IAchievement[0];
			if (callback != null) callback(result);
		}

		// Highest first.
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			List<Score> list = m_Scores.FindAll(s => s.leaderboardID == leaderboardID);
			list.Sort((a, b) => b.value.CompareTo(a.value));
			if (callback != null) callback(m_User.authenticated ? list.ToArray() : new IScore[0]);
		}

		public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

		public void ShowAchievementsUI() { Debug.Log("Social: achievements UI (" + m_Achievements.Count + " achievements)"); }
		public void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI (" + m_Scores.Count + " scores)"); }
	}
}
