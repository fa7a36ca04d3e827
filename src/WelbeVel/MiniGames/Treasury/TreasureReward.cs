/*
 * Pairs a chest's saved state with the list of items rolled for it.
 */
using System;
using System.Collections.Generic;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureReward
    {
        public TreasureInfoSaveData TreasureInfo;

        public List<TreasureItem> Rewards;

        /// <summary>
        /// Leaves both fields null until they are assigned.
        /// </summary>
        public TreasureReward()
        {

        }

        /// <summary>
        /// Stores the given references, so the caller's list and this reward share one list.
        /// </summary>
        public TreasureReward(TreasureInfoSaveData treasureInfo, List<TreasureItem> rewards)
        {
            TreasureInfo = treasureInfo;
            Rewards = rewards;
        }
    }
}
