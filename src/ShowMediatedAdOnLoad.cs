/*
 * Implements IShowAd over the mediation handler's interstitial with a timeout. Show starts a
 * timer, and if nothing closes the ad within timeoutLength seconds, Update calls Timeout, which
 * closes as if the ad had finished. After OnError, the close event is skipped until the next Show
 * resets the flag.
 */
using UnityEngine;
using System;
    
public class ShowMediatedAdOnLoad : MonoBehaviour, IShowAd
{	
    private bool refFound = false;
    private bool error = false;
    private bool isPreLoad = false;

    private bool timeoutRunning = false;
    private float timeoutTimer = 0;
    public float timeoutLength;

    public event Action OnFailCallBack;
    public event Action OnCloseCallBack;

    private bool firstRun = true;

    private void Update()
    {
        if(timeoutRunning)
        {
            // Unscaled time keeps the timer running while Time.timeScale is 0. With timeoutLength
            // 5, Timeout fires after 5 real seconds.
            timeoutTimer += Time.unscaledDeltaTime;
            if(timeoutTimer > timeoutLength)
            {
                Timeout();
                timeoutRunning = false;
                timeoutTimer = 0;
            }
        }
    }

    private void DebugLog(string message)
    {
        Debug.Log( string.Format("{0} : {1}", this, message));
    }

    public void Show()
    {               
        timeoutRunning = true;
        timeoutTimer = 0;

        error = false;
        ChiefMediationHandler.Instance.ShowInterstitial();
        Debug.Log("THE AD SHOULD BE SHOWN NOW!!!!");
    }

    private void OnFail()
    {
        OnError();
    }

    private void OnError(string err = "")
    {
        error = true;
        OnFailCallBack();
        OnClose();
    }

    private void OnClose()
    {
        timeoutRunning = false;
        timeoutTimer = 0;

        // Close listeners are told only when no error was recorded; InvokeClose raises them
        // regardless.
        if (!error)
        {
            if (OnCloseCallBack != null) { OnCloseCallBack (); }
        }
    }

    /// <summary>
    /// Invokes the close call back early because the ad did not show and shit happened
    /// </summary>
    public void Timeout()
    {
        OnClose();
    }

    public void Preload()
    {
    }

    private void OnReceive()
    {
    }

    public void ClearFailCallBack()
    {
        this.OnFailCallBack = null;
    }

    public void ClearCloseCallBack()
    {
        this.OnCloseCallBack = null;
    }

    public void InvokeClose()
    {
        if (this.OnCloseCallBack != null) { this.OnCloseCallBack(); }
    }
}
