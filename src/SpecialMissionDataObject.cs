/*
 * Asset holding a special mission's texts, localisation IDs, per-difficulty currency rewards and
 * difficulty modifiers, created from the asset menu. SpecialMission reads these fields when it
 * registers the mission and when it computes the enemy stat multiplier.
 */
using UnityEngine;
using System.Collections.Generic;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[System.Serializable]
[CreateAssetMenu(fileName="SpecialMission", menuName="Warships/SpecialMissions", order=1)]
public class SpecialMissionDataObject : ScriptableObject
{
	[Header("Mission Info")]
	public string Title;
	public string SubTitle;
	[TextArea]
	public string Description;

	[Header("Rewards")]
	public int EasyMoneyReward;
	public int EasyGoldReward;
	
	public int MediumMoneyReward;
	public int MediumGoldReward;
	
	public int HardMoneyReward;
	public int HardGoldReward;

    [Header("Localisation")]
    public string TitleLocalisationID;
    public string DescriptionLocalisationID;

	/// <summary>
	/// Any difficulty other than 0 or 1, including negative values, gets the hard reward.
	/// </summary>
	public void GetReward(int difficulty, out int soft, out int hard)
	{
		switch(difficulty)
		{
			case 0: soft = EasyMoneyReward; hard = EasyGoldReward; break;
			case 1: soft = MediumMoneyReward; hard = MediumGoldReward; break;
			default: soft = HardMoneyReward; hard = HardGoldReward; break; 
		}
	}

	/// <summary>
	/// A difficulty counts as available only when both its rewards are zero or more, so a negative
	/// amount marks it as absent. The same default-to-hard mapping applies.
	/// </summary>
	public bool HasDifficulty(int difficulty)
	{
		switch(difficulty)
		{
			case 0:	return EasyMoneyReward >= 0 && EasyGoldReward >= 0;
			case 1: return MediumMoneyReward >= 0 && MediumGoldReward >= 0;
			default: return HardMoneyReward >= 0 && HardGoldReward >= 0;
		}
	}

	[Header("Difficulty")]
	public List<Difficulty> DifficultyModifiers = new List<Difficulty>(3);
	
	[System.Serializable]
	public class Difficulty
	{
		public DifficultyType Type;
		[Tooltip("This is per tier of difficulty and will used to multiply the damage/health of enemies")]
		public float BaseDifficultyModifier;
		[Tooltip("The index of the ship that will receive a x1.0 enemy stats modifier")]
		public int TargetShip;
		[Tooltip("The amount added to the modifier per index difference lower than 0 with the target ship")]
		public float IncreasePerLowerShip;
		[Tooltip("The amount added to the modifier per index difference higher than 0 with the target ship")]
		public float IncreasePerHigherShip;



	}
}
