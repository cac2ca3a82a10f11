// Stand-in for the ad service: logs what would be shown or hidden, and nothing else.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public void ShowBannerAd() => Engine.Log("[ads] show banner");

    public void HideBannerAd() => Engine.Log("[ads] hide banner");

    public void ShowInterstitialAd() => Engine.Log("[ads] show interstitial");
}
