/*
 * ScriptableObject asset that holds chest definitions and reward item templates, and keeps the
 * player's list of owned chests, TreasureSaveData, serialized as XML in SecurePlayerPrefs under
 * SaveId. Chests are created by GetNewRandom or GetNewFixed and added to the list; UnlockTreasure
 * stamps an end time; OpenTreasure removes a chest and turns its Value into a list of cloned
 * reward items through AssignValuesToRewardTypes. The list is read in OnEnable and lazily by
 * several getters while it is still null, and every Load and Save raises OnChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    [CreateAssetMenu(fileName = "Treasury Item", menuName = "WelbeVel/Treasury Item", order = 1)]
    public class TreasuryItemsData : ScriptableObject
    {
        /// <summary>
        /// Seconds of chest wait time per unit of chest value: a chest with a WaitTime of 14400 and
        /// multiplier 1 gets 14400 / 7200 = 2; one with 3600 gets 0.5, rounded up to 1.
        /// </summary>
        public const float GemPerSecondRatio = 7200f;

        public string SaveId = "TreasureChestData";
        public int MaxSlots = 4;

        [Space]
        public List<TreasureChest> TreasureChest = new List<TreasureChest>();
        public List<TreasureItem> TreasuryItems = new List<TreasureItem>();
        public Action OnChanged;

        public List<TreasureInfoSaveData> TreasureSaveData { get; set; }

        /// <summary>
        /// The chest's value is one per GemPerSecondRatio seconds of its wait, times multiplier,
        /// rounded up. When save is false the new chest is returned but never added to
        /// TreasureSaveData.
        /// </summary>
        public TreasureInfoSaveData GetNewRandom(bool slotOnly, bool save, float multiplier = 1)
        {
            // Random.Range with int bounds excludes the upper one, so the index runs from 0 to
            // Count - 1; TreasureChest must not be empty.
            int chestIndex = (int)Mathf.Floor(UnityEngine.Random.Range(0, TreasureChest.Count));
            var data = GetNewFixed(TreasureChest[chestIndex].Id, slotOnly);
            data.Value = Mathf.CeilToInt(TreasureChest[chestIndex].WaitTime * multiplier / GemPerSecondRatio);
            // Loaded only now, so the list is ready before a save adds to it.
            if (TreasureSaveData == null)
            {
                Load();
            }

            if (save)
            {
                TreasureSaveData.Add(data);
                if (save)
                    Save();
            }

            return data;
        }

        public TreasureInfoSaveData GetNewFixed(string id, bool slotOnly, int customLevel = -1)
        {
            // Only the chest id and SlotOnly are set here; callers such as GetNewRandom fill in
            // Value.
            var data = new TreasureInfoSaveData();

            data.TreasureChestId = id;

            GetTreasureChest(id);

            data.SlotOnly = slotOnly;

            return data;
        }

        /// <summary>
        /// Splits gold, the chest value, across rewards in three passes. First, items with a fixed
        /// value are accepted in list order, each costing its fixed value and getting
        /// AssignValue(0), until gold reaches 0 or below. If gold remains, every other item but the
        /// last gets a random value from 2 to gold times its Cap, rounded, and gold drops by what
        /// AssignValue returns; the last item takes whatever gold is left. Finally, later items of
        /// the same runtime type that Duplicate reports as duplicates are removed.
        /// </summary>
        private List<TreasureItem> AssignValuesToRewardTypes(List<TreasureItem> rewards, int gold)
        {
            int rewardsCount = rewards.Count;
            bool valueAssigned = false;
            List<TreasureItem> acceptedRewards = new List<TreasureItem>();

            for (int i = 0; i < rewardsCount; i++)
            {
                if (rewards[i].GetFixedValue() > 0)
                {
                    acceptedRewards.Add(rewards[i]);
                    gold -= rewards[i].GetFixedValue();
                    rewards[i].AssignValue(0);
                    if (gold <= 0)
                    {
                        valueAssigned = true;
                        break;
                    }
                }
            }

            if (!valueAssigned)
            {
                // Items already taken in the fixed pass are excluded.
                var r = rewards.FindAll(x => !acceptedRewards.Contains(x));
                rewardsCount = r.Count;
                for (int i = 0; i < rewardsCount; i++)
                {
                    int assignValue;
                    if (i + 1 < rewardsCount)
                    {
                        assignValue = Mathf.RoundToInt(UnityEngine.Random.Range(2f, gold * r[i].Cap));
                        if (gold <= 0)
                        {
                            valueAssigned = true;
                            break;
                        }
                    }
                    else
                    {
                        assignValue = gold;
                    }
                    // Example: gold 10 and a fixed item of 3 leave 7; the first of two remaining
                    // items draws from 2 to 7 times its Cap, and if AssignValue returns 4, the
                    // last item is offered 3.
                    gold -= r[i].AssignValue(assignValue);
                    acceptedRewards.Add(r[i]);
                }
            }

            rewardsCount = acceptedRewards.Count;
            for (int i = 0; i < rewardsCount; i++)
            {
                var item1 = acceptedRewards[i];
                for (int j = i + 1; j < rewardsCount; j++)
                {
                    var item2 = acceptedRewards[j];
                    if (item1.GetType() == item2.GetType() && item1.Duplicate(item2))
                    {
                        acceptedRewards.RemoveAt(j);
                        rewardsCount = acceptedRewards.Count;
                        // Stepping back after a removal rechecks the item that moved into slot j.
                        j--;
                    }
                }
            }

            return acceptedRewards;
        }

        public TreasureChest GetTreasureChest(string id)
        {
            // First chest with a matching Id, or null if none matches.
            return TreasureChest.Find(a => a.Id == id);
        }

        public TreasureChest GetTreasureChest(TreasureInfoSaveData treasureInfo)
        {
            if (treasureInfo == null)
            {
                return null;
            }
            return GetTreasureChest(treasureInfo.TreasureChestId);
        }

        public TreasureChest GetTreasureChest(int index)
        {
            if (TreasureChest.Count == 0)
            {
                return null;
            }
            // Out-of-range indexes are clamped: with four chests, -1 gives chest 0 and 9 gives
            // chest 3.
            index = Mathf.Clamp(index, 0, TreasureChest.Count - 1);
            return TreasureChest[index];
        }

        public TreasureItem GetTreasuryItem(int index)
        {
            if (TreasuryItems.Count == 0)
            {
                return null;
            }
            index = Mathf.Clamp(index, 0, TreasuryItems.Count - 1);
            return TreasuryItems[index];
        }

        public virtual List<TreasureInfoSaveData> GetSavedSlotOnlyTreasureSlots()
        {
            if (TreasureSaveData == null)
            {
                Load();
            }
            return TreasureSaveData.FindAll(a => a.SlotOnly);
        }

        public virtual List<int> GetSavedSlotOnlyTreasureIndex()
        {
            if (TreasureSaveData == null)
            {
                Load();
            }

            var indexes = new List<int>();
            for (int i = 0; i < TreasureSaveData.Count; i++)
            {
                if (TreasureSaveData[i].SlotOnly)
                {
                    // Positions refer to the full TreasureSaveData list, not to the slot-only
                    // subset.
                    indexes.Add(i);
                }
            }
            return indexes;
        }

        public virtual void UnlockTreasure(TreasureInfoSaveData treasureInfo, bool disableTimeLimit = false)
        {
            treasureInfo.Unlocking = true;
            if (!disableTimeLimit)
            {
                var chest = GetTreasureChest(treasureInfo.TreasureChestId);
                // Stores an absolute end moment in ticks: the ProtectedTime UTC now plus the
                // chest's WaitTime in seconds. With disableTimeLimit, RemainingTime is left
                // unchanged. The id must match a chest.
                treasureInfo.RemainingTime = ProtectedTime.GetUTCTime().AddSeconds(chest.WaitTime).Ticks;
            }
            Save();
        }

        /// <summary>
        /// Only the first chest with this id is removed. The entry is taken out of the list, and the
        /// list saved, before the overload runs.
        /// </summary>
        public virtual List<TreasureItem> OpenTreasure(string id)
        {
            // TreasureSaveData is not loaded here, so it must already be set, as OnEnable does.
            int index = TreasureSaveData.FindIndex(a => a.TreasureChestId == id);
            if (index != -1)
            {
                var data = TreasureSaveData[index];
                TreasureSaveData.RemoveAt(index);
                Save();
                return OpenTreasure(data);
            }
            return null;
        }

        /// <summary>
        /// The chest's rewards: copies of the reward items of the types the chest supports, set up
        /// for the chest, which share the chest's value between them.
        /// </summary>
        public virtual List<TreasureItem> OpenTreasure(TreasureInfoSaveData treasureInfo)
        {
            var chest = GetTreasureChest(treasureInfo);
            var types = chest.GetSupportedTypes();
            // Reward templates are matched by exact runtime type and cloned, so setting up the
            // copies leaves TreasuryItems untouched.
            var rewards = TreasuryItems.FindAll(a => Array.IndexOf(types, a.GetType()) != -1).ConvertAll(a => (TreasureItem)a.Clone());
            rewards.ForEach(a => a.SetDataBasedOnChest(chest));
            return AssignValuesToRewardTypes(rewards, treasureInfo.Value);
        }

        public virtual bool SlotsFull()
        {
            if (TreasureSaveData == null)
            {
                return false;
            }

            // Counts slot-only entries and returns whether that count is below MaxSlots; with no
            // data loaded it returns false.
            int i = 0;
            for (int j = 0; j < TreasureSaveData.Count; j++)
            {
                if (TreasureSaveData[j].SlotOnly)
                {
                    i++;
                }
            }
            return i < MaxSlots;
        }



        [ContextMenu("Get Random Treasure")]
        TreasureInfoSaveData GetRandomTreasure()
        {
            return GetNewRandom(true, true, 1);
        }
        [ContextMenu("Get Normal Treasure")]
        TreasureInfoSaveData GetNormalTreasure()
        {
            // These editor context-menu helpers add a fixed chest by id without setting Value and
            // save at once; they assume TreasureSaveData is loaded.
            var t = GetNewFixed("Normal", true);
            TreasureSaveData.Add(t);
            Save();
            return t;
        }
        [ContextMenu("Get Epic Treasure")]
        TreasureInfoSaveData GetEpicTreasure()
        {
            var t = GetNewFixed("Epic", true);
            TreasureSaveData.Add(t);
            Save();
            return t;
        }

        [ContextMenu("Get Legendary Treasure")]
        TreasureInfoSaveData GetLegendaryTreasure()
        {
            var t = GetNewFixed("Legendary", true);
            TreasureSaveData.Add(t);
            Save();
            return t;
        }

        protected virtual void OnEnable()
        {
            Load();
        }

        public List<TreasureInfoSaveData> Load()
        {
            // A null result from deserializing falls back to a new empty list.
            TreasureSaveData = SerializeToString.XmlDeserializeFromString<List<TreasureInfoSaveData>>(SecurePlayerPrefs.GetString(SaveId, string.Empty)) ??
                               new List<TreasureInfoSaveData>();
            if (OnChanged != null) OnChanged();
            return TreasureSaveData;
        }

        public void Save()
        {
            // The whole list is rewritten under SaveId on each call.
            SecurePlayerPrefs.SetString(SaveId, SerializeToString.XmlSerializeToString(TreasureSaveData));
            if (OnChanged != null) OnChanged();
        }

    }
}
