using System;
using System.Collections.Generic;
using UnityEngine;

// Checks the inspector list of achievements against the GameProgress counters it watches. A newly
// reached one is marked in gameProgress.achievementCompletion and reported to Social.
public class AchievementManager : MonoSingleton<AchievementManager>
{
	public enum Counter
	{
		CostumesUnlocked,
		PowerUpsUnlocked,
		LevelsCompleted,
		HeadStartsUsed,
		MagnetCoinHits
	}

	[Serializable]
	public class Achievement
	{
		public string id;
		public Counter counter;
		public int target;
	}

	public List<Achievement> achievements = new List<Achievement>();

	// Ids already reached; Init rebuilds it from the saved progress (also after a data reset).
	private HashSet<string> reached = new HashSet<string>();

	public override void Init()
	{
		reached.Clear();
		foreach (KeyValuePair<string, bool> pair in MonoSingleton<UserDataManager>.Instance.gameProgress.achievementCompletion)
		{
			if (pair.Value)
			{
				reached.Add(pair.Key);
			}
		}
	}

	public void UpdateAchievementsStatus()
	{
		GameProgress progress = MonoSingleton<UserDataManager>.Instance.gameProgress;
		foreach (Achievement achievement in achievements)
		{
			if (reached.Contains(achievement.id) || CounterValue(progress, achievement.counter) < achievement.target)
			{
				continue;
			}
			reached.Add(achievement.id);
			progress.achievementCompletion[achievement.id] = true;
			// As SocialGame.ReportProgress: nothing is reported while the user is signed out.
			if (Social.localUser.authenticated)
			{
				string id = achievement.id;
				Social.ReportProgress(id, 100.0, delegate(bool success)
				{
					Debug.Log("Achievement " + id + " reported: " + success);
				});
			}
		}
	}

	private static int CounterValue(GameProgress progress, Counter counter)
	{
		switch (counter)
		{
			case Counter.CostumesUnlocked: return progress.CostumesUnlocked;
			case Counter.PowerUpsUnlocked: return progress.PowerUpsUnlocked;
			case Counter.LevelsCompleted: return progress.levelsCompleted;
			case Counter.HeadStartsUsed: return progress.headStartsUsed;
			default: return progress.environmentTriggerDataDictionary["Global"].coinHitsWithMagnetPower;
		}
	}
}
