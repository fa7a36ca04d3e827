/*
 * Shows a row of MaxSpawn collect buttons for gem-mine rewards, with arrow objects between them,
 * and stores the rolled rewards in SecurePlayerPrefs under "GemMineRewards". Awake loads the saved
 * rewards and builds the buttons. Each OnEnable and each
 * GemMineCollectedGems.OnCollectedGemsUpdate then runs MenuUpdate, which rolls or unlocks rewards
 * and saves them, then redraws the buttons. Clicking an unlocked button claims its reward after a
 * short delay and locks that button through _effectWaitButton until the claim callback clears the
 * lock and redraws. Once every reward is collected, a fresh set is rolled.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.IAP;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using WelbeVel.UI;

namespace WelbeVel.GemMine
{
    public class GemMineRewards : MonoBehaviour
    {
        [Header("GemMine Rewards")]
        public GemMineRewardsData GemMineRewardsData;
        public GemMineCollectButton CollectButtonPrefab;
        public GameObject CollectArrows;
        public Transform SpawnParent;

        [IAPProductsName]
        [Header("IAP")]
        public string ProductId;
        protected IAP.Products.IAPProduct _product;

        [Header("Buttons")]
        public UIButton VideoAdButton;
        [Space]
        public int MaxSpawn = 4;

        /// <summary>
        /// _collectButtons[i] shows _saveData.GenerateRewards[i]. SetButtons and
        /// OnCollectButtonClick index both arrays with the same i, so GenerateRewards needs at
        /// least MaxSpawn entries.
        /// </summary>
        protected GemMineCollectButton[] _collectButtons;
        protected GemMineRewardsSaveData _saveData;
        /// <summary>
        /// Index of the button whose claim is in progress, or -1 when there is none. SetButtons
        /// leaves that button untouched, and clicks on it are ignored.
        /// </summary>
        protected int _effectWaitButton = -1;
        /// <summary>
        /// Set when a fresh reward set is rolled. The next SetButtons plays the glow on every
        /// button it redraws and then clears the flag.
        /// </summary>
        protected bool _showNewRewardsFx;

        protected virtual void CreateButtons()
        {
            _collectButtons = new GemMineCollectButton[MaxSpawn];

            int index = 0;
            // The loop alternates button and arrow over 2*MaxSpawn-1 slots. For MaxSpawn 4, i runs
            // 0..6: buttons go at 0, 2, 4, 6 and arrows at 1, 3, 5, so arrows appear only between
            // buttons.
            for (int i = 0; i < MaxSpawn * 2 - 1; i++)
            {
                if (i % 2 == 0)
                {
                    _collectButtons[index] = Instantiate(CollectButtonPrefab,SpawnParent);
                    _collectButtons[index].ButtonIndex = index;
                    // The handler captures a per-iteration copy, because index is declared outside
                    // the loop; capturing index itself would give every handler its final value.
                    int tempInt = index;
                    _collectButtons[index].OnClick += () => {  OnCollectButtonClick(tempInt); };
                    index++;
                }
                else
                {
                    Instantiate(CollectArrows,SpawnParent);
                }
            }
            
        }

        #region Monobehaviour 

        void Awake()
        {
            Init();
        }

        protected void OnEnable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate += MenuUpdate;
            MenuUpdate();
        }

        protected void OnDisable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate -= MenuUpdate;
        }

        #endregion

        protected void Init()
        {
            // Load has to run here, because OnEnable's MenuUpdate reads _saveData, and Unity calls
            // Awake before OnEnable on the same object.
            Load();
            CreateButtons();
            _product = IAPManager.Instance.GetProduct(ProductId);
            if (VideoAdButton != null)
            {
                VideoAdButton.onClick.AddListener(OnVideoAdButtonClick);
            }
        }

        protected void MenuUpdate()
        {
            CheckRewardsState();
            SetButtons();
        }

        protected void CheckRewardsState()
        {
            // With no saved set yet, MaxSpawn rewards are rolled, starting from the day index
            // GemMineCollectedGems.CollectedRewards.
            if (_saveData.GenerateRewards == null)
            {
                _saveData.GenerateRewards =  GemMineRewardsData.GenerateRewards(GemMineCollectedGems.CollectedRewards,MaxSpawn);
            }
            bool completed = true;
            for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
            {
                if (_saveData.GenerateRewards[i].State != RewardState.Collected)
                {
                    completed = false;
                }
                
                // Each uncollected slot i that GemMineCollectedGems.CanUnlock(i) accepts becomes
                // UnLocked. This loop never moves a slot back to locked.
                if (_saveData.GenerateRewards[i].State != RewardState.Collected && GemMineCollectedGems.CanUnlock(i))
                {
                    _saveData.GenerateRewards[i].State = RewardState.UnLocked;
                }
            }

            // An empty array also counts as completed, because the loop never clears the flag, so
            // it is replaced by a fresh roll.
            if (completed)
            {
                _saveData.GenerateRewards = GemMineRewardsData.GenerateRewards(GemMineCollectedGems.CollectedRewards, MaxSpawn);
                _showNewRewardsFx = true;
                GemMineCollectedGems.SubtractCollectedGem(GemMineCollectedGems.GetRequiredGems(3));
            }
            // Saves on every MenuUpdate, so unlocks made above persist even when nothing was
            // claimed.
            Save();
        }

        protected  void SetButtons()
        {
            int index = 0;
            for (int i = 0; i < _collectButtons.Length; i++)
            {
 
              if (_effectWaitButton != i)
                {
                    GeneratedRewardSaveData saveData = _saveData.GenerateRewards[i];
                    // GetReward matches saveData.id against the assets in GemMineRewardsData;
                    // data.Icon below needs that match to succeed.
                    GemMineRewardBase data = GemMineRewardsData.GetReward(saveData);
                    GemMineCollectButton button = _collectButtons[i];
                    // index counts only the uncollected buttons drawn so far, so unlocking is
                    // staggered: the first uncollected button gets delay 0, the next 0.8, then
                    // 1.6. Collected buttons and the waiting button do not advance it.
                    button.UnlockDelay = index * 0.8f;
                    button.SetGemAmount(GemMineCollectedGems.GetRequiredGems(i));
                    button.SetGoldAmount(saveData.GoldAmount);
                    button.SetIcon(data.Icon);
                    button.SetItemAmountText(data.GetItemAmount(saveData));
                    button.SetName(data.GetName(saveData));
                    button.Setstate(saveData.State);
                    if (_showNewRewardsFx)
                    {
                        button.PlayGlowEffect();
                    }

                    if (saveData.State != RewardState.Collected)
                    {
                        index++;
                    }
                }
            }

            _showNewRewardsFx = false;
        }

        protected void Load()
        {
            // When deserializing yields null, a new save object with a null GenerateRewards is
            // used, and CheckRewardsState then fills it.
            _saveData = SerializeToString.XmlDeserializeFromString<GemMineRewardsSaveData>(SecurePlayerPrefs.GetString("GemMineRewards",string.Empty)) ?? new GemMineRewardsSaveData();
        }

        protected void Save()
        {
            SecurePlayerPrefs.SetString("GemMineRewards",SerializeToString.XmlSerializeToString(_saveData));
        }

        protected void OnCollectButtonClick(int index)
        {
            GeneratedRewardSaveData rewardSaveData = _saveData.GenerateRewards[index];
            GemMineCollectButton collectButton = _collectButtons[index];
            // Only an unlocked reward that is not already being claimed responds; clicks on locked
            // or collected rewards do nothing.
            if (rewardSaveData.State == RewardState.UnLocked && _effectWaitButton != index)
            {
                // SetUpdate(true) runs the 0.6 delay on unscaled time, so it still fires while
                // Time.timeScale is 0.
                DOVirtual.DelayedCall(0.6f,() =>
                {
                    GemMineRewardsData.ClaimReward(rewardSaveData, collectButton.transform.position, () =>
                    {
                        // By the time this callback runs, GemMineRewardsData.ClaimReward has
                        // marked the reward Collected, so the redraw shows it as claimed.
                        _effectWaitButton = -1;
                        MenuUpdate();
                    });
                    
                }).SetUpdate(true);

                // The lock is set now, before the delayed claim, so repeated clicks during the
                // delay fail the check above.
                _effectWaitButton = index;
                
                // The collected-reward count rises at click time, not when the claim finishes.
                GemMineCollectedGems.AddCollectedReward(1);
            }
        }

        protected void OnVideoAdButtonClick()
        {

        }

       

 

        #region Inner Classes

        /// <summary>
        /// Wrapper that Save and Load round-trip through XML in SecurePlayerPrefs.
        /// </summary>
        [System.Serializable]
        public class GemMineRewardsSaveData
        {
            public GeneratedRewardSaveData[] GenerateRewards;
        }

        #endregion

    }
}
