/*
 * Shows the player's health as a fill bar and speed as a fill bar plus text, updating from
 * EventManager events while enabled. The Player, first found in the scene and replaced when a
 * player registers, supplies the top forward speed that turns the normalised speed into a number.
 * The unit label follows the current region's metric setting.
 */
using DG.Tweening;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
	public class Status : MonoBehaviour
	{
		[Header("Health")]
		public Image HealthBar;

		[Header("Speed")]
		public Slider SpeedBar;
		public Text SpeedText;
		public Image speedBar;

		protected Player _Player;
		private Tween dangerTween;
		private Color startColor;
		private string speedUnit = "Mph";
		private bool isMetric;

		protected void Awake()
		{
			_Player = FindObjectOfType<Player>();
			startColor = HealthBar.color;
		}

		private void Start()
		{
			isMetric = RegionInfo.CurrentRegion.IsMetric;
			speedUnit = isMetric ? "Kmh" : "Mph";
		}

		protected virtual void OnEnable()
		{
			EventManager.OnRegisterPlayer += OnRegisterPlayer;
			EventManager.OnPlayerHealthChanged += EventManager_OnPlayerHealthChanged;
			EventManager.OnPlayerSpeedChanged += EventManager_OnPlayerSpeedChanged;

			// Resets the display to zero speed and full health. OnEnable runs before Start, so on
			// the first enable the text still shows the default Mph unit.
			EventManager_OnPlayerSpeedChanged(0);
			EventManager_OnPlayerHealthChanged(1.0f);
		}
		
		protected virtual void OnDisable()
		{
			EventManager.OnRegisterPlayer -= OnRegisterPlayer;
			EventManager.OnPlayerHealthChanged -= EventManager_OnPlayerHealthChanged;
			EventManager.OnPlayerSpeedChanged -= EventManager_OnPlayerSpeedChanged;
		}

		protected void OnRegisterPlayer(Transform trans)
		{
			_Player = trans.GetComponent<Player>();
		}
		
		protected virtual void EventManager_OnPlayerHealthChanged(float item)
		{
			if (HealthBar != null)
			{ 
				HealthBar.fillAmount = item;
			}

			if (HealthBar.fillAmount > 0.25f && HealthBar.color != startColor)
			{
				HealthBar.color = startColor;
			}

			// At or below a quarter, the bar loops to red and back every 0.5 s. A new tween starts
			// only if none is playing, and rising back above a quarter kills it.
			if (HealthBar.fillAmount <= 0.25f)
			{
				if (dangerTween == null || !dangerTween.IsPlaying())
				{
					dangerTween = HealthBar.DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo);
				}
			}
			else if (dangerTween != null)
			{
				dangerTween.Kill();
			}
		}

		protected virtual void EventManager_OnPlayerSpeedChanged(float item)
		{
			if (speedBar != null)
			{
				speedBar.fillAmount = Mathf.Abs(item);
			}

			if (_Player != null)
			{
				// Example: item 0.5 and max speed 20 give 0.5 × 20 × 5 = 50 when metric, or 25
				// otherwise.
				float number = Mathf.Round(Mathf.Abs(item) * _Player.Controller.maxSpeedForward * 5 * (isMetric ? 1.0f : 0.5f));
				
				if (SpeedText != null)
				{
					SpeedText.text = number.ToString() + " <size=16>" + speedUnit + "</size>";
				}
			}
			else if (SpeedText != null)
			{
				SpeedText.text = "0 <size=16>" + speedUnit + "</size>";
			}
		}
	}
}
