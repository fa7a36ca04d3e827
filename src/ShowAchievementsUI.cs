/*
 * Opens the achievements view through Unity's Social API when the UIButton on the same GameObject
 * is clicked.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using WelbeVel.UI;
using UI.Advertisement;

[RequireComponent(typeof(UIButton))]
public class ShowAchievementsUI : MonoBehaviour
{
    protected UIButton UIButton;

    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick()
    {
        Social.ShowAchievementsUI();
	}
}
