/*
 * One row of the daily mission list. SetItem fills the labels, progress bar and claim button from
 * values given by DailyMissionPanel, and keeps the panel for later. TakeReward disables the claim
 * and asks the panel to collect the prize. When coins come back, it redraws the row from
 * GameData's mission data for the same id.
 */
using DailyMissionHayVaiLoz;
using UnityEngine;

namespace DailyMissionHayVaiLoz {
    public class DailyMissionItem : MonoBehaviour {
        public int id;
        public UILabel lbID, lbDesc, lbCoin, lbProg, lbClaim;
        public UISprite sprProg;
        public BoxCollider claimCol;
        DailyMissionPanel dpanel;

        public void SetItem (int id, string desc, int coin, int current, int target, bool canCollect, DailyMissionPanel p) {
            this.id = id;
            dpanel = p;
            // id is zero-based, so the label shows id + 1; the bracketed codes are label markup
            // for bold and colour.
            lbID.text = "[b]" + (id+1).ToString () + "";
            lbDesc.text = desc;
            lbCoin.text = "[b]" + coin + "";
            lbProg.text = "[b][FFFD00FF]" + current + "[-]/" + (target).ToString ();
            // The bar is 74 pixels wide at full progress. The ratio is clamped, so 5 of 10 gives
            // 37 and anything past the target stays at 74.
            sprProg.width = (int) (74f * Mathf.Clamp01 ((float) current / target));
            lbClaim.text = GameData.instance.usingLanguage["claim"].Value;

            if (canCollect) {
                claimCol.enabled = true;
                lbClaim.color = Color.white;
            } else {
                // Turning off the collider disables claiming; the text is dimmed to alpha 95.
                claimCol.enabled = false;
                lbClaim.color = new Color32 (255, 255, 255, 95);
            }
        }

        public void TakeReward () {
            claimCol.enabled = false;
            claimCol.GetComponent<UISprite> ().color = new Color32 (255, 255, 255, 95);
            int coin = dpanel.CollectPrize (id, gameObject);

            DailyMissionItemData data = GameData.instance.GetDailyGoalData (id);
            // The row is redrawn only for a positive return, using the mission's current stage as
            // the new target. Otherwise it stays dimmed.
            if (coin > 0) {
                lbCoin.text = "[b]" + coin + "";
                lbProg.text = "[b][FFFD00FF]" + data.amount + "[-]/" + data.GetCurrentStage ();
                sprProg.width = (int) (74f * Mathf.Clamp01 ((float) data.amount / data.GetCurrentStage ()));
                lbDesc.text = data.GoalDesc;
            }
        }
    }
}
