// Stands in for the ad service: a rewarded video counts as watched, interstitials are logged.
using UnityEngine;
using UnityEngine.Events;

public class ShowAdmob
{
    private static ShowAdmob instance;
    public static ShowAdmob Instance
    {
        get
        {
            if (instance == null) instance = new ShowAdmob();
            return instance;
        }
    }

    public void ShowAd(UnityEvent onRewarded)
    {
        Debug.Log("Ad: rewarded video watched");
        if (onRewarded != null) onRewarded.Invoke();
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ad: interstitial shown");
    }
}
