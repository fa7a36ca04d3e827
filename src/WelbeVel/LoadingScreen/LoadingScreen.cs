/*
 * Singleton that covers scene changes with an overlay and a fill bar, and shows interstitial ads
 * through ChiefMediationHandler and an IShowAd component on the same GameObject. Load starts an
 * async scene load held back from activation; Update fills the bar, and once progress reaches 0.9
 * it shows an interstitial and activates the scene, then calls SafetyClose shortly after the load
 * finishes. LoadFake runs a random progress counter instead of a scene load and ends in
 * ShowAdInvoked, which shows an ad at most once per 180 real-time seconds. SafetyClose is the
 * shared end point: it hides the overlays, resets Time.timeScale and clears the ad callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

namespace WelbeVel.LoadingScreen
{
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        private IShowAd ad;
        [Header("Shows the ad when scene is loaded")]
        public bool EnableAd = true;


        [Header("Amount of seconds before showing the scene")]
        public float SceneDelay = 1;

        [Header("Canvas overlay to show when loading")]
        public GameObject OverLay;
        public GameObject BlackOverLay;
        public bool PreloadAfterSceneLoad;
        public UnityEvent OnAdClosedEvent;
        public UnityEvent OnSafetyCloseEvent;

        [Header("Loading bar")]
        public Image loadingBar;

        /// <summary>
        /// Guards Update so the interstitial and ShowScene run once per scene load.
        /// </summary>
        private bool isVirtuallyDone = false;
        private bool isFakeLoading = false;
        /// <summary>
        /// Pseudo-progress counting up from 0; fake loading ends when it reaches 100.
        /// </summary>
        private float FakeLoad = 0;

        /// <summary>
        /// Real time, in seconds since startup, of the last ad shown by ShowAdInvoked or set by
        /// SetAdCooldown; because it starts at 0, the first ShowAdInvoked ad can only appear after
        /// 180 seconds of play.
        /// </summary>
        private float lastAd = 0;

        private AsyncOperation async;

        public float Progress
        {
            get
            {
                // Zero before the first load and after Update clears async on completion.
                if (async == null)
                {
                    return 0;
                }
                return async.progress;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ad = (IShowAd)GetComponent(typeof(IShowAd));
        }

        private void Start()
        {
            if (ChiefMediationHandler.Instance != null && ChiefMediationHandler.Instance.LoadedBanner())
            {
                ChiefMediationHandler.Instance.RequestBanner(null);
            }
        }

        public void ShowLoadingScreen()
        {
            OverLay.SetActive(true);
        }

        public void HideLoadingScreen()
        {
            OverLay.SetActive(false);
        }

        public void Load(string levelName)
        {
            // A call made while a load is still running is ignored.
            if (async == null || async.isDone)
            {
                isVirtuallyDone = false;
                if (ad != null)
                {
                    ad.OnCloseCallBack += OnAdClosed;
                    ad.OnFailCallBack += OnAdFailClosed;
                }
                OverLay.SetActive(true);
                StartCoroutine(LoadScene(levelName));
            }
        }

        public void Load(int index)
        {
            if (async == null || async.isDone)
            {
                isVirtuallyDone = false;
                if (ad != null)
                {
                    ad.OnCloseCallBack += OnAdClosed;
                    ad.OnFailCallBack += OnAdFailClosed;
                }
                OverLay.SetActive(true);
                StartCoroutine(LoadSceneByIndex(index));
            }
        }

        IEnumerator LoadSceneByIndex(int index)
        {
            async = SceneManager.LoadSceneAsync(index);
            // Unity stops an async load's progress at 0.9 until activation is allowed, which is
            // the threshold Update waits for.
            async.allowSceneActivation = false;
            yield return async;
        }

        IEnumerator LoadScene(string levelName)
        {
            async = SceneManager.LoadSceneAsync(levelName);
            async.allowSceneActivation = false;
            yield return async;
        }

        void OnAdFailClosed()
        {
            Debug.Log(this + " - OnAdFailClosed");
            // Invoke follows Time.timeScale, unlike UnscaledInvoke.
            Invoke("ShowScene", SceneDelay);
        }

        void OnAdClosed()
        {
            Debug.Log(this + " - OnAdClosed");
            Invoke("ShowScene", SceneDelay);
        }

        private void ShowScene()
        {
            Debug.Log("Showing Next Scene");
            // Lets the held scene finish loading, then detaches the handlers that Load attached.
            async.allowSceneActivation = true;

            if (ad != null)
            {
                ad.OnCloseCallBack -= OnAdClosed;
                ad.OnFailCallBack -= OnAdFailClosed;
            }
        }

        void ShowAdInvoked()
        {
            // Example: with lastAd at 100 and 250 seconds elapsed, 280 is not below 250, so no ad
            // is shown and the overlay closes after 0.1 seconds.
            if (lastAd + 180 < Time.realtimeSinceStartup)
            {
                ChiefMediationHandler.Instance.ShowInterstitial();
                Debug.Log("[interstitial] number 3!");
                ChiefMediationHandler.Instance.RequestInterstitial();
                SetAdCooldown();
                // Closes the overlay 2 real seconds later whether or not an ad callback arrives.
                UnscaledInvoke("SafetyClose", 2f);
            }
            else
            {
                UnscaledInvoke("SafetyClose", 0.1F);
            }
        }

        public void SetAdCooldown()
        {
            lastAd = Time.realtimeSinceStartup;
        }


        private void Update()
        {
            if (isFakeLoading)
            {
                // Adds 0 to 20 each frame, so 100 is reached after at least five frames.
                FakeLoad += UnityEngine.Random.value * 20;
                if (FakeLoad >= 100)
                {
                    Debug.Log("Show black overlay!");
                    isFakeLoading = false;
                    UnscaledInvoke("ShowAdInvoked", 0.2f);
                }
                // While fake loading, the scene-load handling below is skipped.
                return;
            }

            if (async != null)
            {
                loadingBar.fillAmount = async.progress;
            }

            // At 0.9 the interstitial is shown and ShowScene runs at once, in the same frame,
            // rather than waiting for OnAdClosed.
            if (!isVirtuallyDone && async != null && async.progress >= 0.9f)
            {
                ChiefMediationHandler.Instance.ShowInterstitial();
                Debug.Log("[interstitial] number 1!");
                ChiefMediationHandler.Instance.RequestInterstitial();
                ShowScene();
                isVirtuallyDone = true;
            }

            if (async != null && async.isDone)
            {
                UnscaledInvoke("SafetyClose", 0.4f);
                if (PreloadAfterSceneLoad && ad != null) ad.Preload();
                // Clearing async lets Load accept a new request and stops this block from
                // repeating.
                async = null;
            }
        }

        public void LoadFake(Action cb = null, bool forceAd = false)
        {
            FakeLoad = 0;

            if (ad != null)
            {
                if (cb != null)
                {
                    // The caller's callback fires on either ad close or ad failure.
                    ad.OnCloseCallBack += cb;
                    ad.OnFailCallBack += cb;
                }
                ad.OnCloseCallBack += OnFakeLoadClose;
                ad.OnFailCallBack += OnFakeLoadClose;
            }
            OverLay.SetActive(true);

            // Both branches start fake loading; forceAd only requests an interstitial first.
            if (forceAd)
            {
                Debug.Log("[interstitial] number 2!");
                ChiefMediationHandler.Instance.RequestInterstitial();
                isFakeLoading = true;
            }
            else
            {
                isFakeLoading = true;
            }
        }

        void OnFakeLoadAndFailed()
        {
            Debug.Log("FAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIL");
            UnscaledInvoke("SafetyClose", SceneDelay);
            ad.ClearCloseCallBack();
            ad.ClearFailCallBack();
            isFakeLoading = false;
            if (OnAdClosedEvent != null)
            {
                OnAdClosedEvent.Invoke();
            }
        }

        void OnFakeLoadClose()
        {
            isFakeLoading = false;
            if (OnAdClosedEvent != null)
            {
                OnAdClosedEvent.Invoke();
            }
            UnscaledInvoke("SafetyClose", 0.1f);
        }


        public void SafetyClose()
        {
            Debug.Log("SafetyClose");
            OverLay.SetActive(false);
            BlackOverLay.SetActive(false);
            // Sets timeScale back to 1, whatever it was set to during loading or the ad.
            Time.timeScale = 1;
            Debug.LogWarning("<color=green>Used to hide Heyzap banner here</color>");

            if (ad != null)
            {
                ad.ClearCloseCallBack();
                ad.ClearFailCallBack();
            }
            if (OnSafetyCloseEvent != null)
            {
                OnSafetyCloseEvent.Invoke();
            }
        }

        public void UnscaledInvoke(string functionName, float delay)
        {
            // The delay counts unscaled time, so it still elapses when Time.timeScale is 0.
            StartCoroutine(InvokeRealTimeHelper(functionName, delay));
        }

        IEnumerator InvokeRealTimeHelper(string functionName, float delay)
        {
            float timeElapsed = 0;

            while (timeElapsed < delay)
            {
                timeElapsed += Time.unscaledDeltaTime;
                yield return null;
            }

            // SendMessage calls the named method on every component of this GameObject that has
            // it.
            SendMessage(functionName);
        }

    }
}
