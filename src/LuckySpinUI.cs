/*
 * Runs a prize wheel that can be spun for coins, after a rewarded video, or with a free turn that
 * returns freespinduration seconds after GameData's LastTimeFreeSpin. StartSpin picks the prize by
 * weighted roll before any animation; coroSpin then turns the wheel a few full turns, slows it
 * onto that slot, pays through Reward, and blinks the lights. The video callback only queues the
 * spin, and Update runs the queue. The spinning flag blocks new spins and stops the once-a-second
 * timer from switching the spin buttons mid-spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SpinSlot
{
    public SLOT_TYPE sType;
    public int num;
    /// <summary>
    /// Chance weight: getRandomPrize adds these in slot order and compares the sum with a roll from
    /// 0 to 98.
    /// </summary>
    public int winrate;
    /// <summary>
    /// Its world position is where the slot sits on the wheel; coroSpin aims the stop at it.
    /// </summary>
    public Transform transfrom;
    public GameObject lightUp;

    public override string ToString()
    {
        return sType.ToString() + ":" + num;
    }
}

public class LuckySpinUI : MonoBehaviour
{
    public SpinSlot[] slots;

    public int spinPrice;
    public int freespinturns;


    /// <summary>
    /// True from StartSpin until coroSpin finishes or HideLuckySpin cuts the spin short.
    /// </summary>
    bool spinning;

    public Transform wheel;
    private float baseSpeed = 750;
    /// <summary>
    /// Direction from the wheel's centre to the pointer, used to measure how far the prize slot
    /// must turn.
    /// </summary>
    private Vector3 toPointerDirection = Vector3.up;

    public UILabel lbTimeLeft;

    /// <summary>
    /// Free spin cooldown in seconds, 20 minutes.
    /// </summary>
    float freespinduration = 1200;

    public GameObject panel;

    public GameObject tickicon;

    public GameObject popupPanel;

    public UISprite sprsang;

    public GameObject groupPayToSpin;
    public GameObject groupFreeSpin;

    public GameObject groupTimer;

    Coroutine spinningcoro;

    /// <summary>
    /// Static, so it is shared by every instance; it is always accessed under a lock on itself.
    /// </summary>
    public static Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

    /// <summary>
    /// Prize chosen but not yet paid; coroSpin clears it after paying, so HideLuckySpin cannot pay
    /// the same prize twice.
    /// </summary>
    SpinSlot savePrize;

    MenuUI mUI;
    public GameObject backButton;

    /// <summary>
    /// 0 spins at full speed, 1 slows toward the prize, 2 stops the loop.
    /// </summary>
    int phase = 0;
    float spinSpeed;

    public UILabel healBooster;
    public UILabel shieldBooster;
    public UILabel killBooster;
    public UILabel weaponBooster;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(coroUpdateFreeSpin());
        mUI = FindObjectOfType<MenuUI>();
    }

    void HidePopup()
    {
        popupPanel.SetActive(false);
    }

    public void ShowLuckySpin()
    {
        if(freespinturns > 0)
        {
            groupPayToSpin.SetActive(false);
            groupFreeSpin.SetActive(true);
        }
        else
        {
            groupPayToSpin.SetActive(true);
            groupFreeSpin.SetActive(false);
        }
        SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
        popupPanel.SetActive(false);

        panel.SetActive(true);

        // Paired with the decrement in HideLuckySpin.
        mUI.MenuLevel++;
    }

    public void HideLuckySpin()
    {
        mUI.MenuLevel--;

        panel.SetActive(false);

        // Closing mid-spin stops the animation but still grants the prize already chosen, unless
        // the wheel has stopped and paid it.
        if(spinningcoro != null)
            StopCoroutine(spinningcoro);

        if (spinning)
        {
            if (savePrize != null)
                Reward(savePrize);

            // A spin cut short starts the cooldown, unless a cooldown start time is already set,
            // as a free spin sets one when it begins.
            if(freespinturns == 0 && GameData.instance.LastTimeFreeSpin < 0)
            {
                GameData.instance.LastTimeFreeSpin = Time.time;
                tickicon.SetActive(false);
            }
            spinning = false;
        }
    }


    IEnumerator coroUpdateFreeSpin()
    {
        while (true)
        {
            ShowTimeLeft();
            // Realtime waiting keeps the countdown ticking while timeScale is 0 or slowed.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    void ShowTimeLeft()
    {
        // Example: at Time.time 400 with LastTimeFreeSpin 100, 1200 - 400 + 100 = 900 seconds
        // remain, shown as 15:00.
        int remainsec = Mathf.RoundToInt(freespinduration - Time.time + GameData.instance.LastTimeFreeSpin);

        if(remainsec <= 0)
        {
            // The reminder popup appears only after the first tutorial and while the wheel panel
            // is closed.
            if (GameData.instance.DoneTutorialFirstTime && !panel.activeSelf)
            {
                popupPanel.SetActive(true);
            }

            groupTimer.SetActive(false);
            // Set to 1 rather than incremented, so waiting longer never stores more than one free
            // turn.
            freespinturns = 1;
            lbTimeLeft.text = GameData.instance.usingLanguage["spinfreeready"].Value; 
            if (!spinning)
            {
                groupPayToSpin.SetActive(false);
                groupFreeSpin.SetActive(true);
            }
            tickicon.SetActive(true);
        }
        else
        {
            groupTimer.SetActive(true);
            if (!spinning)
            {
                groupPayToSpin.SetActive(true);
                groupFreeSpin.SetActive(false);
            }

            // Example: 754 seconds gives 12 minutes and 34 seconds.
            int min = remainsec / 60;
            int sec = remainsec % 60;

            lbTimeLeft.text = "[b]" + min.ToString("00") + ":" + sec.ToString("00");
            tickicon.SetActive(false);
        }
    }

    public void SpinWithCoin()
    {
        if (spinning) return;

        if (ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(spinPrice))
        {
            GameData.instance.Coin -= spinPrice;

            StartSpin(false);

            // Analytics errors are swallowed so they cannot interrupt a spin that has already
            // started.
            try
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinluckywithcoins");
            }
            catch (System.Exception ex)
            {

            }
        }
    }

    public void SpinWithVideo()
    {
        if (spinning) return;

        UnityEvent successevent = new UnityEvent();
        successevent.AddListener(callsuccessspinwithvideo);

        ShowAdmob.Instance.ShowAd(successevent);
    }

    public void callsuccessspinwithvideo()
    {

            // The spin is queued here instead of started, under the same lock Update drains with,
            // so it runs during Update.
            lock (ExecuteOnMainThread)
            ExecuteOnMainThread.Enqueue(() => {
                StartSpin(false);

                try
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("spinluckywithvideo");
                }
                catch (System.Exception ex)
                {

                }
            });
            


        
    }

    // Update is called once per frame
    void Update()
    {
        // Drains every queued action each frame, in order, under the lock the ad callback
        // enqueues with.
        lock (ExecuteOnMainThread)
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }

    public void SpinWithFree()
    {
        if (spinning) return;
        if (freespinturns > 0)
        {
            // The turn is used before spinning and the cooldown starts with it, so the timer cannot
            // give the turn back mid-spin; it restarts when the free spin finishes.
            freespinturns--;
            GameData.instance.LastTimeFreeSpin = Time.time;

            StartSpin(true);

            try
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinluckyfree");
            }
            catch (System.Exception ex)
            {

            }
        }
    }

    void StartSpin(bool free = false)
    {
        groupPayToSpin.SetActive(false);
        groupFreeSpin.SetActive(false);

        backButton.SetActive(false);

        // The result is fixed here; the animation is only steered to land on it.
        SpinSlot prize = getRandomPrize();

        savePrize = prize;

        spinning = true;
        spinSpeed = baseSpeed;

        spinningcoro = StartCoroutine(coroSpin(prize, free));
    }

    IEnumerator coroSpin(SpinSlot prize, bool free)
    {
        sprsang.spriteName = "spindenledtat";
        foreach (SpinSlot slot in slots)
        {
            slot.lightUp.SetActive(false);
        }

        // Random.Range with integers excludes the upper bound, so phase 0 spins 2, 3 or 4 full
        // turns at baseSpeed.
        var totalAngle = Random.Range(2, 5) * 360f;
        var maxTotalAnglePhase2 = 2f;


        phase = 0;

        while (phase < 2 && spinning)
        {
            // After WaitForFixedUpdate, Time.deltaTime returns the fixed step, so each pass turns
            // by speed times that step.
            float delta = spinSpeed * Time.deltaTime;
            wheel.Rotate(new Vector3(0, 0, delta));
            totalAngle -= delta;

            switch (phase)
            {
                case 0:
                    if (totalAngle <= 0)
                    {
                        phase = 1;
                        // Vector3.Angle gives 0 to 180 degrees, and the cross product's z tells
                        // which side of the pointer the slot is on. On the negative side the angle
                        // becomes 360 minus it. One extra turn and -5 to 4 degrees of jitter are
                        // then added. Example: 90 degrees on the negative side gives 270, for a
                        // total near 630.
                        var dir = prize.transfrom.position - wheel.position;
                        var rotationAngle = Mathf.Abs(Vector3.Angle(dir, toPointerDirection));
                        var rotationDir = Vector3.Cross(dir, toPointerDirection).z;
                        if (rotationAngle < 0) rotationAngle = 360 + rotationAngle;
                        if (rotationDir < 0) rotationAngle = 360 - rotationAngle;
                        totalAngle = 360f + rotationAngle + Random.Range(-5, 5);
                        maxTotalAnglePhase2 = totalAngle;
                    }
                    break;
                case 1:
                    // Speed falls in proportion to the angle left. With half of the phase-1 angle
                    // remaining, it is 375 degrees per second. Phase 1 ends when speed drops below
                    // 2 or the angle runs out.
                    spinSpeed = baseSpeed * (totalAngle / maxTotalAnglePhase2);

                    if (spinSpeed < 2 || totalAngle <= 0)
                        phase = 2;
                    break;
            }

            yield return new WaitForFixedUpdate();
        }

        prize.lightUp.SetActive(true);

        Reward(prize);
        savePrize = null;

        GameMusicPlayer.instance.PlaySpinReward();

        for (int i = 0;i < 10; i++)
        {
            if(i % 2 == 0)
            {
                sprsang.spriteName = "spindenled";
            }else
            {
                sprsang.spriteName = "spindenledtat";
            }

            yield return new WaitForSecondsRealtime(0.15f);
        }

        sprsang.spriteName = "spindenled";
        // A free spin restarts its cooldown from the moment the wheel stops.
        if (free)
            GameData.instance.LastTimeFreeSpin = Time.time;

        // Spin buttons stay hidden here; since spinning is cleared below, the next ShowTimeLeft
        // tick shows the right group.
        if (freespinturns > 0)
        {
            groupPayToSpin.SetActive(false);
            groupFreeSpin.SetActive(false);
        }

        backButton.SetActive(true);

        spinning = false;
    }

    void Reward(SpinSlot prize)
    {
        switch (prize.sType)
        {
            case SLOT_TYPE.COIN:
                GameData.instance.Coin += prize.num;
                break;
            case SLOT_TYPE.HEALTH:
                GameData.instance.HealBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.SHIELD:
                GameData.instance.ShieldBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.BUFF:
                GameData.instance.BuffBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.WEAPON:
                GameData.instance.WeaponBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
            case SLOT_TYPE.ALLBOOSTER:
                GameData.instance.HealBooster += prize.num;
                GameData.instance.ShieldBooster += prize.num;
                GameData.instance.BuffBooster += prize.num;
                GameData.instance.WeaponBooster += prize.num;
                SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
                break;
        }
        // The shop's booster display is refreshed for every prize, coins included.
        ShopAllUI.instance.boosterUI.ShowBoostersAmount();
    }

    SpinSlot getRandomPrize()
    {
        // Example: weights 50, 30, 20 map rolls 0-49 to slot 0, 50-79 to slot 1 and 80-98 to slot
        // 2.
        int roll = Random.Range(0, 99);

        int currentrange = 0;

        for(int i = 0; i< slots.Length; i++)
        {
            currentrange += slots[i].winrate;
            if(roll < currentrange)
            {
                return slots[i];
            }
        }

        // Rolls beyond the summed weights fall back to the first slot.
        return slots[0];


    }

    public void SetBoosters(int heal, int shield, int buff, int weapon)
    {
        healBooster.text = "[b]x" + heal;
        shieldBooster.text = "[b]x" + shield;
        // The buff booster count is shown on the label named killBooster.
        killBooster.text = "[b]x" + buff;
        weaponBooster.text = "[b]x" + weapon;
    }
}
