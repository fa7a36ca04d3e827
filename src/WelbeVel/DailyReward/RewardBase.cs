/*
 * Base for reward definitions stored as assets. Each subclass rolls a save entry and performs the
 * claim. id ties saved entries back to their definition, and the per-entry getters default to the
 * shared Name, Icon and rolled amount.
 */
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.DailyReward
{
    public abstract class RewardBase : ScriptableObject
    {
        #region Variables

        [SerializeField]
        [UniqueIdentifier]
        protected string _id;

        #endregion

        public abstract bool CanGenerateRewards();

        public abstract GeneratedRewardSaveData GenerateRewards();
        /// <summary>
        /// Implementations must call callback when the claim finishes; DailyRewardsUI relies on it
        /// to mark the slot collected and refresh.
        /// </summary>
        public abstract void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callback);

        public virtual string id { get { return _id; } }

        [SerializeField]
        public virtual float ImageScale { get { return 1; } }

        public virtual Sprite Icon { get { return null; } }

        public virtual string Name { get { return string.Empty; } }

        public virtual string GetItemAmount(GeneratedRewardSaveData data)
        {
            return data.ItemAmount.ToString();
        }

        public virtual Sprite GetIcon(GeneratedRewardSaveData data)
        {
            return Icon;
        }

        public virtual string GetName(GeneratedRewardSaveData data)
        {
            return Name;
        }
    }
}
