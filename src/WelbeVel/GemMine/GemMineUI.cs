/*
 * Drives the gem mine screen, which has two parts: a timed mine whose cart fills with gems over
 * MaxHours, and a stored count of earned treasure chests. Awake loads both save records and the
 * IAP product, wires the buttons, and calls MenuUpdate. MenuUpdate saves the mine state, respawns
 * the gem icons, and tweens the cart up to the current fill. Update then refreshes the cart,
 * counters and timers every frame from _timeInfo and updates the chest counter. Collecting pays
 * the filled gems as hard currency and deactivates the mine; the following MenuUpdate starts a new
 * run when the product is owned.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Hub;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.GemMine
{
    public class GemMineUI : MonoBehaviour
    {
        [Header("GemMineUI")]
        [SerializeField]
        protected int MaxGems = 5;
        [SerializeField]
        protected long MaxHours = 24;

        public int MaxDays = 7;
        public int UnlockLvl = 1;
        public int  MaxTreasures = 5;

        public GemItemUI[] GemsPrefabs;

        [Header("Treasures")]
        public TreasuryItemsData TreasuryItemsData;
        public Transform SpawnParent;
        public GameObject TreasuryUI;
        public GemMineTreasureButton TreasureButton;

        [IAPProductsName]
        [Header("IAP")]
        public string ProductId;
        protected IAPProduct _product;

        [Header("Cart")]
        public RectTransform Cart;
        public RectTransform StartPoint;
        public RectTransform EndPoint;
        public RectTransform[] CartGems;

        [Header("UI")]
        public Text PriceText;
        public UIButton BuyButton;
        public UIButton CollectGemsButton;
        public RectTransform GemImageSpawn;
        public Text InCardText;
        public Text RemainingTimeText;
        public Text NextGemTimeText;
        public Text GemMineCurrentState;

        [Header("Localization")]
        [TermsPopup]
        public string ActiveStateLocalization = "GemMine/Active";
        [TermsPopup]
        public string InActiveStateLocalization = "GemMine/InActive";
        [TermsPopup]
        public string DayLocalization = "GemMine/Day";
        [TermsPopup]
        public string DaysLocalization = "GemMine/Days";
        [TermsPopup]
        public string FullLocalization = "GemMine/Full";

        protected string _activeStateLocalization;
        protected string _inActiveStateLocalization;
        protected string _dayLocalization;
        protected string _daysLocalization;
        protected string _fullLocalization;


        /// <summary>
        /// Rebuilt from the saved start time on each MenuUpdate. CheatTime is copied into
        /// CheatMinutes before each UpdateTime.
        /// </summary>
        protected TimeInfo _timeInfo;

        [Header("Cheats")]
        public long CheatTime;
    

        protected Tween _cartTween;
        /// <summary>
        /// The last fill fraction, from 0 to 1, given to SetCartPosition. CalcGemAmount reads it so
        /// the gem counter matches what the cart shows, even mid-tween.
        /// </summary>
        protected float _currentPos;
        protected GemMineSaveData _gemMineSaveData;
        protected GemMineTreasureSaveData _treasureSaveData;
        protected List<GemItemUI> _spawnedGems = new List<GemItemUI>();
        protected GemMineTab _gemMineTab;

        protected void Awake()
        {
            Debug.Log("[GemMineUI] in stage of awake: 0");
            _gemMineSaveData = GemMineSaveData.Load();
            _treasureSaveData = GemMineTreasureSaveData.Load();
 
            _timeInfo = new TimeInfo(_gemMineSaveData.Time,MaxHours);

            Debug.Log("[GemMineUI] in stage of awake: 1");

            _product = IAPManager.Instance.GetProduct(ProductId);

            if (_product == null)
            {
                Debug.Log("[GemMineUI] no IAP product found named: '"+ProductId+"'");
            }
            else
            {
                Debug.Log("[GemMineUI] loaded IAP product named: '" + ProductId + "'");

                if (!_product.IsPurchased)
                {
                    // Logged on every Awake while the product is not owned.
                    AnalyticsManager.CreateEvent("GemMine", "Opened while unpurchased");
                }
  
            }

            Debug.Log("[GemMineUI] in stage of awake: 2");

          

            if (PriceText != null && _product != null)
            {
                 
                    // The price label is filled whenever the metadata callback arrives, which may
                    // be after Awake returns.
                    _product.GetProductMetadata(a => { PriceText.text = a.localizedPriceString; });
                 
            }

            Debug.Log("[GemMineUI] in stage of awake: 3");

            if (CollectGemsButton != null)
            {
                CollectGemsButton.onClick.AddListener(OnClickCollectGems);
            }
 
            Debug.Log("[GemMineUI] in stage of awake: 4");

            if (BuyButton != null)
            {
                BuyButton.onClick.AddListener(OnClickBuy);
            }

            // TreasureButton is required, because it is wired without a null check.
            TreasureButton.OnClick += OnClickTreasure;

            Debug.Log("[GemMineUI] in stage of awake: 5");

            // Runs last, after the buttons are wired and the save records and product are loaded.
            MenuUpdate();

            Debug.Log("[GemMineUI] in stage of awake: [DONE]");
        }

        #region Monobehaviour

        protected void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            SetLocalizationText();
            // Added on each enable and removed in OnDisable, so toggling the panel does not stack
            // listeners.
            IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
            // Clears the cheat offset every time the panel opens.
            CheatTime = 0;
            // A chest still unlocking when the panel last closed waits for its deadline again.
            TreasuryItemsData.GetSavedSlotOnlyTreasureSlots().FindAll(a => a.Unlocking).ForEach(a => StartCoroutine(OpenTreasure(a)));
        }

        protected void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
            IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }

        #endregion

        /// <summary>
        /// Caches translations so the per-frame SetUIInformation does not look them up.
        /// OnLocalizeEvent re-runs this method on each language change.
        /// </summary>
        protected virtual void SetLocalizationText()
        {
            _activeStateLocalization = ScriptLocalization.Get(ActiveStateLocalization);
            _inActiveStateLocalization = ScriptLocalization.Get(InActiveStateLocalization);
            _dayLocalization = ScriptLocalization.Get(DayLocalization);
            _daysLocalization = ScriptLocalization.Get(DaysLocalization);
            _fullLocalization = ScriptLocalization.Get(FullLocalization);

        }

        protected virtual void OnProductPurchase(IAPProduct product)
        {
            // Only purchases of the product fetched in Awake are logged.
            if (product != null && _product != null && _product == product)
            {
                AnalyticsManager.CreateEvent("GemMine","Purchased");
            }
        }

        protected void ResetGemMine()
        {
            if (_cartTween != null)
            {
                // Kill(false) stops the cart tween without jumping to its end value.
                _cartTween.Kill(false);
            }

            foreach (var gem in _spawnedGems)
            {
                if (gem != null)
                {
                    Destroy(gem.gameObject);
                }
            }
           _spawnedGems.Clear();
        }

        protected virtual void SpawnGems(int[] gemIndex)
        {
            ResetGemMine();
            
            for (int i = 0; i < gemIndex.Length; i++)
            {
                // Each entry of gemIndex indexes GemsPrefabs. The activation delay grows by 0.15
                // per gem: 0, 0.15, 0.3, and so on.
                var go = Instantiate(GemsPrefabs[gemIndex[i]].gameObject, GemImageSpawn);
                UtilityFunctions.ResetLocalTransform(go.transform as RectTransform);
                GemItemUI item = go.GetComponent<GemItemUI>();
                item.SetActive(true,i * 0.15f);
                _spawnedGems.Add(item);
            }
        }

        protected virtual void SetCartPosition(float value)
        {
            // value 0 places the cart at StartPoint and value 1 at EndPoint.
            Cart.transform.localPosition = Vector3.Lerp(StartPoint.localPosition,EndPoint.localPosition,value);
           
            // Dividing by Length + 1 keeps the cart empty at the start. With 3 CartGems, value 0.5
            // gives floor(4 * 0.5) = 2, showing CartGems 0 and 1; all three show from 0.75.
            float test = Mathf.FloorToInt((CartGems.Length + 1) * value);
            for (int i = 0; i < CartGems.Length; i++)
            {
                if (CartGems[i] != null)
                {
                    CartGems[i].gameObject.SetActive((i + 1) <= test);
                }
            }

            if (_spawnedGems != null)
            {
                // Spawned gems whose share of the run has passed jump toward CartGems[0]. With 5
                // gems at value 0.5, floor(2.5) = 2, so gems 0 and 1 jump, each only if its image
                // is enabled and it is not already playing.
                test = Mathf.FloorToInt(_spawnedGems.Count * value);
            
                for (int i = 0; i < _spawnedGems.Count; i++)
                {
                    var gem = _spawnedGems[i];
                    if (gem.gameObject != null && gem.GemImage.enabled && test > i && !gem.IsPlaying())
                    {
                        gem.DoJumpFx(CartGems[0].transform, 1f);
                    }
                }
            }
            

            _currentPos = value;
        }



        protected void MenuUpdate()
        {
            // Saving here also persists the SetActive made in the branch below before the
            // recursive call.
            _timeInfo = new TimeInfo(_gemMineSaveData.Time,MaxHours);
            GemMineSaveData.Save(_gemMineSaveData);

  
            if (CollectGemsButton != null)
            {
                CollectGemsButton.gameObject.SetActive(_product.IsPurchased);
            }

            if (BuyButton != null)
            {
                BuyButton.gameObject.SetActive(!_product.IsPurchased);
            }

            _currentPos = 0f;

            if (_product.IsPurchased)
            {
                if (_gemMineSaveData.Active)
                {
                    SetCartPosition(0f);
                    // The cart snaps to empty first, so the tween below always animates up from 0.
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems,true);
                    SpawnGems(_gemMineSaveData.Gems);
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    // The cart animates from 0 to the current fill over 5, after a 0.3 delay, on
                    // unscaled time. SetUIInformation does not move the cart while this tween
                    // plays.
                    _cartTween = DOVirtual.Float(0f, (float) _timeInfo.NormalizedTimeInvert, 5f, SetCartPosition)
                        .SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    // An owned but inactive mine starts a new MaxHours run, and the method
                    // recurses to draw it.
                    _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, true);
                    _gemMineSaveData.SetActive(MaxHours);
                    MenuUpdate();
                }
            }
            else
            {
                // Without the product, gems are still shown. A run that was already active keeps
                // animating; otherwise the cart stays empty.
                _gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems,true);
                SpawnGems(_gemMineSaveData.Gems);
                if (_gemMineSaveData.Active)
                {
                    _timeInfo.CheatMinutes = CheatTime;
                    _timeInfo.UpdateTime();
                    _cartTween = DOVirtual.Float(0f, (float) _timeInfo.NormalizedTimeInvert, 5f, SetCartPosition)
                        .SetDelay(0.3f).SetUpdate(true);
                }
                else
                {
                    SetCartPosition(0f);
                }
            }
        }

        protected int CalcGemAmount(float value)
        {
            // Sums Value over the first floor(count * value) gems in saved order. With gem values
            // 2, 3, 5, 1, 4 and value 0.5, floor(2.5) = 2 gives 2 + 3 = 5.
            int test = Mathf.FloorToInt(_gemMineSaveData.Gems.Length * value);
            int gold = 0;
            for (int i = 0; i < test; i++)
            {
                gold += GemsPrefabs[_gemMineSaveData.Gems[i]].Value;
            }

            return gold;
        }

        protected virtual void Update()
        {
            SetUIInformation();
            _treasureSaveData.UpdateTime(MaxDays, MaxTreasures);
            // The chest button is visible only while at least one chest is stored.
            TreasureButton.SetActive(_treasureSaveData.Amount > 0);
            TreasureButton.SetTime(_treasureSaveData.NormalizedTime);
        }

        protected virtual void SetUIInformation()
        {
            if (_gemMineSaveData.Active)
            {
                _timeInfo.CheatMinutes = CheatTime;
                _timeInfo.UpdateTime();
                // When the intro tween has finished or never ran, the cart follows the clock every
                // frame.
                if ((_cartTween != null && !_cartTween.IsPlaying()) || _cartTween == null)
                {
                    SetCartPosition((float) _timeInfo.NormalizedTimeInvert);
                }

                // Counted from _currentPos, so during the tween the count rises along with the
                // cart.
                int test = CalcGemAmount(_currentPos);

                if (InCardText != null)
                {
                    if (test == 0)
                    {
                        InCardText.text =
                            "<Color=#B40000FF>" + test.ToString() + "/" + MaxGems + "</Color>";
                    }
                    else
                    {
                        InCardText.text = "<Color=Green>" + test.ToString() + "/" + MaxGems + "</Color>";
                    }
                }

                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = DrawTime(_timeInfo.TimeSpan);
                }

                if (NextGemTimeText != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        NextGemTimeText.text = "<Color=#B40000FF>00:00:00</Color>";
                    }
                    else
                    {
                        // With MaxHours 24, MaxGems 5 and NormalizedTimeInvert 0.5, nextGem =
                        // floor(2.5) + 1 = 3, so the shown time is TimeSpan - 24h + 14.4h. The
                        // double cast keeps 24/5 at 4.8 instead of the integer result 4.
                        double nextGem = Math.Floor(_timeInfo.NormalizedTimeInvert * MaxGems) + 1;
                        TimeSpan nextGemTime = _timeInfo.TimeSpan - TimeSpan.FromHours(MaxHours) +
                                               TimeSpan.FromHours((double) MaxHours / MaxGems * nextGem);
                        NextGemTimeText.text = DrawTime(nextGemTime);
                    }
                }

                if (CollectGemsButton != null)
                {
                    // Collect can be pressed only once at least one gem has filled.
                    CollectGemsButton.Interactable = test > 0;
                }

                if (GemMineCurrentState != null)
                {
                    if (_timeInfo.NormalizedTime <= 0)
                    {
                        GemMineCurrentState.text =
                            "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
                    }
                    else
                    {
                        GemMineCurrentState.text = "<Color=Green>" + _activeStateLocalization + "</Color>";
                    }
                }
            }
            else
            {
                // An inactive mine shows an empty cart, placeholder timers and the inactive state.
                if (InCardText != null)
                {
                    InCardText.text = "<Color=#B40000FF>0/" + MaxGems + "</Color>";
                }

                if (RemainingTimeText != null)
                {
                    RemainingTimeText.text = "--:--:--";
                }

                if (NextGemTimeText != null)
                {
                    NextGemTimeText.text = "--:--:--";
                }

                if (GemMineCurrentState != null)
                {
                    GemMineCurrentState.text = "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
                }
            }
        }

        protected virtual string DrawTime(TimeSpan time)
        {
            // More than one day shows the day count with the plural term, and exactly one day uses
            // the singular; the hours are dropped, so 30h shows as 1 day. Under one day the time
            // is shown as HH:MM:SS, and zero or negative shows zeroes.
            if (time.Days > 1)
            {
                return "<Color=Green>" + time.Days + " " + _daysLocalization + "</Color>";
            }

            if (time.Days > 0)
            {
                return "<Color=Green>" + time.Days + " " + _dayLocalization + "</Color>";
            }

            if (time.Ticks <= 0)
            {
                return "<Color=#B40000FF>00:00:00</Color>";
            }

            // Hours is the 0-23 component, which is the whole amount here because Days is 0.
            return "<Color=Green>" + string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds) +
                   "</Color>";
        }

        protected virtual void OnClickCollectGems()
        {
            _timeInfo.UpdateTime();
            // Pays from the live clock rather than _currentPos, so a click during the intro tween
            // still pays the full accrued amount.
            int total = CalcGemAmount((float) _timeInfo.NormalizedTimeInvert);
            Account.Instance.HardCurrency += total;
            GemMineCollectedGems.AddCollectedGem(total);
            // With the run deactivated, the next MenuUpdate starts a new run at once when the
            // product is owned.
            _gemMineSaveData.Active = false;
            MenuUpdate();
        }

        protected virtual void OnClickBuy()
        {
            print("buy gem mine!");
            IAPManager.Instance.BuyProduct(ProductId);
            MenuUpdate();
        }

        /// <summary>
        /// Takes one earned chest and unlocks a new chest from TreasuryItemsData in its place.
        /// </summary>
        protected virtual void OnClickTreasure()
        {
            // Decremented and saved before the chest is drawn. Update hides the button once Amount
            // reaches 0.
            _treasureSaveData.Amount--;
            _treasureSaveData.Save();
            var treasure = TreasuryItemsData.GetNewRandom(true, true);
            TreasuryItemsData.UnlockTreasure(treasure);
            StartCoroutine(OpenTreasure(treasure));
        }

        /// <summary>
        /// Once the chest's wait has passed on the protected clock, pays each reward and shows its
        /// card under SpawnParent in TreasuryUI.
        /// </summary>
        protected IEnumerator OpenTreasure(TreasureInfoSaveData treasure)
        {
            // Polls once per frame. RemainingTime is compared with the tick count of the protected
            // UTC clock, so it holds an absolute deadline.
            yield return new WaitUntil(() => ProtectedTime.GetUTCTime().Ticks >= treasure.RemainingTime);
            foreach (var item in TreasuryItemsData.OpenTreasure(treasure.TreasureChestId))
            {
                item.GetTreasury();
                Instantiate(item.CardPrefab, SpawnParent);
            }
            // TreasuryUI is activated only after every card has been spawned.
            TreasuryUI.SetActive(true);
        }
    }
}
