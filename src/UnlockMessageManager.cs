/*
 * Watches the player's currencies and suggests the most expensive locked shop tank they can
 * afford. Start builds two lists by briefly spawning every shop tank. Update then compares the
 * balances against them each frame until one check has fired, after which showedMessage stops
 * further checks for this component. The popup opens only on every fifth such trigger, counted in
 * PlayerPrefs across scenes. Accepting it either moves the garage menu straight to the tank or,
 * outside the menu, stores the index in PlayerPrefs and loads the "GUI" scene, where an inMenu
 * instance reads it back in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.Garage;

public class UnlockMessageManager : MonoBehaviour
{
    /// <summary>
    /// With 5, triggers one to four only raise the stored counter and the fifth opens the popup.
    /// </summary>
    private const int WAIT_PER_SHOW = 5; // minimum amount of times to not show the message.

    [Header("Main")]
    [SerializeField] GameObject shopItem;
    [SerializeField] private UnlockMessageLayout messageTab;

    [Header("Menu Options")]
    [SerializeField] private bool inMenu;
    [SerializeField] private GarageMenu garageMenu;

    [Header("Options")] [SerializeField] private bool useSoftCurreny;
    [SerializeField] private bool useHardCurreny;

    private bool showedMessage;

    /// <summary>
    /// Filled by load with tanks that are locked and are neither daily-reward nor IAP-only; only
    /// these can be suggested.
    /// </summary>
    private List<PlayerShipData> garageList; // the list of the 'unlockable-tanks'. 
    /// <summary>
    /// Holds every shop tank in database order, so a position here is the value handed to
    /// GarageMenu.CurrentItemIndex.
    /// </summary>
    private List<PlayerShipData> garageIndexList; // the index of the real menu tanks.
    private int currentIndex;

    private void Start()
    {
        currentIndex = 0;
        showedMessage = false;
        garageList = new List<PlayerShipData>();
        garageIndexList = new List<PlayerShipData>();
        load();

        if (inMenu)
        {
            // The flag is set to 1 by OnGoToUnlockedTank in another scene and cleared at once, so
            // the jump happens only on this load; showedMessage also blocks a new suggestion
            // during this visit.
            if (PlayerPrefs.GetInt("NEWUNLOCK_HASTOSHOW") == 1)
            {
                PlayerPrefs.SetInt("NEWUNLOCK_HASTOSHOW", 0);
                showedMessage = true;
                int index = PlayerPrefs.GetInt("NEWUNLOCK_INDEXTOSHOW");
                IEnumerator enumerator = showUnlockedTank(index, 0);
                StartCoroutine(enumerator);
            }
        }

    }

    void Update()
    {
        if (!showedMessage)
        {
            if (useSoftCurreny)
                checkSoftCurreny();

            // Checking showedMessage again keeps the hard-currency check from firing in the same
            // frame that a soft-currency match already did.
            if (!showedMessage && useHardCurreny)
                checkHardCurrency();
        }
    }

    private void load()
    {
        // Each shop tank is instantiated only to read its ship data and unlock state and is then
        // destroyed; the lists keep references to its PlayerShipData.
        foreach(Database.Tank tank in Singleton<Database>.Instance.Tanks)
        {
            if (tank.ShopItem)
            {
                GameObject clone = Instantiate(shopItem, transform) as GameObject;
                clone.name = tank.ID;
                GaragePlayer garagePlayer = clone.GetComponent<GaragePlayer>();
                garagePlayer.SpawnShip(tank.ID);
                PlayerShipData playerData = garagePlayer.PlayerShipData;

                if (!garagePlayer.ShipStats.Unlocked && !playerData.DailyRewards && !playerData.IAPOnly)
                    garageList.Add(playerData);

                garageIndexList.Add(playerData);
                Destroy(clone);
            }
        }
    }

    private void checkSoftCurreny()
    {
        List<PlayerShipData> unlockList = new List<PlayerShipData>();
        int unlockPrice = Singleton<Account>.Instance.SoftCurrency;
        // Gathers tanks whose soft price is at most the balance, and the next loop keeps the
        // priciest. With 900 coins and prices 500, 800 and 1200, the 800 tank is chosen; on a tie
        // the earlier tank stays because the comparison is strict.
        for (int i = 0; i < garageList.Count; i++)
        {
            if (unlockPrice >= garageList[i].SoftCurrency)
                unlockList.Add(garageList[i]);
        }

        PlayerShipData targetUnlocked = null;
        for (int i = 0; i < unlockList.Count; i++)
        {
            PlayerShipData unlockData = unlockList[i];
            if (targetUnlocked == null || targetUnlocked.SoftCurrency < unlockData.SoftCurrency)
                targetUnlocked = unlockData;
        }

        if (targetUnlocked != null)
        {
            setCurrentIndex(targetUnlocked);
            acivateMessage();
        }
    }

    private void checkHardCurrency()
    {
        // Same selection as checkSoftCurreny, but using the HardCurrency price and balance.
        List<PlayerShipData> unlockList = new List<PlayerShipData>();
        int unlockPrice = Singleton<Account>.Instance.HardCurrency;
        for (int i = 0; i < garageList.Count; i++)
        {
            if (unlockPrice >= garageList[i].HardCurrency)
                unlockList.Add(garageList[i]);
        }

        PlayerShipData targetUnlocked = null;
        for (int i = 0; i < unlockList.Count; i++)
        {
            PlayerShipData unlockData = unlockList[i];
            if (targetUnlocked == null || targetUnlocked.HardCurrency < unlockData.HardCurrency)
                targetUnlocked = unlockData;
        }

        if (targetUnlocked != null)
        {
            setCurrentIndex(targetUnlocked);
            acivateMessage();
        }
    }

    private void acivateMessage()
    {
        // A stored count of 3 becomes 4 and is saved; on a later trigger 4 becomes 5, so the
        // counter resets to 0 and the popup opens.
        int notShowedTimes = PlayerPrefs.GetInt("NEWUNLOCK_TIMENOTSHOWEN") + 1;
        if (notShowedTimes >= WAIT_PER_SHOW)
        {
            PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 0);
            // showedMessage is set on both branches, so a skipped trigger also ends checking until
            // the component starts again.
            showedMessage = true;
            messageTab.open(OnGoToUnlockedTank);
        }
        else
        {
            PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", notShowedTimes);
            showedMessage = true;
        }

    }

    private void setCurrentIndex(PlayerShipData search)
    {
        int count = garageIndexList.Count;
        for (int i = 0; i < count; i++)
        {
            // Compares references, so it only matches PlayerShipData objects collected by load;
            // with no match, currentIndex keeps its previous value.
            if (garageIndexList[i] == search)
            {
                currentIndex = i;
                return;
            }
        }
    }

    private void OnGoToUnlockedTank()
    {
        if (inMenu && garageMenu != null)
        {
            garageMenu.CurrentItemIndex = currentIndex;
        }
        else
        {
            messageTab.gameObject.SetActive(true);
            // The flag and index survive the scene load through PlayerPrefs and are consumed in
            // Start by an inMenu instance in the GUI scene.
            PlayerPrefs.SetInt("NEWUNLOCK_HASTOSHOW", 1);
            PlayerPrefs.SetInt("NEWUNLOCK_INDEXTOSHOW", currentIndex);
            SceneManager.LoadScene("GUI");
        }
    }

    private IEnumerator showUnlockedTank(int index, float wait)
    {
        // Defers the menu index change until the end of the first frame.
        yield return new WaitForEndOfFrame();
        garageMenu.CurrentItemIndex = index;
    }

}
