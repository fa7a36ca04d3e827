/*
 * Shows Glow whenever a spin is available. It checks once at Start, and CheckSpins is public so it
 * can be called again.
 */
using UnityEngine;

public class DailySpinGlow : MonoBehaviour {

    public GameObject Glow;

    // Use this for initialization
    void Start ()
    {
        CheckSpins();
    }
	
    public void CheckSpins()
    {
        // A missing free-spin count defaults to 2, so the glow shows before any count has been
        // saved.
        if (SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2) > 0)
        {
            Glow.SetActive(true);
            return;
        }
        if (SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0) > 0)
        {
            Glow.SetActive(true);
            return;
        }

        Glow.SetActive(false);
    }
}
