/*
 * Each frame, copies the Progress of a LoadingScreen on the same object into a fill image and a
 * percent label.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;

public class ProgressBar : MonoBehaviour
{
    #region VARIABLES
    public Image Bar;
    public Text Text;

    private LoadingScreen ls;
    #endregion

    #region FUNCTIONS
    private void Start()
    {
        ls = GetComponent<LoadingScreen>();
    }

    private void Update()
    {
        if (Bar != null)
            Bar.fillAmount = ls.Progress;

        if (Text != null)
            Text.text = (int)(ls.Progress * 100) + "%";
    }
    #endregion
}
