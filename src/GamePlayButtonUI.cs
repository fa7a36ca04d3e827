/*
 * Routes clicks on the required UIButton to game-flow actions chosen by Type. Awake subscribes
 * OnClick and may change Type or relabel the button from the current mission state first, so
 * OnClick acts on the adjusted Type rather than the inspector value. VariableState decides whether
 * the restart and menu buttons get relabelled.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel;
using UnityEngine.UI;
using WelbeVel.UI;

[RequireComponent(typeof(UIButton))]
public class GamePlayButtonUI : MonoBehaviour
{
	public enum ButtonType
	{
		NextMission,
		RestartMission,
		UpradeMenu,
		LoadMenu,
		CompletedDifficulty,
		NextWave,
		QuitEndless,
		ReplayEndless,
		EndEndless
	}

	public ButtonType Type;

	protected UIButton UIButton;

	public bool VariableState;

	/// <summary>
	/// Awake runs once, so Type is adjusted once; later changes to mission state are not picked up.
	/// </summary>
	protected virtual void Awake()
	{
		UIButton = GetComponent<UIButton>();
		UIButton.onClick.AddListener(OnClick);
		switch (Type)
		{
		case ButtonType.NextMission:
			// A daily mission, special mission 1 or regular mission 29 turns the button into
			// CompletedDifficulty; any other mission keeps NextMission.
			if (LoadInScenes.Instance.isDailyMission)
			{
				Type = ButtonType.CompletedDifficulty;
			}
			else if (LoadInScenes.Instance.isSpecialMission)
			{
				if (LoadInScenes.Instance.CurrentSpecialMission == 1)
					Type = ButtonType.CompletedDifficulty;
			}
			else
			{
				if (LoadInScenes.Instance.CurrentMission == 29)
					Type = ButtonType.CompletedDifficulty;
			}

			break;
		
		case ButtonType.RestartMission:
		{
			var textComponent = GetComponentInChildren<Text>();
			// Only with VariableState set: during an endless run the button becomes EndEndless,
			// otherwise it stays RestartMission with a new label.
			if (VariableState)
			{
				if (EndlessManager.Instance != null)
				{
					textComponent.text = ScriptLocalization.Get("Pause Screen/End Run Button");
					Type = ButtonType.EndEndless;
				}
				else
				{
					textComponent.text = ScriptLocalization.Get("Pause Screen/Restart Mission Button");
				}
			}

			break;
		}

		case ButtonType.LoadMenu:
		{
			var textComponent = GetComponentInChildren<Text>();
			// Unlike the restart case, Type stays LoadMenu here and only the label differs for
			// endless runs.
			if (VariableState)
			{
				if (EndlessManager.Instance != null)
				{
					textComponent.text = ScriptLocalization.Get("Pause Screen/Abort Endless Button");
				}
				else
				{
					textComponent.text = ScriptLocalization.Get("Pause Screen/Abort Mission Button");
				}
			}

			break;
		}
		}
	}

	protected virtual void OnClick()
	{
		switch (Type)
		{
		case ButtonType.NextMission:
			EventManager.LoadNextMission();
			break;
		
		case ButtonType.RestartMission:
			EventManager.RestartMission();
			break;
		
		case ButtonType.UpradeMenu:
			MenuManager.OpenMenuInScene("Upgrades", "GUI", null);
			EventManager.LoadMenu();
			break;
		
		case ButtonType.LoadMenu:
			EventManager.LoadMenu();
			break;
		
		case ButtonType.CompletedDifficulty:
			EventManager.DifficultyCompleted();
			break;
		
		case ButtonType.NextWave:
			MenuManager.Instance.CloseMenu("WaveComplete");
			EndlessManager.Instance.LoadNextWave();
			break;
		
		case ButtonType.QuitEndless:
			MenuManager.Instance.OpenMenu("EndofEndless", true, true);
			break;
		
		case ButtonType.ReplayEndless:
			EventManager.RestartEndless();
			break;
		
		case ButtonType.EndEndless:
		{
			// Normal time scale is restored before the menu closes and the current wave is
			// reported as failed.
			Time.timeScale = 1f;
			MenuManager.Instance.CloseCurrentMenu(false);
			EventManager.WaveFailed(EndlessManager.Instance.CurrentWave);
			break;
		}
		}
	}
}
