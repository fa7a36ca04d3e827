// Stand-in for Google Mobile Ads' legacy rewarded video: loaded state and the reward/close events.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        internal bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded() => loaded && UnityStandIn.AdsStandIn.Ready;

        internal void Close(bool rewarded)
        {
            if (rewarded)
                OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
