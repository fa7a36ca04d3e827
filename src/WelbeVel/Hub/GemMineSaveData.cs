/*
 * Holds the gem mine's saved state: a push notification id, an end time in UTC ticks, an active
 * flag and the gem type for each slot. The whole object is stored as one XML string in
 * SecurePlayerPrefs. Load returns a fresh default instance when deserialization gives null, and
 * Save writes either the given instance or whatever Load returns.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    [Serializable]
    public class GemMineSaveData
    {
        public int PushNotificationId = -1;

        // End time in ticks , on UTC timezone
        public long Time = 0;

        // Flags
        public bool Active = false;

        // Saved Gems
        public int[] Gems;

        public virtual void GenerateGems(int maxGemsTypes, int amount, bool reset = false)
        {
            if (Gems == null || reset)
            {
                Gems = new int[amount];

                for (var i = 0; i < amount; i++)
                {
                    // Each value falls in 0..maxGemsTypes-1.
                    Gems[i] = Mathf.Min(UnityEngine.Random.Range(0, maxGemsTypes), maxGemsTypes - 1);
                }
            }
            else
            {
                // When the stored array has a different length it is resized: growing fills the
                // added slots with random types, and shrinking drops the extra entries.
                if (Gems.Length != amount)
                {
                    int startIndex = Gems.Length;

                    Array.Resize(ref Gems, amount);

                    for (var i = Mathf.Max((startIndex - 1), 0); i < amount; i++)
                    {
                        Gems[i] = Mathf.Min(UnityEngine.Random.Range(0, maxGemsTypes), maxGemsTypes - 1);
                    }
                }
            }
        }

        public void SetActive(double MaxHours)
        {
            Active = true;

            // The end time is ProtectedTime's UTC now plus MaxHours, for example 24 hours from
            // now.
            Time = ProtectedTime.GetUTCTime().AddHours(MaxHours).Ticks;
        }

        public static GemMineSaveData Load()
        {
            var outData = SerializeToString.XmlDeserializeFromString<GemMineSaveData>(SecurePlayerPrefs.GetString("GemMineData", string.Empty));

            if (outData == null)
            {
                outData = new GemMineSaveData();
            }

            return outData;
        }

        public static void Save(GemMineSaveData gemMineSaveData = null)
        {
            if (gemMineSaveData == null)
            {
                gemMineSaveData = Load();
            }

            // Always save the updated one
            SecurePlayerPrefs.SetString("GemMineData", SerializeToString.XmlSerializeToString(gemMineSaveData));
        }
    }
}
