/*
 * Reward asset that never takes part in a roll. CanGenerateRewards is false and GenerateRewards
 * returns null. ClaimReward neither pays anything nor invokes its callback.
 */
using System;
using UnityEngine;

namespace WelbeVel.GemMine
{
    public class GemMineTreasureChestReward : GemMineRewardBase
    {
        public override bool CanGenerateRewards()
        {
            return false;
        }

        public override GeneratedRewardSaveData GenerateRewards()
        {
            return null;
        }

        public override void ClaimReward(GeneratedRewardSaveData data, Vector3 UIWorldPos, System.Action callback)
        {
        }
    }
}
