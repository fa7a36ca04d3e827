/*
 * Shows a rewarded video through the mediation handler's singleton and passes its outcome to
 * actions the caller supplies, which are kept in static fields. Each show subscribes a reward
 * handler and a close handler to the reward-based video's events, and the close handler removes
 * both again. The reward handler runs the completion action once and then clears every stored
 * action.
 */
using UnityEngine;
using System;

public class VideoAdHandlerExample : MonoBehaviour {

	/// <summary>
	/// These fields are shared by all callers, so a new show replaces whatever an earlier caller
	/// stored.
	/// </summary>
	static Action callBack;
	static Action failedCallback;
	static Action startCallback;

	public static void ShowRewardVideo(Action cb)
	{
		if (IsRewardedVideoAvailable ()) {
			ShowRewardVideo (cb, null, null);
		} else {
			// When no video is loaded, this only asks for one to be loaded, and cb is not kept for
			// that request.
			ChiefMediationHandler.Instance.RequestRewardBasedVideo ();
		}
	}

	public static void ShowRewardVideo(Action onComplete, Action onFail, Action onStart=null){
		callBack = onComplete;
		failedCallback = onFail;
		ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded += OnVideoCompleted;
		ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed += OnVideoClosed;
		ChiefMediationHandler.Instance.ShowRewardBasedVideo ();

		if (onStart != null) {
			startCallback = onStart;
		}
	}

	static void OnVideoClosed(System.Object Sender, EventArgs Args){
		ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= OnVideoCompleted;
		ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed -= OnVideoClosed;
		print ("VideAdhandler: -OnVideoCompleted");
	}

	static void OnStartCallback(string value){
		if (startCallback != null) {
			startCallback ();
		}
		startCallback = null;
	}

	static void OnVideoCompleted(System.Object Sender, GoogleMobileAds.Api.Reward Args)
	{
		if (callBack != null) {
			callBack ();
		}
		callBack = null;
		failedCallback = null;
		startCallback = null;
	}

	static void OnVideoFailed(string name){
		if (failedCallback != null) {
			failedCallback ();
		}
		callBack = null;
		failedCallback = null;
		startCallback = null;
	}

	/// <summary>
	/// Returns false while the mediation singleton is null; otherwise it returns the video's own
	/// loaded state.
	/// </summary>
	public static bool IsRewardedVideoAvailable(){
		bool returnValue = false;
		if (ChiefMediationHandler.Instance != null) {
			returnValue = ChiefMediationHandler.Instance.rewardBasedVideo.IsLoaded ();
		}
		return returnValue;

	}
}
