/*
 * Implements IShowAd over the mediation handler's interstitial. Show clears the error flag and
 * asks for the ad. OnError raises the fail event and then OnClose, which raises the close event
 * only when there was no error, so a failure reports fail alone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UI.Advertisement;
using System;
using System.Net;
using System.IO;

public class ShowAdWhenLoaded : MonoBehaviour, IShowAd
{	
    private bool refFound = false;
	private bool error = false;
    private bool isPreLoad = false;
    public event Action OnFailCallBack;
    public event Action OnCloseCallBack;

    private void Awake()
    {
        
    }

    private bool firstRun = true;

    private void Start()
    {
        if (firstRun)
        {
			firstRun = false;			
        }
    }

    public void Show()
    {			
        error = false;
		ChiefMediationHandler.Instance.ShowInterstitial();
        isPreLoad = false;
    }
		
    private void OnError()
    {
		error = true;
		this.OnFailCallBack();
	 	this.OnClose();	 
    }
		
	private void OnClose()
	{
			if (!error){
            	this.OnCloseCallBack();
			}
	}
    
    public static string ConnectivityUrl = "http://www.google.com";

    /// <summary>
    /// Opens a stream to ConnectivityUrl. A WebException logs and returns false, and both the
    /// client and the stream are disposed in every case.
    /// </summary>
    private bool HasInternetConnection()
    {
        WebClient client = null;
        Stream stream = null;
        try
        {
            client = new WebClient();
            stream = client.OpenRead(ConnectivityUrl);
            Debug.Log("Internet Available");
            return true;
        }
        catch (WebException e)
        {
            Debug.Log(e);
            return false;
        }
        finally
        {
            if (client != null) client.Dispose();
            if (stream != null) stream.Dispose();
        }
    }

    public void Preload()
    {
    }

    private void OnReceive()
    {
        this.isPreLoad = true;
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
    }
}
