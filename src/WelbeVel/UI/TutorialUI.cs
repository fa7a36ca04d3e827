/*
 * A switch menu used as a step-by-step tutorial. It opens automatically the first time it is
 * enabled, and a persisted flag keyed by the object name records that it has been shown. Next
 * steps forward and closes after the last page, and any cancel button closes it.
 */
using UnityEngine;
using WelbeVel.Analytics;

namespace WelbeVel.UI
{
	public class TutorialUI : UISwitchMenu
	{
		[Header("Tutorial")]
		public UIButton[] CancelButtons;
		public bool Active { get; protected set; }

		protected bool _unlocked;

		protected override void Awake()
		{
			RegisterButtons();

			// Stored under the object's name plus "_TutorialUI", where 1 means already shown, so
			// renaming the object makes the tutorial show again.
			_unlocked = SecurePlayerPrefs.GetInt(name + "_TutorialUI", 0) == 1;
			
			if(_unlocked == false)
			{
				SetButtonStateToAll(ButtonState.HideButton, false);
				DisableAllMenus();
			}
		}

		protected virtual void OnEnable()
		{
			foreach (UIButton tut in CancelButtons)
			{
				if (tut != null)
				{
					tut.onClick.AddListener(OnClick);
				}
			}

			//If locked (first time running, show tutorial)
			ShowTutorial(!_unlocked);
		}

		protected virtual void OnDisable()
		{
			foreach (UIButton tut in CancelButtons)
			{
				if (tut != null)
				{
					tut.onClick.RemoveListener(OnClick);
				}
			}
		}

		public void ShowTutorial(bool enable)
		{
			// The first time the tutorial opens, the flag is saved and an analytics screen is
			// logged, so later enables start closed.
			if(_unlocked == false && enable == true)
			{
				SecurePlayerPrefs.SetInt(name + "_TutorialUI", 1);
				_unlocked = true;
				AnalyticsManager.CreateScreen(name + " Tutorial finish");
			}

			if (enable == true)
			{
				SetButtonStateToAll(ButtonState.HideButton, true);
				SetSelection(0);
			}
			else
			{
				SetButtonStateToAll(ButtonState.HideButton, false);
				DisableAllMenus();
			}

			Active = enable;
		}

		protected virtual void OnClick()
		{
			ShowTutorial(false);
		}

		//Called from outside this script
		public override void Next()
		{
			if (selectedIndex + 1 < MaxSelection)
			{
				SetSelection(selectedIndex + 1);
			}
			else
			{
				ShowTutorial(false);
			}
		}

		public override void Previous()
		{
			if (selectedIndex - 1 >= 0)
			{
				SetSelection(selectedIndex - 1);
			}
		}
	}
}
