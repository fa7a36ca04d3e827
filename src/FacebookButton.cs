/*
 * Makes the UIButton on the same GameObject open a fixed web address through Application.OpenURL
 * when clicked, wiring the listener in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.UI;

[RequireComponent(typeof(UIButton))]
public class FacebookButton : MonoBehaviour {
    protected UIButton UIButton;

    protected virtual void Awake() {
        UIButton = GetComponent<UIButton>();
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick() {
        Application.OpenURL("https://www.facebook.com/WelbeVel/");
    }
}
