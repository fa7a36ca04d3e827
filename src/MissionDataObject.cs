/*
 * Editor asset for one mission: display text, localisation IDs, money and gold rewards per
 * difficulty, and the enemy scaling settings that Mission reads when answering difficulty
 * requests.
 */
using System.Collections.Generic;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "Warships/Missions", order = 1)]
[System.Serializable]
public class MissionDataObject : ScriptableObject
{
    [Header("Mission Info")]
    public string Title;
    public string SubTitle;
    [TextArea] public string Description;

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

    /// <summary>
    /// Difficulty 0 is easy and 1 is medium; every other value, including negatives, falls to the
    /// hard rewards.
    /// </summary>
    public void GetReward(int difficulty, out int soft, out int hard)
    {
        switch (difficulty)
        {
            case 0:
                soft = EasyMoneyReward;
                hard = EasyGoldReward;
                break;
            case 1:
                soft = MediumMoneyReward;
                hard = MediumGoldReward;
                break;
            default:
                soft = HardMoneyReward;
                hard = HardGoldReward;
                break;
        }
    }

    /// <summary>
    /// A tier counts as available when neither of its rewards is negative, so a negative reward
    /// marks that difficulty as absent; values other than 0 and 1 check the hard pair.
    /// </summary>
    public bool HasDifficulty(int difficulty)
    {
        switch (difficulty)
        {
            case 0:
                return EasyMoneyReward >= 0 && EasyGoldReward >= 0;
            case 1:
                return MediumMoneyReward >= 0 && MediumGoldReward >= 0;
            default:
                return HardMoneyReward >= 0 && HardGoldReward >= 0;
        }
    }
}
