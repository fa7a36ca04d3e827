using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.Utility;
using UnityEngine.UI;

namespace WelbeVel.Garage
{
    /// <summary>
    /// This class is used to present items to the player in the Garage/Shop.
    /// You can select cars using the Inspector referencing to a prefab and
    /// displaying it's information. It also contains functionality to buy cars
    /// with currency
    /// </summary>
    public class GarageMenu : ItemSelect<GaragePlayer>
    {
        // Variables
        public GameObject BoatPrefab;       // Referenced boat prefab
        public Text ItemName;               // Referenced text object to display car name

        public UpgradeItemUI[] UpgradeItemUI;

        public ShopCamera ShopCamera;

        [Header("Buttons")]
        public UIButton HardCurrencyButton;     // Referenced purchase button to buy a car
        public UIButton SoftCurrencyButton;     // Referenced purchase button to buy a car

        [Header("Menus")]
        [MenuName]
        public string ShopMenu;             // Reference to the Shop Menu ID
        public Text DailyRewardText;

        [Header("Event")]
        public BoolEvent ItemUnlocked;
        public BoolEvent Itemlocked;

        public BoolEvent IAPOnly;
        public BoolEvent IAPOnlyInvert;
        
        public BoolEvent DailyRewards;

        /// <summary>
        /// Override method which starts the base method. It sets the current
        /// index in the IndexSelect class.
        /// </summary>
        protected override void Start()
        {
            // Base
            _currentItemIndex = Database.Instance.Tanks.GetRange(0, Mathf.Min(Account.Instance.CurrentShipIndex, Database.Instance.Tanks.Count)).FindAll(t => t.ShopItem).Count;
            // The stored index is written to _currentItemIndex before base.Start spawns the items,
            // so the first ShowItem opens on the last ship the player viewed.
            base.Start();
            // LoadInScenes may be absent in this scene, so it is null-checked before its flag is
            // read.
            if(LoadInScenes.Instance != null)
            {
                if(LoadInScenes.Instance.ShowMissionScreen)
                {
                    // The flag is cleared before the menu opens so the mission screen is shown
                    // once per request.
                    LoadInScenes.Instance.ShowMissionScreen = false;
                    MenuManager.Instance.OpenMenu("Missions", true);
                }
            }
            if(PlayerPrefs.GetInt("AskedLanguage") == 0)
            {
                PlayerPrefs.SetInt("AskedLanguage", 1);
            }
            // The counter is static, so it counts across every load of this menu in the session;
            // the ad offer shows on loads 3, 6, 9 and so on.
            _menuLoadCount++;
            AdOffer.SetActive((_menuLoadCount % 3) == 0);
        }

        protected override void Update()
        {
            base.Update();
        }

        protected override void Awake()
        {
            // Base
            base.Awake();

            if (HardCurrencyButton != null)
            {
                // Listeners are added in Awake, not OnEnable, so each button gets exactly one
                // handler for the life of the object.
                HardCurrencyButton.onClick.AddListener(() => BuyItemCurrency(CurrencyType.HardCurrency));
            }
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.onClick.AddListener(() => BuyItemCurrency(CurrencyType.SoftCurrency));
            }
        }

        /// <summary>
        /// Spawn ships into the scene
        /// </summary>
        /// <returns>List of type GaragePlayer</returns>
        protected override List<GaragePlayer> SpawnShopItems()
        {
            List<GaragePlayer> list = new List<GaragePlayer>();
            // Only tanks flagged ShopItem are spawned; ShowItem and Start map between an index into
            // Items and one into Database.Instance.Tanks.
            List<Database.Tank> items = Database.Instance.Tanks;

            // Get ships
            foreach (Database.Tank data in items)
            {
                if (data.ShopItem)
                {
                    GameObject go = Instantiate(BoatPrefab, ItemParent);
                    go.transform.localScale = new Vector3(71.94379f, 71.94379f, 71.94379f);
                    go.name = data.ID;
                    GaragePlayer garagePlayer = go.GetComponent<GaragePlayer>();
                    // The rigidbody is made kinematic so physics never moves the display model.
                    garagePlayer.Rigidbody.isKinematic = true;
                    garagePlayer.SpawnShip(data.ID);
                    // Rotation and position are reset after SpawnShip so each ship sits at the
                    // parent's origin facing the same way.
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localPosition = Vector3.zero;
                    // Every ship spawns hidden; ShowItem activates only the selected one.
                    go.SetActive(false);
                    list.Add(garagePlayer);
                }   
            }
            return list;
        }

        /// <summary>
        /// Shows the ship in the Shop menu and sets information. it will also
        /// check if the ship or boat is locked/unlocked
        /// </summary>
        /// <param name="index">index of item to show</param>
        protected override void ShowItem(int index)
        {
            // Base
            base.ShowItem(index);

            GaragePlayer garagePlayer = Items[index];
            if (ItemName != null)
            {
                ItemName.text = garagePlayer.Data.UIFriendlyName;
            }
            // Daily reward ships pass their own text and flags so the locked state can show the
            // reward route instead of IAP.
            LockedEvent(!garagePlayer.ShipStats.Unlocked, garagePlayer.PlayerShipData.IAPOnly, garagePlayer.PlayerShipData.DailyRewards, garagePlayer.PlayerShipData.DailyRewardText);
            SetPurchaseButtons();
            garagePlayer.ResetAllMaterials();

            if (ShopCamera != null)
            {
                ShopCamera.SetCameraSettings(garagePlayer.PlayerShipData.ShopCameraSettings);
            }
            
            // Set Index
            Account.Instance.CurrentShipIndex = Database.Instance.Tanks.FindIndex(t => t.ID == garagePlayer.ShipID);
        }

        protected void SetPurchaseButtons()
        {
            if (HardCurrencyButton != null)
            {
                // Both purchase buttons are hidden once the ship is unlocked.
                HardCurrencyButton.gameObject.SetActive(!CurrentItem.ShipStats.Unlocked);
                HardCurrencyButton.Text.text = CurrentItem.PlayerShipData.HardCurrency.ToString();
            }
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.gameObject.SetActive(!CurrentItem.ShipStats.Unlocked);
                // Soft currency goes through ConvertToMoney while hard currency shows the raw
                // number.
                SoftCurrencyButton.Text.text = UtilityFunctions.ConvertToMoney(CurrentItem.PlayerShipData.SoftCurrency).ToString();
            }
        }

        public void BuyItemCurrency(CurrencyType currencyType)
        {
            GaragePlayer garagePlayer = Items[CurrentItemIndex];
            // Any type other than soft currency is charged the hard currency price.
            int cost = (currencyType != CurrencyType.SoftCurrency) ? garagePlayer.PlayerShipData.HardCurrency : garagePlayer.PlayerShipData.SoftCurrency;
            // The ship is unlocked only when PurchaseItem reports success, so a failed payment
            // leaves it locked.
            if (Account.Instance.PurchaseItem(cost, currencyType))
            {
                ItemPurchased(CurrentItemIndex);
            }
        }

        /// <summary>
        /// Unlocks the ship at the given index and saves it; FreeShip1 in DailyRewardUI also calls
        /// this for reward ships.
        /// </summary>
        public void ItemPurchased(int value)
        {
            GaragePlayer garagePlayer = Items[value];

            // --- Save The current Tank Upgrades
            garagePlayer.Load();
            garagePlayer.ShipStats.Unlocked = true;
            garagePlayer.Save();
            garagePlayer.ResetAllMaterials();
            // The UI is refreshed only when the unlocked ship is the one on screen.
            if (value == _currentItemIndex)
            {
                LockedEvent(false, false, false, string.Empty);
                SetPurchaseButtons();
            }
        }

        /// <summary>
        /// value is true when the ship is locked. For daily reward ships the IAP-only event is
        /// always false and its inverse follows the locked state.
        /// </summary>
        protected void LockedEvent(bool value, bool shopOnly, bool dailyRewards, string dailyRewardText = "")
        {
            if (!dailyRewards)
            {
                if (ItemUnlocked != null)
                    ItemUnlocked.Invoke(!value);
                if (Itemlocked != null)
                    Itemlocked.Invoke(value);
                if (IAPOnly != null)
                    IAPOnly.Invoke(shopOnly);
                if (IAPOnlyInvert != null)
                    IAPOnlyInvert.Invoke(!shopOnly);
            }
            else
            {
                if (ItemUnlocked != null)
                    ItemUnlocked.Invoke(!value);
                if (Itemlocked != null)
                    Itemlocked.Invoke(value);
                if (IAPOnly != null)
                    IAPOnly.Invoke(false);
                if (IAPOnlyInvert != null)
                    IAPOnlyInvert.Invoke(!value);
            }
            if (DailyRewards != null)
            {
                DailyRewards.Invoke(dailyRewards);
                // DailyRewardText must be assigned whenever DailyRewards is, since it is written
                // without a null check.
                DailyRewardText.text = dailyRewardText;
            }
        }

        private static int _menuLoadCount = 0; // Used for ad video

        [SerializeField]
        GameObject AdOffer;
    }
}
