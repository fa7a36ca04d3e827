/*
 * Rating prompt driven by saved preferences. While NoRate is zero, ShowRateButton reveals the
 * standing button, and an AskToRate count of three or more hides the screen on wake. Rate opens
 * the store page and sets NoRate; NotNow resets the count and keeps the button shown.
 */
using UnityEngine;
using WelbeVel.Analytics;

public class RateScreen : MonoBehaviour
{

    public GameObject Screen;
    public GameObject RateButton;

    void Awake()
    {
        RateButton.SetActive(false);
        if (PlayerPrefs.GetInt("NoRate", 0) == 0)
        {
            if (PlayerPrefs.GetInt("ShowRateButton", 0) == 1)
                ShowRateButton();

            if (PlayerPrefs.GetInt("AskToRate", 0) >= 3)
                Screen.gameObject.SetActive(false);
        }
    }

    private void ShowRateButton()
    {
        RateButton.SetActive(true);
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=" + vg_interstitial.GBundleId);
        PlayerPrefs.SetInt("NoRate", 1);
        AnalyticsManager.CreateEvent("Social", "Pressed Rate");
        Close();
    }

    public void NotNow()
    {
        PlayerPrefs.SetInt("AskToRate", 0);
        PlayerPrefs.SetInt("ShowRateButton", 1);
        ShowRateButton();
        Close();
    }

    private void Close()
    {
        Screen.gameObject.SetActive(false);
    }
}
