/*
 * Keeps the player's running gem and reward counts in static fields. They are loaded lazily from
 * SecurePlayerPrefs on first access, and the Add and Subtract methods write them back and then
 * raise the matching update event. Unlock thresholds grow by 35 gems per step: GetRequiredGems
 * gives the cost of a step, CanUnlock compares the count with it, and GetNextRequiredGems picks
 * the next threshold for display.
 */
using I2.Loc;
using UnityEngine;

namespace WelbeVel.GemMine
{
    public static class GemMineCollectedGems
    {
        public static System.Action OnCollectedGemsUpdate;
        private static int _collectedGems;

        public static System.Action OnCollectedRewardsUpdate;
        private static int _collectedRewards;

        /// <summary>
        /// Set before reading, so the stored values are read only once per run.
        /// </summary>
        private static bool loaded = false;

        public static int CollectedGems
        {
            get
            {
                Load();
                return _collectedGems;
            }
            // Loads first; otherwise a value set before any read would later be overwritten by the
            // stored one.
            set
            {
                Load();
                _collectedGems = value;
            }
        }

        public static int CollectedRewards
        {
            get
            {
                Load();
                return _collectedRewards;
            }
            set
            {
                Load();
                _collectedRewards = value;
            }
        }

        public static void AddCollectedGem(int amount)
        {
            CollectedGems += amount;

            // Subtracting more than is held leaves zero rather than a negative count, so 10 minus
            // 25 stores 0.
            _collectedGems = Mathf.Max(_collectedGems, 0);

            SecurePlayerPrefs.SetInt("CollectedGems", _collectedGems);

            if (OnCollectedGemsUpdate != null)
                OnCollectedGemsUpdate();
        }

        public static void SubtractCollectedGem(int amount)
        {
            CollectedGems -= amount;

            _collectedGems = Mathf.Max(_collectedGems, 0);

            SecurePlayerPrefs.SetInt("CollectedGems", _collectedGems);

            if (OnCollectedGemsUpdate != null)
                OnCollectedGemsUpdate();
        }

        public static void AddCollectedReward(int amount)
        {
            // Unlike the gem count, the reward count is not clamped at zero.
            CollectedRewards += amount;

            SecurePlayerPrefs.SetInt("CollectedRewards", _collectedRewards);

            if (OnCollectedRewardsUpdate != null)
                OnCollectedRewardsUpdate();
        }

        private static void Load()
        {
            if (!loaded)
            {
                loaded = true;
                _collectedGems = SecurePlayerPrefs.GetInt("CollectedGems", 0);
                _collectedRewards = SecurePlayerPrefs.GetInt("CollectedRewards", 0);
            }
        }

        public static bool CanUnlock(int index)
        {
            return CollectedGems >= GetRequiredGems(index);
        }

        /// <summary>
        /// Returns the next threshold for the progress label. Thresholds are 35, 70, 105 and 140,
        /// capped at index 3. For 80 gems the index is ceil(46/35)=2, giving 105. At exactly 105
        /// the next threshold, 140, is returned.
        /// </summary>
        public static int GetNextRequiredGems(int gemValue)
        {
            var requiredIndex = Mathf.CeilToInt((gemValue - 34) / 35f);

            var maxRequiredGems = GetRequiredGems(3);

            // The cap holds past the last threshold: at 200 gems the index is ceil(166/35)=5,
            // which gives 210, capped to 140. At 0 gems the index is ceil(-34/35)=0, which gives
            // 35.
            var requiredGems = Mathf.Min(GetRequiredGems(requiredIndex), maxRequiredGems);

            if (gemValue == requiredGems)
            {
                return Mathf.Min(GetRequiredGems(requiredIndex + 1), maxRequiredGems);
            }

            return requiredGems;
        }

        public static int GetRequiredGems(int index)
        {
            // Index 0 needs 35 gems and index 3 needs 140.
            return 35 + (35 * index);
        }
    }
}
