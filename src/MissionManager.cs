/*
 * Tracks the current level's missions during a run and writes their best results into
 * UserDataManager's level record. StartTracking takes missions from the chosen level, or three
 * default tasks when none is chosen, and clears the per-run completion flags.
 * UpdateCompletionStatus latches each mission's completion, reports it, refreshes the HUD and
 * saves. StopTracking keeps the higher of the old and new stars, score and per-mission progress.
 * StartTracking must run first, because MissionsStatus and the progress helpers index missions
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoSingleton<MissionManager>
{
    #region Mission values
    protected LevelTask[] missions;

    public LevelTask[] CurrentMissions { get { return missions; } }
    #endregion

    #region Tracking Methods
    public void StartTracking()
    {
        if (MonoSingleton<UserDataManager>.Instance.CurrentLevel != null)
        {
            missions = MonoSingleton<UserDataManager>.Instance.CurrentLevel.Missions;
        } else
        {
            // Three default tasks keep the fixed three-step loops in this class in range.
            missions = new LevelTask[] { new LevelTask(), new LevelTask(), new LevelTask() };
        }

        for (int i = 0; i < missions.Length; i++)
        {
            missions[i].StartTracking();
        }

        for (int i = 0; i < 3; i++)
            MonoSingleton<UserDataManager>.Instance.gameProgress.currentMissionProgress[i] = false;
    }

    public void StopTracking()
    {
        if (MonoSingleton<UserDataManager>.Instance.CurrentLevel != null)
        {
            // Stars only rise: MissionsStatus returns -1 when nothing is done, matching an
            // unplayed record, else the count of completed missions.
            MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Stars = MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Stars < MissionsStatus() ? MissionsStatus() : MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Stars;
            // Score is the run's distance, kept only when it beats the stored score.
            MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Score = MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Score < MonoSingleton<UserDataManager>.Instance.gameProgress.distance ? MonoSingleton<UserDataManager>.Instance.gameProgress.distance : MonoSingleton<UserDataManager>.Instance.CurrentLevelData.Score;

            for (int i = 0; i < 3; i++)
            {
                MonoSingleton<UserDataManager>.Instance.CurrentLevelData.MissionProgress[i] = MonoSingleton<UserDataManager>.Instance.CurrentLevelData.MissionProgress[i] < GetProgress(i) ? GetProgress(i) : MonoSingleton<UserDataManager>.Instance.CurrentLevelData.MissionProgress[i];
            }
        }
    }

    public void UpdateCompletionStatus()
    {
        if (missions == null)
        {
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            if (!MonoSingleton<UserDataManager>.Instance.gameProgress.currentMissionProgress[i])
            {

                // Once a flag is true it is not checked again, so each mission's event fires at
                // most once per run.
                MonoSingleton<UserDataManager>.Instance.gameProgress.currentMissionProgress[i] = missions[i].Completed();

                /// track missions completion event, of a level's missions only (default tasks have no level)
                if (missions[i].Completed() && MonoSingleton<UserDataManager>.Instance.CurrentLevel != null)
                {
                    // missions completed event
                    Dictionary<string, object> eventData = new Dictionary<string, object> {
                            { "level", MonoSingleton<UserDataManager>.Instance.CurrentLevel.Level },
                            { "stars", (i + 1) }
                        };
                    // The "stars" value sent is the mission's position, 1 to 3, not a count of
                    // completed missions.
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Level_MissionsCompleted, eventData);
                }
            }
        }

        UIHUDView.Instance.UpdateMissionProgress(GetTotalProgress());
        MonoSingleton<UserDataManager>.Instance.Save();
    }

    public int MissionsStatus()
    {
        int result = 0;

        for (int i = 0; i < missions.Length; i++)
        {
            result += missions[i].Completed() ? 1 : 0;
        }
        // Zero completed returns -1 rather than 0, the same value as an unplayed level's Stars.
        if (result == 0)
        {
            return -1;
        }
        return result;
    }
    #endregion

    #region Helpers

    public float GetProgress(int mission)
    {
        // Each mission's progress is measured from the previous mission's targetValue; the first
        // starts from 0.
        return missions[mission].GetProgress(mission == 0 ? 0 : missions[mission - 1].targetValue);
    }

    public float GetTotalProgress()
    {
        float result = 0;

        for (int i = 0; i < missions.Length; i++)
        {
            // Adds the three progress values with the same previous-target rule as GetProgress.
            result += missions[i].GetProgress(i == 0 ? 0 : missions[i - 1].targetValue);
        }

        return result;
    }
    #endregion
}
