/*
 * When the UIButton on this GameObject is clicked, it shows the leaderboards if the local user is
 * signed in, and otherwise starts authentication.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using WelbeVel.UI;
using UI.Advertisement;

[RequireComponent(typeof(UIButton))]
public class ShowLeaderboardsUI : MonoBehaviour
{
    protected UIButton UIButton;

    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick()
    {        
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
            Debug.Log("Trying to activate");
            if(Social.localUser != null)
            {
                Debug.Log("Trying to authenticate");
                // Callback ignores the result, so the board opens only on a later click after
                // sign-in.
                Social.localUser.Authenticate(Callback);
            }
		}
	}
    
    void Callback(bool success){

    }
}
