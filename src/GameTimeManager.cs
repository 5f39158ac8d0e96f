/*
 * Controls global time through a static instance. Awake applies the serialized physics step.
 * SlowTime scales both timeScale and fixedDeltaTime by slowTimeFactor, which keeps the number of
 * physics steps per real second unchanged, then restores both after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTimeManager : MonoBehaviour
{
    public static GameTimeManager instance;

    [SerializeField] private float fixedDeltaTime;
    [SerializeField] private float slowTimeFactor;
    public float slowTimeDuration;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        Time.fixedDeltaTime = fixedDeltaTime;
    }

    public void FreezeTime()
    {
        Time.timeScale = 0;
    }

    public void SlowTime()
    {
        // Restarting cancels a running slow window, so only one coroutine restores time.
        StopCoroutine("coroSlowTime");
        StartCoroutine("coroSlowTime");
    }

    public void NormalTime()
    {
        Time.timeScale = 1;
    }

    IEnumerator coroSlowTime()
    {
        Time.fixedDeltaTime = fixedDeltaTime * slowTimeFactor;
        Time.timeScale = slowTimeFactor;

        // WaitForSeconds counts scaled time, so the real wait is longer. For example, a factor of
        // 0.5 with a duration of 1 lasts 2 real seconds.
        yield return new WaitForSeconds(slowTimeDuration);

        Time.fixedDeltaTime = fixedDeltaTime;
        Time.timeScale = 1;
    }
}
