/*
 * Bridges Unity to an Android Java class for showing, hiding, requesting and checking ads, and
 * routes the outcome back to one-shot C# callbacks. Each call into Java is a static method taking
 * the ad type as its integer value, and an exception is logged or turned into a false result.
 * Native code reports back with the ad type as a string through OnAdsCompleted, OnAdsRejected and
 * OnAdsShowFailed, which parse it and dispatch to the registered handlers. A lazily created
 * singleton, interval timers tuned by SetParams, a text replacement table and a splash texture
 * loader share this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyAdsManager : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds for IntervalAds2; SetParams may replace it.
    /// </summary>
    private float intervalTime2 = 100f;

    private float intervalTime3 = 240f;

    /// <summary>
    /// Exact-match replacement table used by TranslateText, filled in Awake.
    /// </summary>
    private Dictionary<string, string> cnMap = new Dictionary<string, string>();

    private bool isProcess;

    /// <summary>
    /// One-shot result handler; OnAdsResult clears it after the first call, so it must be set again
    /// before each ad.
    /// </summary>
    public Action<eMyAdsTypes, bool> callback;

    private Action<eMyAdsTypes> adsShowFailedCallback;

    public static MyAdsManager instance;

    private int lastInterval;

    public Texture2D texSplash;

    /// <summary>
    /// Fallback one-shot handler with no result flag; it fires only when callback is null.
    /// </summary>
    public Action callback22;

	/// <summary>
	/// Delay in seconds for IntervalAds; SetParams resets it to 150 when its first field does not
	/// parse.
	/// </summary>
	float intervalTime = 150;

	private void Awake()
	{
		cnMap.Add ("Daily Reward", "每日奖励");
	}

    public void SetCallback(Action<eMyAdsTypes, bool> val)
    {
        callback = val;
    }

    public void ShowAds(eMyAdsTypes adsType, string arg)
    {
        try
        {
            // The using block disposes the Java class reference even when the call throws.
            using (AndroidJavaClass currentActivity = new AndroidJavaClass("com.yyxx.infa.u2jgame"))
            {
                currentActivity.CallStatic("showAds", (int)adsType, arg);
            }
        }
        catch (Exception)
        {
            // Reports the failure through the normal result path, so a pending callback still
            // fires with false.
            OnAdsResult(adsType, false);
        }
    }

    public void ShowToast(string arg)
    {
        try
        {
            AndroidJavaClass currentActivity = new AndroidJavaClass("com.yyxx.infa.u2jgame");
            // The toast call is posted to the Android UI thread through the activity's
            // runOnUiThread.
            currentActivity.GetStatic<AndroidJavaObject>("currentActivity").Call("runOnUiThread", new AndroidJavaRunnable(delegate
            {
                currentActivity.CallStatic("showToast", arg);
            }));
        }
        catch (Exception ex)
        {
            Debug.Log("##: " + ex.Message + ", " + ex.StackTrace);
        }
    }

    public void HideAds(eMyAdsTypes adsType)
    {
		Debug.Log ("####################HideAds, adsType: "+adsType);
        try
        {
            using (AndroidJavaClass @static = new AndroidJavaClass("com.yyxx.infa.u2jgame"))
            {
                @static.CallStatic("hideAds", (int)adsType);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("##: " + ex.Message + ", " + ex.StackTrace);
            Debug.Log("#No hideAds");
        }
    }

    public bool IsAdsAvailable(eMyAdsTypes adsType, string arg)
    {
        bool result;
        try
        {
            using (AndroidJavaClass @static = new AndroidJavaClass("com.yyxx.infa.u2jgame"))
            {
                result = @static.CallStatic<bool>("isAdsAvailable", (int)adsType, arg);
                return result;
            }
        }
        catch (Exception ex)
        {
            Debug.Log("##: " + ex.Message + ", " + ex.StackTrace);
        }
        // Reached only after an exception, so any Java failure reads as not available.
        result = false;
        return result;
    }

    public bool RequestAds(eMyAdsTypes adsType, string arg)
    {
        bool result;
        try
        {
            using (AndroidJavaClass @static = new AndroidJavaClass("com.yyxx.infa.u2jgame"))
            {
                result = @static.CallStatic<bool>("requestAds", (int)adsType, arg);
                return result;
            }
        }
        catch (Exception ex)
        {
            Debug.Log("##: " + ex.Message + ", " + ex.StackTrace);
        }
        result = false;
        return result;
    }

    public void OnAdsCompleted(string adsType)
    {
        int val = -1;
        // A non-numeric string is ignored, which leaves any pending callback waiting.
        if (!int.TryParse(adsType, out val))
        {
            return;
        }
        OnAdsResult((eMyAdsTypes)val, true);
    }

    public void OnAdsRejected(string adsType)
    {
        int val = -1;
        if (!int.TryParse(adsType, out val))
        {
            return;
        }
        OnAdsResult((eMyAdsTypes)val, false);
    }

    /// <summary>
    /// Fires at most one handler per result, callback taking precedence over callback22, and clears
    /// it so a late duplicate result triggers nothing.
    /// </summary>
    public void OnAdsResult(eMyAdsTypes adsType, bool result)
    {
        if (callback != null)
        {
            callback(adsType, result);
            callback = null;
        }
        else if (callback22 != null)
        {
            callback22();
            callback22 = null;
        }
        else
        {
            Debug.Log("##RegisterCallback");
        }
    }

    public void OnAdsShowFailed(string adsType)
    {
        int val = -1;
        if (!int.TryParse(adsType, out val))
        {
            return;
        }
        // Unlike the result handlers, this one is not cleared and fires on every show failure.
        if (adsShowFailedCallback != null)
        {
            adsShowFailedCallback((eMyAdsTypes)val);
        }
    }

    public void SetAdsShowFailedCallback(Action<eMyAdsTypes> callback)
    {
        adsShowFailedCallback = callback;
    }

    /// <summary>
    /// Reads up to three pipe-separated delays, e.g. "90|120|300" sets intervalTime, intervalTime2
    /// and intervalTime3 to 90, 120 and 300; extra fields are ignored.
    /// </summary>
    public void SetParams(string p)
    {
        string[] array = p.Split('|');
        if (array.Length != 0 && !float.TryParse(array[0], out intervalTime))
        {
            intervalTime = 150f;
        }
        if (array.Length > 1)
        {
            // TryParse writes 0 on failure, so the previous value is saved and restored; with
            // "abc|x" intervalTime becomes 150 and intervalTime2 stays 100.
            float num = intervalTime2;
            if (!float.TryParse(array[1], out intervalTime2))
            {
                intervalTime2 = num;
            }
        }
        if (array.Length > 2)
        {
            float num2 = intervalTime3;
            if (!float.TryParse(array[2], out intervalTime3))
            {
                intervalTime3 = num2;
            }
        }
    }

    /// <summary>
    /// Requests an interstitial every intervalTime seconds forever, reading the field each cycle so
    /// SetParams changes apply to the next wait.
    /// </summary>
    private IEnumerator IntervalAds()
    {
        while (true)
        {
            yield return new WaitForSeconds(intervalTime);
            ShowAds(eMyAdsTypes.INTERSTITIAL, "splashtiming");
        }
    }
    private IEnumerator IntervalAds2()
    {
        while (true)
        {
            yield return new WaitForSeconds(intervalTime2);
            ShowAds(eMyAdsTypes.INTERSTITIAL, "intervaltiming");
        }
    }

    private IEnumerator IntervalAds3()
    {
        while (true)
        {
            yield return new WaitForSeconds(intervalTime3);
            ShowAds(eMyAdsTypes.INTERSTITIAL, "fullvideotiming");
        }
    }

    public static MyAdsManager Instance
    {
        get
        {
            if (null == instance)
            {
                // Creating the component runs Awake at once, so cnMap is filled before the
                // instance is returned.
                instance = new GameObject("MyAdsManager").AddComponent<MyAdsManager>();
            }
            return instance;
        }
    }

    public string TranslateText(string text)
    {
        // A whole-string match wins; otherwise one fixed phrase is replaced inside the text, and
        // anything else comes back unchanged.
        if (cnMap.ContainsKey(text))
        {
            text = cnMap[text];
        }
        else
        {
            text = text.Replace("多人玩法解锁", "欢迎您，继续游玩吧");
        }
        return text;
    }

    void Start()
    {

    }

    public void LoadTextures()
    {
        StartCoroutine(LoadMe());
    }

    /// <summary>
    /// texSplash remains unset until the streaming-assets request finishes, so readers must wait
    /// for this coroutine.
    /// </summary>
    IEnumerator LoadMe()
    {
        WWW www = new WWW(Application.streamingAssetsPath + "/splash.png");
        yield return www;
        texSplash = www.texture;
    }

    public void SetCallback22(Action val)
    {
        callback22 = val;
    }
}
