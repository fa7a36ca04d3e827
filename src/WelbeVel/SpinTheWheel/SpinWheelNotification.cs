/*
 * Shows the wheel's remaining spin count as text, coloured EmptyColor at zero, and can hide an
 * object when no spins are left. It finds a SpinTheWheelBase if none is assigned, asks it for the
 * free daily spin on Awake, and refreshes whenever the wheel raises OnSpinChanged while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.SpinTheWheel
{
    public class SpinWheelNotification : MonoBehaviour
    {
        public Text NotificationText;
        public GameObject NotificationObject;
        public Color NormalColor = Color.white;
        public Color EmptyColor = Color.red;

        public SpinTheWheelBase SpinTheWheelObject;

        public bool HideIfZero;

        protected virtual void Awake()
        {
            if (SpinTheWheelObject == null)
            {
                SpinTheWheelObject = GameObject.FindObjectOfType<SpinTheWheelBase>();
            }
            SpinTheWheelObject.TryToAddFreeDailySpin();
        }
        protected virtual void OnEnable()
        {
            // Unity runs Awake before OnEnable, so SpinTheWheelObject is resolved by now;
            // unsubscribing in OnDisable stops a disabled notifier from being called.
            SpinTheWheelObject.OnSpinChanged += UpdateNotification;
            UpdateNotification();
        }
        protected virtual void OnDisable()
        {
            SpinTheWheelObject.OnSpinChanged -= UpdateNotification;
        }
        protected virtual void UpdateNotification()
        {
            if (NotificationText != null)
            {
                NotificationText.text = SpinTheWheelObject.SpinCount.ToString();

                NotificationText.color = SpinTheWheelObject.SpinCount > 0 ? NormalColor : EmptyColor;
            }
            if(NotificationObject != null && HideIfZero)
            {
                // The object is toggled only when HideIfZero is set; otherwise its active state is
                // left alone.
                NotificationObject.SetActive(SpinTheWheelObject.SpinCount > 0);
            }
        }
    }
}
