/*
 * Shows a floating '+amount label' text for each pickup event, then tweens it upward and hides it.
 * The label is localized for some types and falls back to the enum name for the rest. TweenReset
 * clears any running animation before a new message and also ends each animation, returning the
 * text to the start height captured in OnEnable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PickupMessage : MonoBehaviour
{
    public Text Message;

    private RectTransform rect;

    private float tweenHeight;
    private float startY;

    private Tween moveTween;

    void OnEnable()
    {
        EventManager.OnPickup += EventManager_OnPickup;
        rect = Message.GetComponent<RectTransform>();
        startY = rect.localPosition.y;
        // Integer division: a 1080 pixel screen gives a 108 pixel rise.
        tweenHeight = Screen.height / 10;
        Message.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        EventManager.OnPickup -= EventManager_OnPickup;
    }

    void EventManager_OnPickup(PickupType type,float amount)
    {
        // A new pickup cuts off the previous message instead of stacking.
        TweenReset();
      
        string label = type.ToString();

        switch (type)
        {
            case PickupType.Repair:
                label = I2.Loc.ScriptLocalization.Get("Special Powers/Repair Label");
                break;

            case PickupType.Gold:
                label = I2.Loc.ScriptLocalization.Get("Daily Spins/Gold Reward");
                break;

            case PickupType.Cash:
                label = I2.Loc.ScriptLocalization.Get("Daily Spins/Cash Reward");
                break;

            case PickupType.Torpedo:
                label = I2.Loc.ScriptLocalization.Get("Special Powers/Torpedo Label");
                break;

            case PickupType.Airstrike:
                label = I2.Loc.ScriptLocalization.Get("Special Powers/Airstrike Label");
                break;
        }

        Message.text = "+" + amount + " " + label;
        Message.gameObject.SetActive(true);
        // Rises over 3 seconds, then TweenReset hides the text and puts it back at startY.
        moveTween = rect.DOLocalMoveY(startY + tweenHeight, 3).OnComplete(TweenReset);
    }

    void TweenReset()
    {
        if (moveTween != null)
        {
            moveTween.Kill();   
        }
        Message.gameObject.SetActive(false);
        rect.localPosition = new Vector3(rect.localPosition.x, startY, 0);
    }
}
