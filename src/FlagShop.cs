using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using System.Linq;
using WelbeVel.UI;
using WelbeVel.Analytics;
using WelbeVel.Utility;

/// <summary>
/// Handles the UI functionality of the Flag Editor.
/// </summary>
public class FlagShop : MonoBehaviour
{
    int currentPageIndex;
    int MaxPages;

    List<Database.Flag> flags;
    List<Database.Flag> CurrentFlags;
    Database.Flag defaultFlag;
    HashSet<string> unlocked = new HashSet<string>();

    public Image CurrentFlagImage;
    public Image[] Icons;
    public Text TextPageCount;
    public UIButton NextButton;
    public UIButton PreviousButton;

    // Use this for initialization
    void Start()
    {
        // These must run before SetNewFlags: it appends defaultFlag, and TurnPage reads the
        // unlocked set.
        GetDefault();
        GetCurrentFlag();
        DeSerializeLocks();

        if (Icons == null)
        {
            Debug.LogWarning("Shit Dawg, your flag icon list is empty!");
        }
        CurrentFlags = new List<Database.Flag>();
        flags = Database.Instance.Flags;
        SetNewFlags(FlagCategory.National);


    }

    void OnDisable()
    {
        // Saves the selection on close so it is kept between sessions.
        SecurePlayerPrefs.SetString("CurrentFlag", Account.Instance.CurrentFlag);
    }

    private void GetCurrentFlag()
    {
        string flagID = Account.Instance.CurrentFlag;
        CurrentFlagImage.sprite = Database.Instance.GetFlag(flagID).Icon;

        // Also refreshes the flag on the character model, so a new choice shows at once.
        FindObjectOfType<Flag>().SetFlag();
    }

    /// <summary>
    /// From the flag database, get the flag with ID "Default" this is the null flag
    /// of the game.
    /// </summary>
    private void GetDefault()
    {
        // SingleOrDefault gives null when no "Default" entry exists and throws when there is more
        // than one.
        defaultFlag = Database.Instance.Flags.SingleOrDefault(x => x.ID == "Default");
    }

    /// <summary>
    /// Every flag unlock is stored by ID in a string, all IDs are seperated by a ' ' character.
    /// Append to the hash list the unlocked flags.
    /// </summary>
    private void DeSerializeLocks()
    {
        // Splitting an empty string gives one empty element, so an empty first entry means nothing
        // is stored yet.
        string[] flags = SecurePlayerPrefs.GetString("FlagUnlocks", string.Empty).Split(' ');

        if (!string.IsNullOrEmpty(flags[0]))
        {
            for (int i = 0; i < flags.Length; i++)
            {
                unlocked.Add(flags[i]);
            }
        }
        else
        {
            // On first run, only "Default" is owned, and that is saved right away.
            unlocked.Add("Default");
            Serialize();
        }
    }

    /// <summary>
    /// Serialize all unlocked flags into a string for storage. Each ID is seperated by
    /// a ' ' character.
    /// </summary>
    private void Serialize()
    {
        // IDs are joined with a trailing space that is then cut off, e.g. {"Default", "X"} becomes
        // "Default X".
        string s = string.Empty;
        foreach (string flagID in unlocked)
        {
            s += flagID + " ";
        }
        if (s.Length > 0)
        {
            s = s.Remove(s.Length - 1);
        }
        SecurePlayerPrefs.SetString("FlagUnlocks", s);
    }

    /// <summary>
    /// Send the ID of the flag selected and attempt to purchase with hard currency.
    /// </summary>
    /// <param name="Index">Index of the flag on the current page.</param>
    public void Purchase(int Index)
    {
        // Position in the whole category list is page × icons per page + slot, e.g. page 2, 6
        // icons, slot 3 gives 15.
        string str = CurrentFlags[(currentPageIndex * Icons.Length) + Index].ID;
        if (!unlocked.Contains(CurrentFlags[(currentPageIndex * Icons.Length) + Index].ID))
        {
            // Costs 25 hard currency. The flag is unlocked and saved only if the charge succeeds.
            if (Account.Instance.PurchaseItem(25, CurrencyType.HardCurrency))
            {
                Database.Flag unlockedFlag = CurrentFlags[currentPageIndex * Icons.Length + Index];
                unlocked.Add(unlockedFlag.ID);
                Serialize();
                // Redraws the current page so the bought slot shows as Owned.
                TurnPage(0);
                Account.Instance.CurrentFlag = str;
                GetCurrentFlag();
                AnalyticsManager.CreateEvent("Flags", "Purchased " + str);
            }
            
        } else
        {
            Account.Instance.CurrentFlag = str;
            GetCurrentFlag();
        }
    }

    /// <summary>
    /// Account for which direction the user is wanting to change the page, so Previous
    /// and Next actions. From here the icons of the current page are filled.
    /// </summary>
    /// <param name="direction">Which direction the user is wanting to alter the page in.</param>
    private void TurnPage(int direction)
    {
        currentPageIndex = ValidatePageIndex(currentPageIndex + direction);

        int charactersToActivate = Icons.Length;

        int modnums = charactersToActivate;

        // The last page shows only the leftover flags, e.g. 14 flags on 6 icons fill 6, 6 and 2. A
        // remainder of 0 means a full page.
        if (currentPageIndex == (MaxPages - 1))
        {
            if (CurrentFlags.Count < charactersToActivate)
            {
                modnums = CurrentFlags.Count;
            }
            else
            {
                modnums = CurrentFlags.Count % charactersToActivate;     //% = remainder
                if (modnums == 0)
                {
                    modnums = charactersToActivate;
                }
            }
        }

        // When the whole list is shorter than one page, only that many slots are filled.
        int stopActivatingAt = CurrentFlags.Count >= Icons.Length ? Icons.Length : CurrentFlags.Count;

        for (int i = 0; i < Icons.Length; i++)
        {
            if (i < modnums && i < stopActivatingAt)
            {
                bool _unlocked = unlocked.Contains(CurrentFlags[currentPageIndex * Icons.Length + i].ID);
                string name = CurrentFlags[currentPageIndex * Icons.Length + i].Path;
                Icons[i].sprite = WelbeVel.Utility.UtilityFunctions.GetAsset<Sprite>(name, name);
                Icons[i].transform.parent.Find("Purchase").gameObject.SetActive(!_unlocked);
                Icons[i].transform.parent.Find("Owned").gameObject.SetActive(_unlocked);
            }
            // Each icon's parent holds its "Purchase" and "Owned" markers. Unused slots are
            // hidden.
            Icons[i].transform.parent.gameObject.SetActive(i < modnums);
        }

        SetUIText();
        HandleButtons(currentPageIndex);
    }

    public void Next()
    {
        TurnPage(1);
    }

    public void Previous()
    {
        TurnPage(-1);
    }

    private int ValidatePageIndex(int num)
    {
        if (num < 0)
        {
            return 0;
        }
        if (num > (MaxPages - 1))
        {
            return (MaxPages - 1);
        }

        return num;
    }

    /// <summary>
    /// Format a string for UI display.
    /// </summary>
    private void SetUIText()
    {
        if (TextPageCount != null)
        {
            TextPageCount.text = (currentPageIndex + 1).ToString() + " / " + MaxPages.ToString();
        }
    }

    /// <summary>
    /// Fill the UI panel with the special flag collection.
    /// </summary>
    public void ShowSpecial()
    {
        SetNewFlags(FlagCategory.Special);
    }

    /// <summary>
    /// Fill the UI panel with the national flag collection.
    /// </summary>
    public void ShowNational()
    {
        SetNewFlags(FlagCategory.National);
    }

    private void SetNewFlags(FlagCategory cat)
    {
        CurrentFlags.Clear();
        CurrentFlags = flags.Where(x => x.FlagCat == cat).ToList();
        // The default flag always appears as the last entry of every category, so MaxPages counts
        // it, e.g. 13 + 1 on 6 icons gives 3 pages.
        CurrentFlags.Add(defaultFlag);
        MaxPages = Mathf.CeilToInt((float)CurrentFlags.Count / (float)Icons.Length);

        // Switching category always goes back to the first page.
        currentPageIndex = 0;
        TurnPage(0);
    }

    private void HandleButtons(int num)
    {
        // With a single page, both buttons are disabled.
        NextButton.Interactable = MaxPages > 1 && num < MaxPages - 1;
        PreviousButton.Interactable = MaxPages > 1 && num > 0;
    }
}
