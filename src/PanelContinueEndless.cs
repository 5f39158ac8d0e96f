/*
 * Offers a second chance to the stickman passed to ShowPanel. That call freezes every player,
 * stops the CountGameTime invoke, and starts a 10-second countdown shown by FixedUpdate. Paying
 * 500 coins or finishing a rewarded video heals the stickman and hides the panel with StartCount.
 * Running out of time, or ForceHide, unfreezes the players, deals 999 damage and hides the panel
 * without StartCount. Both paths restart game time.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelContinueEndless : MonoBehaviour
{
    public GameObject panel;
    public UILabel lbTime;

    float totalTime = 10;
    float openTime;

    int RespawnPrice = 500;

    Stickman s;

    bool showing;

    /// <summary>
    /// Set once the video reward arrives; the next ShowPanel clears it.
    /// </summary>
    bool watchingVideo;

    private void FixedUpdate()
    {
        if (!showing) return;
        if (watchingVideo) return;

        float lastingTime = Time.time - openTime;
        // Rounding up shows 10 at open and reaches 0 after 10 seconds, e.g. 10 - 3.7 = 6.3 shows
        // 07.
        int remainTime = Mathf.CeilToInt(totalTime - lastingTime);

        // HidePanel clears showing, so this branch runs once per opening.
        if(remainTime <= 0)
        {
            foreach (Stickman stickman in GameplayController.instance.players)
            {
                stickman.movement.DeFreeze();
            }

            // No attacker is passed, and the damage goes through the first part in
            // listStickmanPart.
            s.TakeDamage(null, 999, s.listStickmanPart[0]);

            HidePanel(false);

            lbTime.text = "00:00";
        }
        else
        {
            lbTime.text = "00:" + remainTime.ToString("00");
        }
    }

    public void ShowPanel(Stickman s)
    {
        watchingVideo = false;
        showing = true;
        panel.SetActive(true);
        openTime = Time.time;

        this.s = s;

        foreach (Stickman stickman in GameplayController.instance.players)
        {
            stickman.movement.Freeze();
        }

        // Game time stays stopped while the choice is open; HidePanel restarts it through
        // StartGameTime.
        GameplayController.instance.CancelInvoke("CountGameTime");
    }

    public void ForceHide()
    {
        foreach (Stickman stickman in GameplayController.instance.players)
        {
            stickman.movement.DeFreeze();
        }

        s.TakeDamage(null, 999, s.listStickmanPart[0]);

        HidePanel(false);

        lbTime.text = "00:00";
    }

    public void HidePanel(bool count)
    {
        showing = false;
        panel.SetActive(false);
        if (count)
            GameplayController.instance.StartCount();
        GameplayController.instance.StartGameTime();
    }

    void Respawn()
    {
        s.Heal();
        HidePanel(true);
    }

    public void RespawnWithCoin()
    {
        // Too few coins does nothing, and the countdown keeps running.
        if (GameData.instance.Coin >= RespawnPrice)
        {
            GameData.instance.Coin -= RespawnPrice;
            Respawn();
        }
    }

    public void RespawnWithVideo()
    {
        UnityEvent successevent = new UnityEvent();
        successevent.AddListener(callsucessrespawnvideo);

        ShowAdmob.Instance.ShowAd(successevent);
    }

    public void callsucessrespawnvideo()
    {
        watchingVideo = true;
        Respawn();
    }
}
