// Stand-in for the publisher's ad-mediation singleton: ads load at once and shown ads finish, unless a test says otherwise.
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

namespace UnityStandIn
{
    public static class AdsStandIn
    {
        public static bool Ready = true;
        public static bool Finish = true;
        public static readonly List<string> Calls = new List<string>();

        static AdsStandIn() { Runner.OnReset += () => { Ready = true; Finish = true; Calls.Clear(); }; }
    }
}

public class ChiefMediationHandler : MonoBehaviour
{
    public static ChiefMediationHandler Instance;
    public RewardBasedVideoAd rewardBasedVideo = new RewardBasedVideoAd();
    bool interstitialLoaded, bannerLoaded;
    public bool BannerShown { get; private set; }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        RequestRewardBasedVideo();
        RequestInterstitial();
        RequestBanner(null);
    }

    public void RequestRewardBasedVideo()
    {
        UnityStandIn.AdsStandIn.Calls.Add("RequestRewardBasedVideo");
        rewardBasedVideo.loaded = UnityStandIn.AdsStandIn.Ready;
    }

    public void ShowRewardBasedVideo()
    {
        UnityStandIn.AdsStandIn.Calls.Add("ShowRewardBasedVideo");
        if (!rewardBasedVideo.IsLoaded())
            return;
        rewardBasedVideo.loaded = false;
        StartCoroutine(CloseVideo(UnityStandIn.AdsStandIn.Finish));
    }

    IEnumerator CloseVideo(bool rewarded)
    {
        yield return null;
        rewardBasedVideo.Close(rewarded);
    }

    public void RequestInterstitial()
    {
        UnityStandIn.AdsStandIn.Calls.Add("RequestInterstitial");
        interstitialLoaded = UnityStandIn.AdsStandIn.Ready;
    }

    public void ShowInterstitial()
    {
        UnityStandIn.AdsStandIn.Calls.Add(interstitialLoaded && UnityStandIn.AdsStandIn.Ready ? "ShowInterstitial" : "ShowInterstitial (not loaded)");
        interstitialLoaded = false;
    }

    public void RequestBanner(object position)
    {
        UnityStandIn.AdsStandIn.Calls.Add("RequestBanner");
        bannerLoaded = UnityStandIn.AdsStandIn.Ready;
    }

    public bool LoadedBanner() => bannerLoaded && UnityStandIn.AdsStandIn.Ready;

    public void ShowBanner()
    {
        UnityStandIn.AdsStandIn.Calls.Add("ShowBanner");
        BannerShown = LoadedBanner();
    }

    public void HideBanner()
    {
        UnityStandIn.AdsStandIn.Calls.Add("HideBanner");
        BannerShown = false;
    }
}
