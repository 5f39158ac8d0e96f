/*
 * Tracks one daily mission's progress and rewards. Its progress amount and highest claimed stage
 * live in PlayerPrefs under keys built from id, so they survive restarts, and two missions with
 * the same id would share them. The stage lists come from the mission data: getStage compares
 * amount with them, getPrize adds up the rewards not yet claimed, and the NextIndex helpers choose
 * what the UI shows next. Claiming means raising lastStage. No method here does that by itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DailyMissionHayVaiLoz
{
    /// <summary>
    /// One daily mission: progress (amount) against rising stages, each paying its reward once.
    /// </summary>
    public class DailyMissionItemData
    {
        public int id;
        public DAILY_MISSION type;
        public List<int> stages = new List<int>();
        public List<int> rewards = new List<int>();

        public DailyMissionItemData(int id, DAILY_MISSION type)
        {
            // id is the mission's index in GameData.dailymissions, and it is the suffix of both
            // PlayerPrefs keys.
            this.id = id;
            this.type = type;
        }

        public int amount
        {
            get { return PlayerPrefs.GetInt("DailyAmount" + id, 0); }
            set { PlayerPrefs.SetInt("DailyAmount" + id, value); }
        }

        // Highest stage already claimed, -1 when nothing is.
        public int lastStage
        {
            get { return PlayerPrefs.GetInt("DailyStage" + id, -1); }
            set { PlayerPrefs.SetInt("DailyStage" + id, value); }
        }

        public string GoalDesc
        {
            // The text key is "mission_" plus the lowercased type name. For USE_BOOSTER that gives
            // mission_use_booster, and the current stage goal fills its format slot.
            get { return string.Format(GameData.instance.usingLanguage["mission_" + type.ToString().ToLower()].Value, GetCurrentStage()); }
        }

        int NextIndex()
        {
            // The index is clamped to the last stage, so it stays in range once everything is
            // claimed. With stages [5,10,20] and lastStage 2, min(3,2) gives index 2, a goal of
            // 20.
            return Mathf.Min(lastStage + 1, stages.Count - 1);
        }

        public int GetCurrentStage()
        {
            return stages[NextIndex()];
        }

        public int GetCurrentReward()
        {
            // A finished mission shows no reward instead of repeating the last stage's reward.
            return TotallyDone() ? 0 : rewards[NextIndex()];
        }

        // Highest stage the amount has reached, -1 when none.
        public int getStage()
        {
            int stage = -1;
            for (int i = 0; i < stages.Count; i++)
            {
                if (amount >= stages[i])
                    stage = i;
            }
            return stage;
        }

        public int getPrize()
        {
            int prize = 0;
            // This sums every reached but unclaimed stage. With lastStage -1 and amount 12 against
            // [5,10,20], it pays rewards[0]+rewards[1].
            for (int i = lastStage + 1; i <= getStage(); i++)
            {
                prize += rewards[i];
            }
            return prize;
        }

        public bool CanCollect()
        {
            return getStage() > lastStage;
        }

        public bool TotallyDone()
        {
            return lastStage >= stages.Count - 1;
        }
    }
}
