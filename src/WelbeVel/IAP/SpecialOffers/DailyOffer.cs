/*
 * Rotates a set of weekday-bound in-app purchase offers, deciding which one is live and for how
 * long. Load restores or creates the runtime DailyOfferData list, which runs parallel by index to
 * the configured Offers list, and then InitializeSpecialOffer picks a starting state. From there
 * Update drives a state machine: find today's eligible offer, wait out its delay, stamp its times
 * and product, count down, then search again or wait for the weekday to change. Each activation is
 * saved to player prefs, and listeners learn of every switch through CallNewOfferEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using WelbeVel.TimeHelper;

namespace WelbeVel.IAP.SpecialOffers
{
    public class DailyOffer : SpecialOfferBase
    {
        [IAPProductsName]
        public string DefaultProduct;
        /// <summary>
        /// Index into Offers of the offer being waited on in WaitForDelay; it is only meaningful in
        /// that state.
        /// </summary>
        protected int nextProductIndex;
        /// <summary>
        /// Index into Offers of the live offer, or -1 when none is live; it is persisted by Save
        /// and restored by Load.
        /// </summary>
        protected int currentProductIndex = -1;
        /// <summary>
        /// Weekday recorded when WaitADay begins, so Update_WaitADay can notice when midnight has
        /// passed.
        /// </summary>
        protected DayOfWeek dailyAvailableWeek;
        [NonSerialized]
        protected bool dataLoaded;

        /// <summary>
        /// Each State value pairs with the Begin_ and Update_ methods below that carry the same
        /// name, holding that state's entry and per-update logic.
        /// </summary>
        protected StateMachine<State> state;

        public List<DailyOfferInfo> Offers = new List<DailyOfferInfo>();
        /// <summary>
        /// Runtime data for each configured offer, at the same index as in Offers; methods index
        /// both lists with one index and assume they are the same length.
        /// </summary>
        protected List<DailyOfferData> offersData = new List<DailyOfferData>();

        /// <summary>
        /// True only while an offer is counting down; the setter ignores any value assigned to it.
        /// </summary>
        public override bool IsSpecialOffer
        {
            get
            {
                return state.currentState == State.CountDown;
            }

            protected set
            {
            }
        }

        public DailyOffer()
        {
            // Initialize the StateMachine (pass yourself as the first argument)
            state = new StateMachine<State>(this);
        }

        protected enum State
        {
            None,
            FindNextSuitableDaily,
            WaitForDelay,
            ResetDailyTime,
            CountDown,
            WaitADay,
        }

        public override void Initialize()
        {
            if (!dataLoaded)
            {
                Load();
            }
        }

        public override void Update()
        {
            state.Update();
        }

        #region Initialize

        /// <summary>
        /// Chooses a state from restored data: an empty Offers list leaves the state unchanged with
        /// no current offer; an out-of-range saved index or an expired countdown starts a new
        /// search; otherwise the saved offer resumes counting down.
        /// </summary>
        protected virtual void InitializeSpecialOffer()
        {
            DateTime time = DateTime.Now;
            if (Offers == null || Offers.Count == 0)
            {
                currentProductIndex = -1;
                return;
            }
            if (GetProduct() != null) Debug.Log("Initialize: " + GetProduct().ID);
            if (currentProductIndex < 0 || currentProductIndex >= Offers.Count)
            {
                state.SetState(State.FindNextSuitableDaily);
                return;
            }
            var d = Offers[currentProductIndex];
            var offerData = offersData[currentProductIndex];
            // Remaining time in ticks; zero or less means the countdown ran out while the game was
            // closed.
            long ticks = offerData.CountDownTime - time.Ticks;
            if (ticks <= 0)
            {
                // Analytics
                if (GetProduct() != null)
                    AnalyticsManager.CreateEvent("Purchases", "Special Offer " + GetProduct().ID + " has expired");
                state.SetState(State.FindNextSuitableDaily);
                return;
            }
            state.SetState(State.CountDown);
        }
        #endregion

        #region Time

        /// <summary>
        /// Stamps the absolute end of the offer and the earliest moment the next offer may start,
        /// both as local DateTime ticks.
        /// </summary>
        protected virtual void SetOfferTime(int index)
        {
            var d = Offers[index];
            var offerData = offersData[index];
            DateTime now = DateTime.Now;
            if (d.CustomTime)
            {
                // Example: a countdown of 2 hours and a delay of 1 day started at 10:00 end the
                // offer at 12:00 and allow the next offer from 12:00 the following day, because
                // the delay is counted on top of the countdown.
                offerData.CountDownTime = now.Add(d.CountDownTime.GetTimeSpan()).Ticks;
                offerData.NextOfferDelay = now.Add(d.NextOfferDelay.GetTimeSpan() + d.CountDownTime.GetTimeSpan()).Ticks;
            }
            else
            {
                // Without custom times the offer runs until 23:59:59 today, and that same moment
                // also serves as the next-offer delay.
                var countDownTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
                offerData.CountDownTime = countDownTime.Ticks;
                offerData.NextOfferDelay = countDownTime.Ticks;
            }

        }

        #endregion

        #region Products

        /// <summary>
        /// Picks which of the offer's ProductIds is shown, ignoring purchased products;
        /// CurrentIndex counts positions in the filtered list, while CurrentProduct stores the
        /// position in ProductIds that GetProduct reads.
        /// </summary>
        protected virtual void SetNewIAPProduct(int index)
        {
            var d = Offers[index];
            var offerData = offersData[index];
            if (d.ProductIds.Count == 0)
                return;
            // Keeps each unpurchased product together with its original position in ProductIds.
            List<ProductOrderInfo> productOrderInfo = new List<ProductOrderInfo>();
            string productId;
            for (int i = 0; i < d.ProductIds.Count; i++)
            {
                productId = d.ProductIds[i];
                var product = IAPInfo.GetIAPProduct(productId);
                if (product.IsPurchased)
                    continue;
                productOrderInfo.Add(new ProductOrderInfo() { Index = i, ProductId = productId, IAPProduct = product });
            }
            switch (d.ProductOrder)
            {
                case ProductOrder.InOrder:
                    // Advances cyclically through the unpurchased products. Example: with
                    // ProductIds A, B, C and B purchased, the filtered list is A(0), C(2); a
                    // CurrentIndex of 0 becomes 1, selecting position 2, which is C.
                    offerData.CurrentIndex = productOrderInfo.Count != 0 ? ((offerData.CurrentIndex + 1) % productOrderInfo.Count) : 0;
                    var newIndex = productOrderInfo.Count != 0 ? productOrderInfo[offerData.CurrentIndex].Index : -1;
                    // If the advance lands on the product already shown, the index moves two
                    // further steps instead.
                    if (offerData.CurrentProduct == newIndex)
                    {
                        offerData.CurrentIndex = (offerData.CurrentIndex + 2) % productOrderInfo.Count;
                        offerData.CurrentProduct = productOrderInfo.Count != 0 ? productOrderInfo[offerData.CurrentIndex].Index : -1;
                    }
                    else offerData.CurrentProduct = newIndex;
                    break;
                case ProductOrder.Random:
                    // The integer overload of Random.Range excludes its upper bound, so the pick
                    // is always a valid position in the filtered list.
                    offerData.CurrentProduct = productOrderInfo.Count != 0 ? productOrderInfo[Mathf.RoundToInt(UnityEngine.Random.Range(0, productOrderInfo.Count))].Index : -1;
                    break;
            }
        }

        /// <summary>
        /// A negative configured EndDay means no end limit; a saved EndDay of 0 is not yet activated.
        /// </summary>
        protected bool CheckEndDay(int index)
        {
            // A negative configured EndDay never expires; otherwise a saved EndDay of 0 counts as
            // still open, and any other saved value is compared with the current ticks.
            if (Offers[index].EndDay < 0)
                return true;
            var d = Offers[index];
            var offerData = offersData[index];
            return offerData.EndDay == 0 || offerData.EndDay >= DateTime.Now.Ticks;
        }
        #endregion

        #region States

        /// <summary>
        /// Selects today's offer: it must match the current weekday, have at least one product that
        /// is neither missing nor purchased, not be marked Complete, have started, and not have
        /// ended.
        /// </summary>
        protected virtual void Begin_FindNextSuitableDaily()
        {
            DateTime time = DateTime.Now;
            bool getOneOffer = false;
            long minTicks = long.MaxValue;
            int index = 0;
            // During the last minute of the day, nothing is started; the search waits until the
            // weekday changes, since a default-timed offer would end at 23:59:59 anyway.
            if (time.Hour == 23 && time.Minute == 59)
            {
                state.SetState(State.WaitADay);
                return;
            }
            for (int j = 0; j < Offers.Count; j++)
            {
                // Saved data shorter than Offers, for example after offers are added to the asset,
                // stops the search with no state change.
                if (j >= offersData.Count)
                {
                    Debug.LogError("Something went horribly wrong here");
                    return;
                }
                var d = Offers[j];
                var offerData = offersData[j];
                if (time.DayOfWeek == d.Week
                    && !IsProductDisabled(d.ProductIds)
                    && !offerData.Complete
                    && offerData.StartDay <= time.Ticks
                    && CheckEndDay(j))
                {
                    // Elapsed delays clamp to 0, so any offer that is ready now beats one still
                    // waiting; among ties the strict comparison keeps the lowest index.
                    long ticks = Math.Max(0, offerData.NextOfferDelay - time.Ticks);
                    if (ticks < minTicks)
                    {
                        getOneOffer = true;
                        minTicks = ticks;
                        index = j;
                    }
                }
            }
            if (getOneOffer)
            {
                var d = Offers[index];
                var offerData = offersData[index];
                // A delay that has already passed activates the offer at once; otherwise the offer
                // is remembered in nextProductIndex until its delay elapses.
                long ticks = offerData.NextOfferDelay - time.Ticks;
                if (ticks <= 0)
                {
                    currentProductIndex = index;
                    // On first activation this starts the end-day count for offers that count days
                    // from activation.
                    SetDayCount(currentProductIndex);
                    state.SetState(State.ResetDailyTime);
                    return;
                }
                currentProductIndex = -1;
                nextProductIndex = index;
                state.SetState(State.WaitForDelay);
            }
            else
            {
                currentProductIndex = -1;
                state.SetState(State.WaitADay);
            }
        }

        protected virtual void Begin_WaitForDelay()
        {
            CallNewOfferEvent(this, false);
        }

        /// <summary>
        /// Polls each update until the chosen offer's NextOfferDelay passes, then makes it the
        /// current offer.
        /// </summary>
        protected virtual void Update_WaitForDelay()
        {
            long ticks = offersData[nextProductIndex].NextOfferDelay - DateTime.Now.Ticks;
            if (ticks <= 0)
            {
                currentProductIndex = nextProductIndex;
                state.SetState(State.ResetDailyTime);
            }
        }

        /// <summary>
        /// Times must be stamped before the product is chosen and saved, so the saved data and the
        /// CountDown state describe the same activation.
        /// </summary>
        protected virtual void Begin_ResetDailyTime()
        {
            SetOfferTime(currentProductIndex);
            SetNewIAPProduct(currentProductIndex);
            Save();
            state.SetState(State.CountDown);
        }

        protected virtual void Begin_CountDown()
        {
            CallNewOfferEvent(this, true);
        }

        /// <summary>
        /// When the stamped end time passes, logs an expiry event and searches for the next offer.
        /// </summary>
        protected virtual void Update_CountDown()
        {
            long ticks = offersData[currentProductIndex].CountDownTime - DateTime.Now.Ticks;
            if (ticks <= 0)
            {
                // Analytics
                AnalyticsManager.CreateEvent("Purchases", "Special Offer " + GetProduct().ID + " has expired");
                state.SetState(State.FindNextSuitableDaily);
                return;
            }
        }

        /// <summary>
        /// Listeners are told no special offer is active while waiting for the next day.
        /// </summary>
        protected virtual void Begin_WaitADay()
        {
            dailyAvailableWeek = DateTime.Now.DayOfWeek;
            CallNewOfferEvent(this, false);
        }

        protected virtual void Update_WaitADay()
        {
            // Check the Days. If current Day has change, try again to find the next daily
            if (DateTime.Now.DayOfWeek != dailyAvailableWeek)
            {
                state.SetState(State.FindNextSuitableDaily);
            }
        }
        #endregion

        #region Getters
        /// <summary>
        /// Returns the live offer's end time; with no live offer it returns the default DateTime,
        /// which gives a countdown of zero.
        /// </summary>
        public virtual DateTime GetEndTime()
        {
            if (currentProductIndex >= 0)
            {
                return new DateTime(offersData[currentProductIndex].CountDownTime);
            }
            return new DateTime();
        }

        /// <summary>
        /// Remaining time of the live offer, clamped to zero once the end has passed, and zero when
        /// no offer is live.
        /// </summary>
        public virtual TimeSpan GetCountDownTime()
        {
            if (currentProductIndex >= 0)
            {
                var time = new DateTime(offersData[currentProductIndex].CountDownTime).Subtract(DateTime.Now);
                if (time.Ticks < 0)
                {
                    return new TimeSpan();
                }
                return time;
            }
            return new TimeSpan();
        }

        /// <summary>
        /// Loads saved data on first use, then returns the product chosen for the live offer,
        /// falling back to DefaultProduct when no offer is live or no product was chosen; it
        /// returns null while IAPInfo is unset.
        /// </summary>
        public override WelbeVel.IAP.Products.IAPProduct GetProduct()
        {
            if (IAPInfo == null)
                return null;
            if (!dataLoaded)
            {
                Load();
            }
            if (currentProductIndex >= 0 && currentProductIndex < Offers.Count)
            {
                var d = Offers[currentProductIndex];
                var offerData = offersData[currentProductIndex];
                if (offerData.CurrentProduct != -1)
                {
                    return IAPInfo.GetIAPProduct(d.ProductIds[offerData.CurrentProduct]);
                }
            }
            return IAPInfo.GetIAPProduct(DefaultProduct);
        }
        #endregion

        /// <summary>
        /// Keys combine the runtime type name with the offer id, so several offers or subclasses
        /// keep separate saves; the data list is stored as an XML string.
        /// </summary>
        public virtual void Save()
        {
            string classID = GetType().Name;
            SecurePlayerPrefs.SetInt(classID + "_Index_" + id, currentProductIndex);
            SecurePlayerPrefs.SetString(classID + "_OffersDataList_" + id, SerializeToString.XmlSerializeToString(offersData));
            ZPlayerPrefs.Save();
        }

        public virtual void DeleteSaveData()
        {
            string classID = GetType().Name;
            ZPlayerPrefs.DeleteKey(classID + "_Index_" + id);
            ZPlayerPrefs.DeleteKey(classID + "_OffersDataList_" + id);
        }

        public virtual void Load()
        {
            string classID = GetType().Name;
            currentProductIndex = SecurePlayerPrefs.GetInt(classID + "_Index_" + id, -1);
            // When nothing deserializes, fresh data is built from the configuration, and that
            // build saves itself immediately.
            offersData = SerializeToString.XmlDeserializeFromString<List<DailyOfferData>>(SecurePlayerPrefs.GetString(classID + "_OffersDataList_" + id, string.Empty)) ?? CreateDailyOffersData();
            dataLoaded = true;
            InitializeSpecialOffer();
        }

        /// <summary>
        /// Builds the initial runtime data for every configured offer, turning day offsets into
        /// absolute ticks measured from now.
        /// </summary>
        protected virtual List<DailyOfferData> CreateDailyOffersData()
        {
            var dailyOfferDatas = new List<DailyOfferData>();
            for (int i = 0; i < Offers.Count; i++)
            {
                var newdailyOfferData = new DailyOfferData();
                var d = Offers[i];
                if (!d.CountDaysAfterActivate)
                    newdailyOfferData.EndDay = DateTime.Now.AddDays(d.EndDay).Ticks;
                // The default StartDay of -1 puts the start at yesterday, so the offer is eligible
                // right away.
                newdailyOfferData.StartDay = DateTime.Now.AddDays(d.StartDay).Ticks;
                dailyOfferDatas.Add(newdailyOfferData);
            }
            offersData = dailyOfferDatas;
            Save();
            return dailyOfferDatas;
        }

        /// <summary>
        /// Fixes EndDay only once, at first activation, and only for offers configured to count
        /// days after activating. Example: an EndDay of 7 stops the offer from being selected 7
        /// days after it first went live.
        /// </summary>
        protected void SetDayCount(int index)
        {
            var d = Offers[index];
            var offerData = offersData[index];
            if (offerData.EndDay == 0 && d.CountDaysAfterActivate)
            {
                offerData.EndDay = DateTime.Now.AddDays(d.EndDay).Ticks;
            }
        }
    }

    /// <summary>
    /// Persisted per-offer state; every time value is stored as DateTime ticks.
    /// </summary>
    [Serializable]
    public class DailyOfferData
    {
        public int CurrentIndex;
        /// <summary>
        /// Position in the offer's ProductIds, or -1 when no product has been chosen yet.
        /// </summary>
        public int CurrentProduct = -1;
        public long CountDownTime;
        public long NextOfferDelay;
        public bool Complete;
        public long StartDay;
        public long EndDay;
    }

    [Serializable]
    public class DailyOfferInfo
    {
        /// <summary>
        /// Weekday on which this offer can be selected.
        /// </summary>
        public DayOfWeek Week;
        public bool CustomTime;
        [DisplayTime(showDays: true, showHours: true, showMinutes: true, showSeconds: false)]
        public TimeInfo CountDownTime;
        [DisplayTime(showDays: true, showHours: true, showMinutes: true, showSeconds: false)]
        public TimeInfo NextOfferDelay;

        /// <summary>
        /// Day offsets from when the data is first created; a negative EndDay means the offer never
        /// ends, and with CountDaysAfterActivate set, EndDay counts from first activation instead.
        /// </summary>
        public int StartDay = -1;
        public int EndDay = -1;
        public bool CountDaysAfterActivate;

        [Space]
        public ProductOrder ProductOrder;
        [IAPProductsName]
        public List<string> ProductIds;
    }

    /// <summary>
    /// An unpurchased candidate product, paired with its position in ProductIds.
    /// </summary>
    public class ProductOrderInfo
    {
        public int Index;
        public string ProductId;
        public Products.IAPProduct IAPProduct;
    }
}
