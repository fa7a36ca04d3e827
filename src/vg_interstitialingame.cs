/*
 * Loads one in-game house-ad banner from a server and shows it full screen, with the game paused,
 * on a canvas that survives scene loads. The server's XML reply gives the image, link, ids and a
 * cooldown in minutes. A click reports to the server and then opens the link, and closing resumes
 * time and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Xml;

public class vg_interstitialingame : MonoBehaviour {
	private string BundleId;
	private string BundleIdIos;
	[HideInInspector]
	public string UnityId;
	[HideInInspector]
	public string UnityIdIos;
	[HideInInspector]
	public string FBAdCode;

	Texture2D bannerimg;
	public Image instImage;
	public GameObject instcanvas;

	string blink;
	string spotid;
	string adid;
	public static string houseadslink;
	public static string houseadslinkbanner;
	public static string[] addcomarray;
	public static int adcounter;

	public static string HouseAdsUrl = "http://androidha.houseads.example";

	void Awake() {
		houseadslink = HouseAdsUrl;
		houseadslinkbanner = HouseAdsUrl;
		BundleId = vg_interstitial.GBundleId;
	}

	void SetInit(){
	}

	void OnHideUnity (bool isGameShown){
	}


	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);

		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// Counts seconds, not minutes, since the Unix epoch.
		int timeMin = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
		if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
			// The image takes 96% of the reference resolution, since 983.04 is 1024 × 0.96 and
			// 737.28 is 768 × 0.96.
			instImage.rectTransform.sizeDelta = new Vector2 (983.04f, 737.28f);
			instcanvas.GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (1024f, 768f);
		} else {
			instImage.rectTransform.sizeDelta = new Vector2 (737.28f, 983.04f);
			instcanvas.GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (768f, 1024f);
		}

		instcanvas.SetActive (false);

		// Both keys read 0 until set, so the first launch loads. If a banner set the cooldown to
		// T+300 and the game is relaunched before T+300, it skips once and sets the flag, and
		// every later launch loads.
		if (PlayerPrefs.GetInt ("vginstsecondtimepromo") == 1 || timeMin > PlayerPrefs.GetInt ("vginstshowtimeoutpromo")) {
			StartCoroutine (loadbanner ());
		} else {
			PlayerPrefs.SetInt ("vginstsecondtimepromo", 1);
		}
	}

	public void clicked () {
		print ("click");
		StartCoroutine (makeclick());
	}
		
	public void closenow () {
		// Time must be resumed first, because WaitForSeconds counts scaled time and would never
		// finish at time scale 0.
		Time.timeScale = 1;
		StartCoroutine (removenowdelay());
	}

	IEnumerator removenowdelay () {
		yield return new WaitForSeconds (0.05f);
		instcanvas.SetActive (false);
		Destroy (gameObject);
	}

	IEnumerator makeclick () {
		WWW www = new WWW(houseadslink+"/loadbanneringame.php?clicked=1&spotid="+spotid+"&adid="+adid+"&bid="+vg_interstitial.GBundleId+"&deviceid="+SystemInfo.deviceUniqueIdentifier);
		yield return www;
		Debug.Log ("click command " + blink);
		// A link such as IAP:x is only logged; any other link is opened as a URL.
		string[] linkcommand = blink.Split (new string[]{ ":" }, System.StringSplitOptions.None);
		if (linkcommand [0] == "IAP") {
			Debug.Log ("show inapp -> "+linkcommand[1]);
		} else {
			Application.OpenURL (blink);
		}
		closenow ();
	}

	IEnumerator impressionok () {
		WWW www = new WWW(houseadslink+"/loadbanneringame.php?impressieok=1&spotid="+spotid+"&adid="+adid+"&bid="+vg_interstitial.GBundleId+"&deviceid="+SystemInfo.deviceUniqueIdentifier);
		yield return www;
	}

	public IEnumerator loadbanner (int start = 0) {

		Debug.Log (houseadslink+"/loadbanneringame.php?load="+start+"&bid="+vg_interstitial.GBundleId+"&deviceid="+SystemInfo.deviceUniqueIdentifier);
		WWW www = new WWW (houseadslink+"/loadbanneringame.php?load="+start+"&bid="+vg_interstitial.GBundleId+"&deviceid="+SystemInfo.deviceUniqueIdentifier);
		yield return www;
		XmlDocument xmldoc = new XmlDocument();
		// A null resolver makes the parser fetch no external DTDs or entities.
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(www.text);
		// On the document node this selects the root element only if it is named banner.
		XmlNodeList bannerinfo = xmldoc.SelectNodes("banner");
		if (bannerinfo [0].SelectSingleNode ("packed").InnerText != "zero") {
			WWW wwwimg = new WWW (bannerinfo [0].SelectSingleNode ("image").InnerText);
			// LoadImageIntoTexture resizes this 300×250 texture to the downloaded image's real
			// size.
			bannerimg = new Texture2D (300, 250, TextureFormat.RGB24, false);
			yield return wwwimg;
			wwwimg.LoadImageIntoTexture (bannerimg);

			Sprite sprite = Sprite.Create(bannerimg, new Rect(0, 0, bannerimg.width, bannerimg.height), new Vector2(0.5F, 0.5F));
			instImage.sprite = sprite;
			instcanvas.SetActive (true);
			// Pauses the game while the ad is shown; closenow sets the scale back to 1.
			Time.timeScale = 0;

			spotid = bannerinfo [0].SelectSingleNode ("spotid").InnerText;
			adid = bannerinfo [0].SelectSingleNode ("adid").InnerText;
			blink = bannerinfo [0].SelectSingleNode ("link").InnerText;
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int timeMin = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			// The cooldown arrives in minutes, so now = 1,000,000 with showtimeout 30 stores
			// 1,001,800.
			PlayerPrefs.SetInt ("vginstshowtimeoutpromo", timeMin+int.Parse(bannerinfo [0].SelectSingleNode ("showtimeout").InnerText)*60);
			StartCoroutine(impressionok ());
		}
	}
}
