/*
 * Keeps one selected index over an array of UIButtons, in the way radio buttons work, with
 * optional next and previous buttons. Awake wires the click listeners and applies the serialized
 * selectedIndex. From then on every change goes through SetSelection, which updates each button's
 * state, SelectedButton and, when looping is off, the next and previous buttons. Subclasses widen
 * the index range by overriding MaxSelection and extend SetSelection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace WelbeVel.UI
{
    public class UIToggleGroup : MonoBehaviour
    {
        [Header("Buttons")]
        public UIButton[] UIButtons;     //array to store the buttons in     

        [Space]
        public UIButton NextButton;                     //button by which we switch the selection to the next available button
        public UIButton PreviousButton;                 //button by which we switch the selection to the Previous available button

        [Header("Settings")]
        [SerializeField] protected int selectedIndex;            //selected index - by which the current panel is defined
        public bool AllowSwitchOff;             //can we switch one OFF?
        [Space]
        public bool InvertButtonActiveState;

        public bool CanLoop = true;
        public ButtonState ButtonActiveState = ButtonState.SelectButton;
        public ButtonState NextType = ButtonState.DisableButton;
        public ButtonState PreviousType = ButtonState.DisableButton;

        public System.Action<int> OnSelected;

        /// <summary> Reference to the selected button </summary>
        [HideInInspector] public UIButton SelectedButton;

        /// <summary> the selected index (current panel) </summary>
        public virtual int SelectedIndex
        {
            get { return selectedIndex; }
            // Setting the current value again does nothing, so clicking the already selected
            // button causes no refresh unless AllowSwitchOff turns the click into -1.
            set
            {
                if (SelectedIndex != value)
                    SetSelection(value);
            }
        }

        protected virtual int MaxSelection
        {
            get
            {
                if (UIButtons == null)
                    return 0;

                int max = UIButtons.Length;
                return max;
            }
        }


        protected virtual void Awake()
        {
            RegisterButtons();
            SetSelection(SelectedIndex);
        }

        protected void RegisterButtons()
        {
            if (UIButtons != null)
            {
                for (int i = 0; i < UIButtons.Length; ++i)
                {
                    var b = UIButtons[i];

                    if (b == null)
                        continue;

                    b.Toggle = false;

                    // Copies the loop index so each listener keeps its own value instead of
                    // sharing the final value of i.
                    var tempIndex = i;

                    // Listeners are added on every call, so calling RegisterButtons twice makes
                    // each click run twice.
                    b.onClick.AddListener(() => { ButtonOnClick(tempIndex); });
                }
            }

            if (NextButton != null)
                NextButton.onClick.AddListener(Next);

            if (PreviousButton != null)
                PreviousButton.onClick.AddListener(Previous);
        }

        protected virtual void ButtonOnClick(int index)
        {
            // With AllowSwitchOff, clicking the selected button clears the selection to -1;
            // OnSelected still receives the clicked index, not the resulting one.
            SelectedIndex = (AllowSwitchOff && selectedIndex == index) ? -1 : index;

            if (OnSelected != null)
            {
                OnSelected.Invoke(index);
            }
        }

        public virtual void SetButtonStateToAll(ButtonState buttonState, bool value)
        {
            foreach (var button in UIButtons)
            {
                if (button != null)
                {
                    button.SetButtonState(buttonState, value);
                }
            }
        }

        public virtual void SetSelection(int index)
        {
            selectedIndex = index;

            if (UIButtons == null)
                return;

            for (int i = 0; i < UIButtons.Length; ++i)
            {
                var button = UIButtons[i];

                if (button == null)
                    continue;

                // The selected button gets true for ButtonActiveState and all others get false;
                // InvertButtonActiveState swaps the two.
                button.SetButtonState(ButtonActiveState, (!InvertButtonActiveState) ? i == index : !(i == index));
            }

            // Out-of-range indexes such as -1 keep the previous SelectedButton.
            if (index >= 0 && index < UIButtons.Length)
                SelectedButton = UIButtons[index];

            if (NextButton != null && !CanLoop)
            {
                // With MaxSelection 3, index 2 passes false to Next and index 0 passes false to
                // Previous. While looping is on, these buttons are never updated here.
                NextButton.SetButtonState(NextType, (index < MaxSelection - 1));
            }

            if (PreviousButton != null && !CanLoop)
            {
                PreviousButton.SetButtonState(PreviousType, (index > 0));
            }
        }

        /// <summary>
        /// Next and Previous call SetSelection directly, so OnSelected is not raised. From -1, Next
        /// selects 0, and Previous wraps to MaxSelection - 1 only when CanLoop is on.
        /// </summary>
        public virtual void Next()
        {
            if (selectedIndex + 1 < MaxSelection)
                SetSelection(selectedIndex + 1);
            else if (CanLoop)
                SetSelection(0);
        }

        public virtual void Previous()
        {
            if (selectedIndex - 1 >= 0)
                SetSelection(selectedIndex - 1);
            else if (CanLoop)
                SetSelection(MaxSelection - 1);
        }
    }
}
