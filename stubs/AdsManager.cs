// Stand-in for the ad service, not rebuilt: it prints what it would do.
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public void HideBanner()
    {
        Debug.Log("Ads: hide banner");
    }

    public void CheckAds()
    {
        Debug.Log("Ads: check");
    }
}
