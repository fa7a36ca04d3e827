/*
 * Builds the on-screen objective lines for the current mission objective, using the scene's
 * Mission or, when there is none, its SpecialMission. On each new-objective event it hides all
 * pooled Text lines and rebuilds one Objective entry per condition. Each entry takes as many
 * pooled lines as its condition reports and registers OnConditionUpdated, so later condition
 * changes rewrite prefix plus suffix into those same lines. A wave-start event instead replaces
 * everything with a single endless-wave line. Lines come from a pool that grows by instantiating
 * the prefab and is rewound by TurnOffAllTextField.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class MissionObjectiveUI : MonoBehaviour
{
	/// <summary>
	/// Pool of instantiated lines, handed out in order; entries are only added, so it grows to the
	/// largest number of lines ever shown at once.
	/// </summary>
	protected List<Text> _objective = new List<Text>();

	public Text ObjectiveText;
	public GameObject ObjectiveTextPrefab;
	public float DistanceTweak;

	/// <summary>
	/// Looked up lazily in OnObjectiveBegin; wherever both are checked, _mission wins over
	/// _specialMission.
	/// </summary>
	protected Mission _mission;
	protected SpecialMission _specialMission;
	protected Transform _player;

	/// <summary>
	/// Indexed by condition index, the same index given to SetConditionUpdatedCallback, so
	/// OnConditionUpdated can find its entry from the callback argument alone.
	/// </summary>
	List<Objective> objectives = new List<Objective>();

    /// <summary>
    /// texts holds exactly amount lines, and prefix is read in parallel with texts by index.
    /// </summary>
    public class Objective
    {
        public List<Text> texts;
        public List<string> prefix;
        public int amount;
        public ObjectiveCondition condition;
    }

	/// <summary>
	/// Next free pool slot; TurnOffAllTextField sets it back to 0.
	/// </summary>
	protected int _textIndex;

	protected virtual void Awake()
	{
		// The handler named for completion is bound to the new-objective event and only forwards
		// to OnObjectiveBegin.
		MissionEvents.OnNewObjectiveBegin += MissionEvents_OnObjectiveComplete;
		EventManager.OnRegisterPlayer += OnRegisterPlayer;
		EventManager.OnWaveStart += EventManager_OnWaveStart;
	}

	protected void OnDestroy()
	{
		MissionEvents.OnNewObjectiveBegin -= MissionEvents_OnObjectiveComplete;
		EventManager.OnRegisterPlayer -= OnRegisterPlayer;
		EventManager.OnWaveStart -= EventManager_OnWaveStart;
	}

	protected void OnRegisterPlayer(Transform trans)
	{
		_player = trans;
	}

	void EventManager_OnWaveStart(int index)
	{
		EndlessWave(index);
	}

	/// <summary>
	/// Example: after TurnOffAllTextField, three calls return slots 0, 1 and 2, creating any that
	/// do not exist yet.
	/// </summary>
	protected Text GetTextField()
	{
		Text txt = GetTextField(_textIndex);

		_textIndex++;
		return txt;
	}

	protected Text GetTextField(int index)
	{
		Text text;

		// An existing slot is reactivated; a missing one is instantiated as a child of this
		// object, with its world position set to the origin and its scale set to one.
		if (index < _objective.Count)
		{
			text = _objective[index];
			text.gameObject.SetActive(true);
		}
		else
		{
			GameObject go = Instantiate(ObjectiveTextPrefab, transform) as GameObject;
			go.transform.position = Vector3.zero;
			go.transform.localScale = Vector3.one;
			text = go.GetComponent<Text>();
			_objective.Add(text);
		}
		return text;
	}

	/// <summary>
	/// Lines are hidden rather than destroyed; the null check skips entries whose objects were
	/// destroyed.
	/// </summary>
	protected void TurnOffAllTextField()
	{
		foreach (Text item in _objective)
		{
			if (item != null)
				item.gameObject.SetActive(false);
		}
		_textIndex = 0;
	}

	void MissionEvents_OnObjectiveComplete()
	{
		OnObjectiveBegin();
	}

	protected virtual void OnObjectiveBegin()
	{
		if (_mission == null)
		{
			_mission = FindObjectOfType<Mission>();
		}

		if (_specialMission == null)
		{
			_specialMission = FindObjectOfType<SpecialMission>();
		}

		// A finished mission has no current objective to show.
		if ((_mission != null ? _mission.CurrentMissionObjective : _specialMission.CurrentMissionObjective) == null)
		{
			return;
		}

		// Hides the previous objective's lines before any are reused, so leftovers from a longer
		// list do not stay visible.
		TurnOffAllTextField();

		List<ObjectiveConditionData> objectives;

		if (_mission != null)
		{
			objectives = _mission.CurrentMissionObjective.ObjectiveConditionData;
		}
		else
		{
			objectives = _specialMission.CurrentMissionObjective.ObjectiveConditionData;
		}

		if (ObjectiveText != null)
		{
			if (_mission != null)
			{
				// CurrentObjectiveIndex is zero-based, so index 1 of 5 objectives shows the
				// localized label followed by "2/5".
				ObjectiveText.text = ScriptLocalization.Get("Objectives/Objectives Text") + " " + (_mission.CurrentObjectiveIndex + 1) + "/" +
				                     _mission.TotalObjectives;
			}
			else
			{
				ObjectiveText.text = ScriptLocalization.Get("Objectives/Objectives Text") + " " + (_specialMission.CurrentObjectiveIndex + 1) + "/" +
									 _specialMission.TotalObjectives;
			}
		}

		// Clearing keeps field indexes aligned with this objective's conditions; the local list
		// declared above shadows this field's name.
		this.objectives.Clear();

		// The data list sets the count while objectiveConditions is read at the same index, so
		// both lists must be aligned and at least this long.
		for (int i = 0; i < objectives.Count; i++)
        {
            Objective objective = new Objective();
            objective.texts = new List<Text>();
			if (_mission != null)
			{
				objective.condition = _mission.CurrentMissionObjective.objectiveConditions[i];
			}
			else
			{
				objective.condition = _specialMission.CurrentMissionObjective.objectiveConditions[i];
			}

            objective.condition.SetConditionUpdatedCallback(OnConditionUpdated, i);
            objective.amount = objective.condition.GetConditionAmount();

            // Lines are taken consecutively: conditions with amounts 2 and 1 get pool slots 0–1
            // and 2.
            for (int j = 0; j < objective.amount; j++)
            {
                objective.texts.Add(GetTextField());
            }

            objective.prefix = objective.condition.GetPrefixes();
            this.objectives.Add(objective);

            // Fills the lines at once instead of waiting for the condition's first change.
            OnConditionUpdated(i);
        }
    }

    /// <summary>
    /// Rewrites an objective's lines from its cached prefixes and freshly fetched suffixes; both
    /// lists must hold at least amount entries.
    /// </summary>
    void OnConditionUpdated(int index)
    {
        Objective objective = objectives[index];
        ObjectiveConditionData data;

        if (_mission != null)
        {
            data = _mission.CurrentMissionObjective.ObjectiveConditionData[index];
        }
        else
        {
            data = _specialMission.CurrentMissionObjective.ObjectiveConditionData[index];
        }

        List<string> suffix = objective.condition.GetSuffix();
        for (int i = 0; i < objective.amount; i++)
        {
            // Example: prefix "Tanks " and suffix "3/5" give "Tanks 3/5".
            objective.texts[i].text = objective.prefix[i] + suffix[i];
        }
    }

    /// <summary>
    /// Shows one line: the localized endless label, a space and the wave index, so wave 4 ends in "
    /// 4".
    /// </summary>
    void EndlessWave(int index)
	{
		TurnOffAllTextField();
		GetTextField().text = ScriptLocalization.Get("Objectives/Endless Objective") + " " + index;
	}

	/// <summary>
	/// Writes one line per destructible group, labelled by its localized ID, else its description,
	/// else a generic localized text. Each count is orange while below the target and green once
	/// reached.
	/// </summary>
	void DestroyTargets(int index)
	{
		TurnOffAllTextField();
		DestroyTargetsCondition condition;

		if (_mission != null)
		{
			condition = (DestroyTargetsCondition)_mission.CurrentMissionObjective.objectiveConditions[index];
		}
		else
		{
			condition = (DestroyTargetsCondition)_specialMission.CurrentMissionObjective.objectiveConditions[index];
		}
		for (int i = 0; i < condition.destructibles.Length; i++)
		{
			MissionDestructibles Destructibles = condition.destructibles[i];
			Text text = GetTextField();
            string suffix = string.Empty;

            if (!string.IsNullOrEmpty(Destructibles.LocalisedID))
            {
                suffix = ScriptLocalization.Get(Destructibles.LocalisedID) + " ";
            }

            if (!string.IsNullOrEmpty(Destructibles.Description) && string.IsNullOrEmpty(suffix))
            {
                suffix = Destructibles.Description + " ";
            }

            if (string.IsNullOrEmpty(suffix))
            {
				suffix = ScriptLocalization.Get("Objectives/Destroy Targets Objective");
			}
            string title = suffix;
            uint target = condition.requiredTargets;

			// A per-group target applies only when separate targets are enabled and the group
			// index is inside groupRequiredTargets; otherwise the shared requiredTargets is used.
			if (condition.useSeperateRequiredTargets && i < condition.groupRequiredTargets.Length)
            {
				target = condition.groupRequiredTargets[i];
			}

			uint destroyed = condition.useSeperateRequiredTargets ? condition.groupDestroyedTargets[i] : condition.destroyedTargets;

			string color = destroyed < target ? "<color=orange>" : "<color=green>";
			// The shown count is capped at the target: 7 destroyed of 5 shows green "5/5".
			text.text = title + color + Mathf.Min(destroyed, target) + "/" + target + "</color>";
		}
	}

	/// <summary>
	/// Replaces all lines with one localized reach-destination line; the cast throws
	/// InvalidCastException if the condition at index is another type.
	/// </summary>
	void ReachDestination(int index)
	{
		TurnOffAllTextField();
		ReachDestinationCondition condition;
		if (_mission != null)
		{
			condition = (ReachDestinationCondition)_mission.CurrentMissionObjective.objectiveConditions[index];
		}
		else
		{
			condition = (ReachDestinationCondition)_specialMission.CurrentMissionObjective.objectiveConditions[index];
		}

		GetTextField().text = ScriptLocalization.Get("Objectives/Reach Destination Objective");
	}

	void ProtectTargets(int index)
	{
		TurnOffAllTextField();

		ObjectiveConditionData data;
		ObjectiveCondition condition;

		if (_mission != null)
		{
			data = _mission.CurrentMissionObjective.ObjectiveConditionData[index];
			condition = _mission.CurrentMissionObjective.objectiveConditions[index];
		}
		else
		{
			data = _specialMission.CurrentMissionObjective.ObjectiveConditionData[index];
			condition = _specialMission.CurrentMissionObjective.objectiveConditions[index];
		}

		ProtectTargetsCondition ProtectCondition = (ProtectTargetsCondition)condition;

		// Labels come from the condition data's Destructibles, but every line shows the same
		// alive/required count from the condition, always in orange.
		for (int i = 0; i < data.Destructibles.Length; i++)
		{
			MissionDestructibles Destructibles = data.Destructibles[i];
			Text text = GetTextField();
            string suffix = string.Empty;

            if (!string.IsNullOrEmpty(Destructibles.LocalisedID))
            {
                suffix = ScriptLocalization.Get(Destructibles.LocalisedID) + " ";
            }

            if (!string.IsNullOrEmpty(Destructibles.Description) && string.IsNullOrEmpty(suffix))
            {
                suffix = Destructibles.Description + " ";
            }

            if (string.IsNullOrEmpty(suffix))
            {
                suffix = ScriptLocalization.Get("Objectives/Protect Targets Objective");
            }
            string title = suffix;

			text.text = title + " <color=orange>" + ProtectCondition.aliveTargets + "/" + ProtectCondition.requiredAliveTargets + "</color>";
		}
	}

	void TimeLimit(int index)
	{
		TurnOffAllTextField();
		TimeLimitCondition condition;

		if (_mission != null)
		{
			condition = (TimeLimitCondition)_mission.CurrentMissionObjective.objectiveConditions[index];
		}
		else
		{
			condition = (TimeLimitCondition)_specialMission.CurrentMissionObjective.objectiveConditions[index];
		}
		// Converting the seconds into a DateTime yields minute and second fields; the long cast
		// drops the fraction, so 75.8 s shows "01:15".
		System.DateTime timeleft = new System.DateTime().AddSeconds((long)condition.RemainingTime);

		Text text = GetTextField();

		string title = ScriptLocalization.Get("Objectives/Time Limit Objective");

		// Under 15 seconds left the time turns red instead of orange.
		if (condition.RemainingTime < 15f)
		{
			text.text = title + " <color=red>" + timeleft.Minute.ToString("D2") + ":" + timeleft.Second.ToString("D2") + "</color>";
		}
		else
		{
			text.text = title + " <color=orange>" + timeleft.Minute.ToString("D2") + ":" + timeleft.Second.ToString("D2") + "</color>";
		}
	}

	/// <summary>
	/// Does not hide existing lines first, so its line goes into the next free slot; it writes
	/// ObjectiveDescriptionKey as is, without a localization lookup.
	/// </summary>
	void EnableGameObjects(int index)
	{
		EnableGameObjectsCondition condition;
		if (_mission != null)
		{
			condition = (EnableGameObjectsCondition)_mission.CurrentMissionObjective.objectiveConditions[index];
		}
		else
		{
			condition = (EnableGameObjectsCondition)_specialMission.CurrentMissionObjective.objectiveConditions[index];
		}

		GetTextField().text = condition.ObjectiveDescriptionKey;
	}
}
