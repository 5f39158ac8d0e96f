/*
 * Shows the daily missions as items in a scroll grid, lets the player collect each mission's coin
 * reward, and keeps a tick icon matching GameData.CheckHasGoalDone. Start resets the daily goals
 * once the calendar date passes the stored DailyMissionDay, then listens to OnDailyGoalDone until
 * OnDestroy. OpenPanel builds the items and HidePanel destroys them, each moving MenuUI.MenuLevel
 * by one. Items call CollectPrize with their id, and ShowDoneGoal refreshes any items on display
 * whenever a goal completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

namespace DailyMissionHayVaiLoz
{
    public class DailyMissionPanel : MonoBehaviour
    {
        private GameData gdata;
        public GameObject tickicon;
        public GameObject panel;
        public DailyMissionItem dailymissionitemprefab;
        public UIScrollView scview;
        public UIGrid grd;
        public MenuUI mUI;

        // Use this for initialization
        void Start()
        {
            gdata = GameData.instance;
            // Today's date at midnight; the strict comparison means the reset runs once per new
            // day, e.g. a stored date of yesterday triggers it while today's does not.
            DateTime timeD = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
            if (timeD > gdata.DailyMissionDay)
            {
                gdata.ResetDailyGoals();
                gdata.DailyMissionDay = timeD;
            }
            // Paired with the removal in OnDestroy so GameData stops calling this handler once the
            // panel is gone.
            gdata.OnDailyGoalDone += ShowDoneGoal;
            if (gdata.CheckHasGoalDone())
            {
                tickicon.SetActive(true);
            }
            else
            {
                tickicon.SetActive(false);
            }

            // Overwrites any MenuUI assigned in the inspector with the first one found in the
            // scene.
            mUI = FindObjectOfType<MenuUI>();
        }

        private void OnDestroy()
        {
            gdata.OnDailyGoalDone -= ShowDoneGoal;
        }

        void ShowDoneGoal(DailyMissionItemData ddataO)
        {
            

            if (gdata.CheckHasGoalDone())
            {
                tickicon.SetActive(true);
            }
            else
            {
                tickicon.SetActive(false);
            }

            if (panel.activeSelf)
            {
                // Refreshes items in place; each item's id is used as an index into
                // gdata.dailymissions, so ids must match list positions.
                for (int i = grd.transform.childCount - 1; i >= 0; i--)
                {
                    DailyMissionItem ddaily = grd.transform.GetChild(i).GetComponent<DailyMissionItem>();
                    DailyMissionItemData ddata = gdata.dailymissions[ddaily.id];

                    ddaily.SetItem(ddata.id, ddata.GoalDesc, ddata.GetCurrentReward(), ddata.amount, ddata.GetCurrentStage(), ddata.CanCollect(), this);
                }
            }
            

            
        }

        public void OpenPanel()
        {
            ShowAdmob.Instance.ShowInterstitial();

            foreach (DailyMissionItemData dailydata in gdata.dailymissions)
            {
                // Only missions with stages left are listed: with 3 stages, Count - 1 is 2, so the
                // item shows while lastStage is 0 or 1.
                if (dailydata.lastStage < dailydata.stages.Count - 1)
                {
                    var item = Instantiate(dailymissionitemprefab, grd.transform);
                    item.SetItem(dailydata.id, dailydata.GoalDesc, dailydata.GetCurrentReward(), dailydata.amount, dailydata.GetCurrentStage(), dailydata.CanCollect(), this);
                    if (dailydata.CanCollect())
                    {
                        // Collectable missions are moved to the top of the grid.
                        item.transform.SetAsFirstSibling();
                    }
                }
            }

            scview.ResetPosition();
            grd.Reposition();
            panel.SetActive(true);

            // Undone by the decrement in HidePanel.
            mUI.MenuLevel++;
        }

        public void HidePanel()
        {
            mUI.MenuLevel--;
            panel.SetActive(false);
            for (int i = grd.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(grd.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Returns the reward of the mission's stage after collecting, for the calling item to
        /// show, or 0 when no mission has this id.
        /// </summary>
        public int CollectPrize(int id,GameObject itemCall)
        {
            foreach (DailyMissionItemData dailydata in GameData.instance.dailymissions)
            {
                if (dailydata.id == id)
                {
                    int reward = dailydata.getPrize();
                    gdata.Coin += reward;
                    dailydata.lastStage = dailydata.getStage();

                    if (GameData.instance.CheckHasGoalDone())
                    {
                        tickicon.SetActive(true);
                    }
                    else
                    {
                        tickicon.SetActive(false);
                    }

                    if (dailydata.TotallyDone())
                    {
                        // Taken out of the grid first, since Destroy waits for the frame's end.
                        itemCall.transform.parent = null;
                        Destroy(itemCall.gameObject);
                        grd.Reposition();
                        // Invoke finds ResetScroll by name, so renaming that method silently stops
                        // the scroll reset.
                        Invoke("ResetScroll", .02f);
                    }

                    return dailydata.GetCurrentReward();
                }
            }
            return 0;
        }

        void ResetScroll()
        {
            scview.ResetPosition();
        }
    }
}
