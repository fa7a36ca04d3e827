/*
 * Persistent singleton that shows rewarded videos through ChiefMediationHandler and routes its
 * reward and close events back to caller-supplied callbacks. The callbacks are held in static
 * fields, so only one pending request is tracked, and a new call replaces the previous one's
 * callbacks. When no video is loaded, a call only asks the mediation handler to load one, and the
 * caller's callbacks are not kept.
 */
using System;
using UnityEngine;
using WelbeVel.Analytics;

namespace WelbeVel.Ads
{
    public class VideoAdHandler : MonoBehaviour
    {
        public static VideoAdHandler Instance;

        private static Action callBack;
        private static Action failedCallback;
        private static Action startCallback;

        private void Awake()
        {
            // The last instance to wake becomes Instance and survives scene loads.
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Overload without failure or start callbacks; when nothing is loaded, the completion
        /// callback is dropped.
        /// </summary>
        public void ShowRewardVideo(Action cb)
        {
            if (IsRewardedVideoAvailable())
            {           
                ShowRewardVideo(cb,null); 
            }
            else
            {
                ChiefMediationHandler.Instance.RequestRewardBasedVideo();
            }
        }

        public void ShowRewardVideo(Action onComplete, Action onFail, Action onStart = null)
        {
            if (IsRewardedVideoAvailable())
            {
                callBack = onComplete;
                failedCallback = onFail;

                // Handlers are attached for each show and removed in OnVideoClosed, so each shown
                // ad has exactly one pair of subscriptions.
                ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded += OnVideoCompleted;
                ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed += OnVideoClosed;
                ChiefMediationHandler.Instance.ShowRewardBasedVideo();

                if (onStart != null)
                    startCallback = onStart;
            }
            else
            {
                ChiefMediationHandler.Instance.RequestRewardBasedVideo();
            }
        }

        void OnVideoClosed(object sender, EventArgs args)
        {
            // Detaching on close keeps the handlers from stacking up across shows.
            ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded -=OnVideoCompleted;
            ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed -= OnVideoClosed;

            // Start loading a new one after the previous one has been closed.
            ChiefMediationHandler.Instance.RequestRewardBasedVideo();
            print("VideAdhandler: -OnVideoCompleted");            
        }



        private void OnStartCallback(string value)
        {
            if (startCallback != null)
            {
                startCallback();
            }
            startCallback = null;
        }


        /// <summary>
        /// Runs the completion callback once, then clears all three callbacks so that a later
        /// reward event cannot repeat it.
        /// </summary>
        private void OnVideoCompleted(object sender, GoogleMobileAds.Api.Reward args)
        {
            if (callBack != null)
            {
                callBack();
            }
            callBack = null;
            failedCallback = null;
            startCallback = null;
        }

        /// <summary>
        /// Runs the failure callback if one is set, then clears all three callbacks.
        /// </summary>
        private void OnVideoFailed(string name)
        {
            if (failedCallback != null)
            {
                failedCallback();
            }
            callBack = null;
            failedCallback = null;
            startCallback = null;
        }

        /// <summary>
        /// Returns false when the mediation handler does not exist yet.
        /// </summary>
        public bool IsRewardedVideoAvailable()
        {
            bool b = false;
            if(ChiefMediationHandler.Instance != null)
            {
                b = ChiefMediationHandler.Instance.rewardBasedVideo.IsLoaded();
            }
            return b;
        }
    }
}
