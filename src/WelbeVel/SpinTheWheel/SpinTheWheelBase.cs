/*
 * Keeps the spin count, grants one free spin a day against ProtectedTime, and picks each spin's
 * winning slot by weight. The chosen slot stays pending until ItemClaimed clears it. All of this
 * state is written to SecurePlayerPrefs, so a pending pick and the next free-spin time survive a
 * restart. A subclass calls GetGenerateItem, then ItemClaimed once the reward is given.
 */
using UnityEngine;

using System;

using WelbeVel.TimeHelper;
using WelbeVel.TimeTools;

namespace WelbeVel.SpinTheWheel
{
	public class SpinTheWheelBase : MonoBehaviour

	{
        public Action OnSpinChanged;

		public WheelItemBase[] WheelItems;

	    /// <summary>
	    /// Load in Awake replaces this with the saved count, or with 2 when none is saved.
	    /// </summary>
	    protected int _spinCount = 3;


        public virtual int SpinCount
        {
            get { return _spinCount; }
            set { _spinCount = value; SpinChanged(); }
        }

        protected int _generateItem = -1;
		protected int _lastGenerateItem = -1;

		protected int _chancesOfWinningCurrentItem = 0;

        /// <summary>
        /// UTC ticks at which the next free spin is due; 0 means one is due at once.
        /// </summary>
        protected long _NextFreeSpin = 0;

        protected virtual void Awake()
        {
            TryToAddFreeDailySpin();
		}

		public virtual void TryToAddFreeDailySpin()
		{
			Load(true);

			// The guard keeps repeated calls from stacking timers; after this the check repeats
			// every 100 seconds.
			if (!IsInvoking("TryToAddFreeDailySpinUpdate"))
				InvokeRepeating("TryToAddFreeDailySpinUpdate", 0f, 100);

			TryToAddFreeDailySpinUpdate();
		}

		protected virtual void TryToAddFreeDailySpinUpdate()
		{
		    var time = _NextFreeSpin;

		    // Example: on first run _NextFreeSpin is 0, so a spin is granted and the next one is
		    // due 24 hours from now.
		    if (time - ProtectedTime.GetUTCTime().Ticks < 0)
		    {
		        _NextFreeSpin = ProtectedTime.GetUTCTime().AddDays(1).Ticks;
                SpinCount += 1;
		        Save();
		    }
		}

		protected virtual int GetGenerateItem()
		{
			if(_generateItem >= 0)
				return _generateItem;


			var itemCount = WheelItems.Length;

			int totalWeight = 0;

            for (int i = 0; i < itemCount; ++i)
            {
				WheelItemBase item = WheelItems[i];

				// The slot won last time gets a third of its weight, rounded. For example, weights
				// 30, 10, 60 with slot 0 won last become 10, 10, 60, for a total of 80.
				if(_lastGenerateItem == i) {
					_chancesOfWinningCurrentItem = Mathf.RoundToInt( Mathf.Max( (int)item.ChancesOfWinning / 3f, 0 ) );
				}else{
					_chancesOfWinningCurrentItem = (int)item.ChancesOfWinning;
				}

                totalWeight += _chancesOfWinningCurrentItem;
            }

            int rand = UnityEngine.Random.Range(0, totalWeight);

            totalWeight = 0;

            for (int i = 0; i < itemCount; ++i)
            {
                WheelItemBase entry = WheelItems[i];

				if(_lastGenerateItem == i) {
					_chancesOfWinningCurrentItem = Mathf.RoundToInt( Mathf.Max( (int)entry.ChancesOfWinning / 3f, 0 ) );
				}else{
					_chancesOfWinningCurrentItem = (int)entry.ChancesOfWinning;
				}
				

                totalWeight += _chancesOfWinningCurrentItem;

                // The walk is cumulative: with those weights, rand 15 passes slot 0 (total 10) and
                // stops at slot 1 (total 20). Zero-weight slots are never picked, and if every
                // weight is 0 the method returns -1.
                if (rand < totalWeight)
                {
					_generateItem = i;
                    break;
                }

            }

            // Saving before the wheel moves keeps the pick pending across a restart.
            Save(true);

			return _generateItem;
		}

        protected virtual void ItemClaimed(int item)
        {
            _spinCount -= 1;
            _generateItem = -1;

            Save(true);
        }

		protected virtual void SpinChanged()
        {
            if (OnSpinChanged != null)
                OnSpinChanged();

		    Save(true);
        }







		public virtual void Save(bool doSaveSpin = true)
		{
			SecurePlayerPrefs.SetInt ("SpinTheWheel_LastGenerateItem", _lastGenerateItem);
			SecurePlayerPrefs.SetInt ("SpinTheWheel_GenerateItem", _generateItem);
			SecurePlayerPrefs.SetInt ("SpinTheWheel_ChancesOfWinningCurrentItem", _chancesOfWinningCurrentItem);

			SecurePlayerPrefs.SetString ("SpinTheWheel_NextFreeSpin", _NextFreeSpin.ToString ());

			if (doSaveSpin)
				SaveSpin();
		}

		public virtual void Load(bool doLoadSpin = true)
		{
			_lastGenerateItem = SecurePlayerPrefs.GetInt ("SpinTheWheel_LastGenerateItem", -1);
			_generateItem = SecurePlayerPrefs.GetInt ("SpinTheWheel_GenerateItem", -1);
			_chancesOfWinningCurrentItem = SecurePlayerPrefs.GetInt ("SpinTheWheel_ChancesOfWinningCurrentItem", 0);


			var nextFreeSpinStr = SecurePlayerPrefs.GetString ("SpinTheWheel_NextFreeSpin", "0");

			// Ticks are stored as a string because they are a long; an empty string or "0" means
			// no free spin is scheduled.
			_NextFreeSpin = !string.IsNullOrEmpty(nextFreeSpinStr) && nextFreeSpinStr != "0" ? long.Parse (nextFreeSpinStr) : 0;

			if (doLoadSpin)
				LoadSpin();
		}



		public virtual void SaveSpin()
		{
            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", _spinCount);
		}

		public virtual void LoadSpin()
		{
            _spinCount = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
		}

        public virtual void AddFreeSpin(int amount)
        {
            SpinCount += amount;
        }

	}
}
