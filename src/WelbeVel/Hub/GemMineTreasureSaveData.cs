/*
 * Counts treasures that accrue one per fixed number of days, up to a cap. Time marks the start of
 * the current accrual period in UTC ticks. UpdateTime turns whole elapsed periods into Amount,
 * moves Time forward by them and computes the remaining time for the UI. The object is stored as
 * an XML string in SecurePlayerPrefs and is saved when the amount changes or the period is
 * restarted.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    [Serializable]
    public class GemMineTreasureSaveData
    {
        // Current time in ticks , on UTC timezone
        public long Time = 0;

        public int Amount = 0;

        /// <summary>
        /// Minutes added to the current time in UpdateTime; this value is not serialized.
        /// </summary>
        [XmlIgnore]
        public double CheatTime { get; set; } = 0;

        [XmlIgnore]
        public TimeSpan RemainingTime { get; protected set; }

        [XmlIgnore]
        public float NormalizedTime { get; protected set; } // Time normalized [0-1] to be used on UI

        public void ResetTime()
        {
            Time = ProtectedTime.GetUTCTime().Ticks;

            Save(this);
        }

        public void UpdateTime(int maxDays , int MaxTreasures)
        {
            int OldAmount = Amount;

            long CurrentTime = ProtectedTime.GetUTCTime().AddMinutes(CheatTime).Ticks;

            // A start time later than now restarts the period at the real current time, without
            // CheatTime, and saves it.
            if(Time > CurrentTime)
            {
                Debug.Log("Some one cheated the time :(");
                ResetTime();
            }

            var deltaTime = new TimeSpan(CurrentTime - Time);

            // Only whole periods count: with maxDays 1 and 2.5 days elapsed, 2 treasures are
            // gained.
            var TreasureGained = Mathf.Max((int)Math.Floor(deltaTime.TotalDays / maxDays), 0);

            // Time moves forward by the counted periods only, so the extra half day in that
            // example stays as progress toward the next treasure; periods above MaxTreasures are
            // consumed all the same.
            Time += TimeSpan.FromDays(TreasureGained * maxDays).Ticks;

            Amount += TreasureGained;

            Amount = Mathf.Clamp(Amount, 0, MaxTreasures);

            if (OldAmount != Amount)
                Save(this);

            // In the same example, one day after the new start minus now leaves 0.5 days
            // remaining.
            RemainingTime = new TimeSpan(Time + TimeSpan.FromDays(maxDays).Ticks - CurrentTime);

            NormalizedTime = deltaTime.Ticks / (float)TimeSpan.FromDays(maxDays).Ticks;
        }

        /// <summary>
        /// Falls back to a new instance, its period started now, when nothing is stored or the
        /// stored data cannot be read.
        /// </summary>
        public static GemMineTreasureSaveData Load()
        {
            var outData = SerializeToString.XmlDeserializeFromString<GemMineTreasureSaveData>(SecurePlayerPrefs.GetString("GemMineTreasureSaveData", string.Empty));

            if (outData == null)
            {
                outData = new GemMineTreasureSaveData();
                // ResetTime also writes the new instance to storage.
                outData.ResetTime();
            }

            return outData;
        }

        public void Save()
        {
            Save(this);
        }

        public static void Save(GemMineTreasureSaveData TreasureSaveData = null)
        {
            if (TreasureSaveData == null)
            {
                TreasureSaveData = Load();
            }

            // Always save the updated one
            SecurePlayerPrefs.SetString("GemMineTreasureSaveData", SerializeToString.XmlSerializeToString(TreasureSaveData));
        }
    }
}
