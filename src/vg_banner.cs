/*
 * Shows a banner image served by a remote endpoint and reports events back to it. Awake asks Unity
 * for the advertising identifier. Start requests a banner whose XML reply names an image, spot, ad
 * and link; the image becomes the sprite of instImage and an impression is reported. A click
 * reports the click, opens the link and loads another banner with load=1, and closenow destroys
 * the object shortly after.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class vg_banner : MonoBehaviour
{
    public Material tempmat;
    private string blink;
    private string spotid;
    private string adid;
    private Texture2D bannerimg;
    public Image instImage;
    private string UniqueIdentifier;

    private void Awake()
    {
        // The callback may arrive after Start has sent the first request, in which case that
        // request carries an empty device id.
        Application.RequestAdvertisingIdentifierAsync(
        (string advertisingId, bool trackingEnabled, string error) =>
        {
            Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
            if (trackingEnabled || !string.IsNullOrEmpty(advertisingId))
            {
                UniqueIdentifier = advertisingId;
            }
        }
    );
    }

    private void Start()
    {
        StartCoroutine(loadbanner(0));
    }

    /// <summary>
    /// Always reports not installed, so every banner whose packed value is not "zero" is shown.
    /// </summary>
    private bool isAppInstalled(string bundleID)
    {
        return false;
    }

    private void OnClick()
    {
        print("click");
        clicked();
    }

    public void clicked()
    {
        StartCoroutine(makeclick());
    }

    public void closenow()
    {
        StartCoroutine(removenowdelay());
    }

    private IEnumerator removenowdelay()
    {
        yield return new WaitForSeconds(0.05f);
        Object.Destroy(gameObject);
    }

    private IEnumerator makeclick()
    {
        // The click is reported and its response awaited before the link opens; the ids sent are
        // those stored by the last loaded banner.
        yield return new WWW(vg_interstitial.houseadslinkbanner + "/loadbannerrec.php?clicked=1&spotid=" + spotid + "&adid=" + adid + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + UniqueIdentifier + "");
        Application.OpenURL(blink);
        StartCoroutine(loadbanner(1));
    }

    private IEnumerator impressionok()
    {
        yield return new WWW(vg_interstitial.houseadslinkbanner + "/loadbannerrec.php?impressieok=1&spotid=" + spotid + "&adid=" + adid + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + UniqueIdentifier + "");
    }

    public IEnumerator loadbanner(int start = 0)
    {
        Debug.Log("Load banner for " + vg_interstitial.GBundleId);
        WWW www = new WWW(vg_interstitial.houseadslinkbanner + "/loadbannerrec.php?load=" + start + "&bid=" + vg_interstitial.GBundleId + "&deviceid=" + UniqueIdentifier + "");
        yield return www;

        XmlDocument xmldoc = new XmlDocument();
        // A null resolver stops the parser from fetching external resources referenced by the
        // reply.
        xmldoc.XmlResolver = null;
        xmldoc.LoadXml(www.text);
        // Only the first root node named banner is read.
        XmlNodeList bannerinfo = xmldoc.SelectNodes("banner");
        Debug.Log("Install check " + bannerinfo[0].SelectSingleNode("packed").InnerText);
        // A packed value of "zero" shows nothing and ends this load.
        if (bannerinfo[0].SelectSingleNode("packed").InnerText != "zero")
            if (!isAppInstalled(bannerinfo[0].SelectSingleNode("packed").InnerText))
            {
                WWW wwwimg = new WWW(bannerinfo[0].SelectSingleNode("image").InnerText);
                // LoadImageIntoTexture resizes the texture to the downloaded image, so 300 by 250
                // is only the starting size.
                bannerimg = new Texture2D(300, 250, TextureFormat.RGB24, false);
                yield return wwwimg;
                wwwimg.LoadImageIntoTexture(bannerimg);

                // The sprite covers the whole texture and has a centered pivot.
                Sprite sprite = Sprite.Create(bannerimg, new Rect(0.0f, 0.0f, bannerimg.width, bannerimg.height), new Vector2(0.5f, 0.5f));
                instImage.sprite = sprite;

                // These ids and the link are used by the later impression and click requests.
                spotid = bannerinfo[0].SelectSingleNode("spotid").InnerText;
                adid = bannerinfo[0].SelectSingleNode("adid").InnerText;
                blink = bannerinfo[0].SelectSingleNode("link").InnerText;

                StartCoroutine(impressionok());
            }
            else
            {
                // When the app is reported installed, waits a second and asks again with the next
                // load value.
                yield return new WaitForSeconds(1f);
                StartCoroutine(loadbanner(start + 1));
            }
    }
}
