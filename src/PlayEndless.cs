/*
 * When the required UIButton is clicked, records an endless game mode analytics event and asks the
 * scene loader to load endless mode.
 */
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.UI;

/// <summary>
/// Play endless
/// </summary>
[RequireComponent(typeof(UIButton))]
public class PlayEndless : MonoBehaviour
{
    protected WelbeVel.UI.UIButton UIButton;

    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick()
    {
        AnalyticsManager.CreateEvent("GameModes", "Endless");
        LoadInScenes.Instance.LoadEndless();
    }
}
