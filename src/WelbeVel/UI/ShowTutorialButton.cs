/*
 * Drives a button from the current menu. When the menu changes, it looks for a TutorialUI on the
 * new menu's rect and sets the button state chosen in ActiveState to whether one exists. A click
 * advances an open tutorial or opens a closed one. MenuManager.Instance is dereferenced on enable
 * and disable, so it must exist then.
 */
using UnityEngine;

namespace WelbeVel.UI
{
	[RequireComponent(typeof(UIButton))]
	public class ShowTutorialButton : MonoBehaviour
	{
		public ButtonState ActiveState = ButtonState.DisableButton;
		protected UIButton _UIButton;
		protected TutorialUI _currentTutorialUI;

		protected virtual void Awake()
		{
			_UIButton = GetComponent<UIButton>();
		}

		protected virtual void OnEnable()
		{
			_UIButton.onClick.AddListener(OnClick);

			MenuManager.Instance.OnMenuChanged += OnMenuChanged;
		}

		protected virtual void OnDisable()
		{
			_UIButton.onClick.RemoveListener(OnClick);

			MenuManager.Instance.OnMenuChanged -= OnMenuChanged;
		}

		protected void OnMenuChanged(MenuInfo MenuInfo)
		{
			if (MenuInfo != null)
			{
				_currentTutorialUI = MenuInfo.MenuRect.GetComponent<TutorialUI>();
			}
			
			_UIButton.SetButtonState(ActiveState, _currentTutorialUI != null);
		}
		
		protected virtual void OnClick()
		{
			if (_currentTutorialUI != null)
			{
				if (_currentTutorialUI.Active)
				{
					_currentTutorialUI.Next();
				}
				else
				{
					_currentTutorialUI.ShowTutorial(true);
				}
			}
		}
	}
}
