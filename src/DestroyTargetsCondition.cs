/*
 * Tracks a mission objective that succeeds when enough registered targets are killed and fails
 * when enough convoy targets reach their destination. The constructor flattens every group's items
 * into one target list, seeds the kill counts from items already destroyed, and listens for convoy
 * arrivals. Begin then listens for kills and resolves at once if the seeded counts already meet
 * the requirement. Kills are counted either against one combined total or against a separate
 * requirement per group, and whichever outcome comes first sets a shared resolved flag. The prefix
 * and suffix methods supply one objective text line per group, or a single line in combined mode.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class DestroyTargetsCondition : ObjectiveCondition
{
	/// <summary>
	/// Every item of every group in one flat array, used for combined kill counting and to filter
	/// convoy arrivals.
	/// </summary>
	protected Transform[] targets;
	public readonly uint requiredTargets;
	/// <summary>
	/// Indexed like destructibles; Begin and OnTargetKilled read one entry per group, so it must be
	/// at least that long when separate requirements are on.
	/// </summary>
	public readonly uint[] groupRequiredTargets;

	public readonly MissionDestructibles[] destructibles;

	public readonly bool useSeperateRequiredTargets;

	private uint destinationReachedTargets;
	/// <summary>
	/// Set by the first success or failure, so a convoy arrival after that cannot raise a second
	/// outcome.
	/// </summary>
	private bool conditionResolved;
	public uint destroyedTargets { get; protected set; }
	public uint[] groupDestroyedTargets { get; protected set; }

	public uint DestinationReachedTargets
	{
		get { return destinationReachedTargets;}
	}
	
	public DestroyTargetsCondition(MissionDestructibles[] _destructibles, uint _requiredTargets, bool _useSeperateRequiredTargets, uint[] _groupRequiredTargets)
	{
		requiredTargets = _requiredTargets;
		groupRequiredTargets = _groupRequiredTargets;
		useSeperateRequiredTargets = _useSeperateRequiredTargets;
		destructibles = _destructibles;

		var newTargets = new List<Transform>();
		destroyedTargets = 0;
		groupDestroyedTargets = new uint[_destructibles.Length];

		for (int i = 0; i < _destructibles.Length; i++)
		{
			// Counts start from items the groups already report destroyed, so progress made before
			// this condition exists is kept.
			destroyedTargets += _destructibles[i].DestroyedItems;
			groupDestroyedTargets[i] = _destructibles[i].DestroyedItems;

			for (int j = 0; j < _destructibles[i].DestructibleItems.Length; j++)
			{
				newTargets.Add(_destructibles[i].DestructibleItems[j]);
				EventManager.RegisterTargetEnemy(_destructibles[i].DestructibleItems[j]);
			}

			// Only convoy groups report arrivals; other groups add targets to kill but can never
			// fail the condition.
			var objective = _destructibles[i] as ConvoyObjective;
			if(objective != null)
			{
				objective.TargetsReachedDestinationChanged += TargetsReachedDestination;
			}
		}

		targets = newTargets.ToArray();
	}

	public override void Begin()
	{
		// Subscribed before the completion check so kills are counted from here on;
		// TargetsDestroyed removes it again.
		EventManager.OnEnemyKilled += OnTargetKilled;
		base.Begin();
		if (useSeperateRequiredTargets)
		{
			bool targetsCompleted = true;

			for (int i = 0; i < destructibles.Length; i++)
			{
				// The && keeps one unmet group false for the rest of the loop; with no groups the
				// result stays true and the condition succeeds at once.
				targetsCompleted = groupDestroyedTargets[i] >= groupRequiredTargets[i] && targetsCompleted;
			}

			if(targetsCompleted)
			{
				TargetsDestroyed();
				return;
			}
		}
		else if(destroyedTargets >= requiredTargets)
		{
			// In combined mode a requiredTargets of 0 also succeeds right away.
			TargetsDestroyed();
		}
	}

	public override void Stop()
	{
		EventManager.OnEnemyKilled -= OnTargetKilled;
		base.Stop();
	}
	
	void TargetsReachedDestination (Transform target)
	{
		// Arrivals of transforms outside this condition's targets are ignored.
		var exists = targets.FirstOrDefault(x=>x == target); 
		if(exists == null)
		{
			return;
		}
		destinationReachedTargets++;
		// Failure compares against the combined requiredTargets even when separate group
		// requirements are on; with requiredTargets 3, the third arrival fails the objective.
		if(_active && !conditionResolved && destinationReachedTargets >= requiredTargets)
		{
			conditionResolved = true;
			if(GlobalConditionFail != null)
				GlobalConditionFail();
			if(ConditionFail != null)
				ConditionFail();
		}
	}


	void OnTargetKilled(Transform targetTransform)
	{
		if(!_active) return;

		if (useSeperateRequiredTargets)
		{
			for (int i = 0; i < destructibles.Length; i++)
			{
				for (int j = 0; j < destructibles[i].DestructibleItems.Length; j++)
				{
					if (targetTransform == destructibles[i].DestructibleItems[j])
					{
						// A transform listed in several groups counts once for each of them;
						// destroyedTargets is not changed in this mode.
						groupDestroyedTargets[i]++;
						ConditionChanged();
					}
				}
			}

			bool targetsCompleted = true;

			for (int i = 0; i < destructibles.Length; i++)
			{
				targetsCompleted = groupDestroyedTargets[i] >= groupRequiredTargets[i] && targetsCompleted;
			}

			if (targetsCompleted)
				TargetsDestroyed();
		}
		else
		{
			for (int i = 0; i < targets.Length; i++)
			{
				// Each matching entry counts, so a transform listed twice adds two kills.
				if (targetTransform == targets[i])
				{
					destroyedTargets++;

					ConditionChanged();

					if (destroyedTargets >= requiredTargets)
						TargetsDestroyed();
				}
			}
		}
	}

	void TargetsDestroyed()
	{
		conditionResolved = true;
		// Unsubscribing stops further kills from being counted after success.
		EventManager.OnEnemyKilled -= OnTargetKilled;

		if (GlobalConditionSuccess != null)
			GlobalConditionSuccess();

		if (ConditionSuccess != null)
			ConditionSuccess();
	}

	public override int GetConditionAmount()
	{
		// Matches the number of lines GetPrefixes and GetSuffix return.
		if(useSeperateRequiredTargets)
			return destructibles.Length;
		else
			return 1;
	}

	public override List<string> GetPrefixes()
	{
		List<string> prefixes = new List<string>();

		if (useSeperateRequiredTargets)
		{
			for (int i = 0; i < destructibles.Length; i++)
			{
				string prefix = string.Empty;

				// Text comes from the localised ID first, then the plain Description, then a
				// generic localised label; the trailing space separates it from the count.
				if (!string.IsNullOrEmpty(destructibles[i].LocalisedID))
					prefix = I2.Loc.ScriptLocalization.Get(destructibles[i].LocalisedID) + " ";
				
				if (!string.IsNullOrEmpty(destructibles[i].Description) && string.IsNullOrEmpty(prefix))
					prefix = destructibles[i].Description + " ";

				if (string.IsNullOrEmpty(prefix))
					prefix = I2.Loc.ScriptLocalization.Get("Objectives/Destroy Targets Objective");

				prefixes.Add(prefix);
			}
		}
		else
		{
			string prefix = string.Empty;

			// Combined mode takes its text from the first group only.
			if ( destructibles.Length >0)
			{
				if (!string.IsNullOrEmpty(destructibles[0].LocalisedID))
					prefix = I2.Loc.ScriptLocalization.Get(destructibles[0].LocalisedID) + " ";

				if (!string.IsNullOrEmpty(destructibles[0].Description) && string.IsNullOrEmpty(prefix))
					prefix = destructibles[0].Description + " ";
			}

			if (string.IsNullOrEmpty(prefix))
				prefix = I2.Loc.ScriptLocalization.Get("Objectives/Destroy Targets Objective");

			prefixes.Add(prefix);
		}

		return prefixes;
	}

	public override List<string> GetSuffix()
	{
		List<string> suffixes = new List<string>();

		if (useSeperateRequiredTargets)
		{
			for (int i = 0; i < groupRequiredTargets.Length; i++)
			{
				// Orange while short of the requirement, green once it is met; Mathf.Min caps the
				// shown count, so 5 destroyed of 4 required reads 4/4.
				var suffixColor = groupDestroyedTargets[i] < groupRequiredTargets[i] ? "<color=orange>" : "<color=green>";
				suffixes.Add(suffixColor + Mathf.Min(groupDestroyedTargets[i], groupRequiredTargets[i]) + "/" + groupRequiredTargets[i] + "</color>");
			}
		}
		else
		{
			var suffixColor = destroyedTargets < requiredTargets ? "<color=orange>" : "<color=green>";
			suffixes.Add(suffixColor + Mathf.Min(destroyedTargets, requiredTargets) + "/" + requiredTargets + "</color>");
		}
		return suffixes;
	}
}
