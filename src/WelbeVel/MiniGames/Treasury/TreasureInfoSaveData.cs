/*
 * Serializable record of one chest slot's saved state: unlock flag, value, chest id, remaining
 * time and notification id.
 */
using System;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureInfoSaveData
    {
        public bool Unlocking;

        public int Value;

        public string TreasureChestId = "Normal";

        public long RemainingTime = -1;

        public bool SlotOnly = true;

        public int PushNotificationId = -1;
    }
}
