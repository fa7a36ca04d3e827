/*
 * Base class for commander UI that fills optional Text and Image fields from a
 * CommanderDataObject. Every field is null-checked, so a prefab may leave any of them unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public abstract class CommanderBase : MonoBehaviour
{
    public int index;
    /// <summary>
    /// Read fresh from the Database on each access, so index must be within the range of
    /// Commanders.
    /// </summary>
    public CommanderDataObject CommanderData { get { return Singleton<Database>.Instance.Commanders[index]; } }
    [Space]
    public Text PrimaryGunText;
    public GameObject PrimaryGunObject;
    [Space]
    public Text AutomaticGunText;
    public GameObject AutomaticGunObject;
    [Space]
    public Text ArmorText;
    public GameObject ArmorObject;
    [Space]
    public Text Speed;
    public GameObject SpeedObject;
    [Space]
    public Text Name;
    public Image Avatar;
    public Text Rank;

    protected virtual void SetCommanderUI(CommanderDataObject commanderData)
    {
        // A stat of zero hides its whole row.
        if(PrimaryGunObject != null)
            PrimaryGunObject.SetActive(commanderData.PrimaryGun != 0);
        // Stats in 0..1 are shown as a bonus out of 5. A value of 0.6 becomes 3 and is shown as "+
        // 3".
        if (PrimaryGunText != null)
            PrimaryGunText.text = "+ " + Mathf.Round(commanderData.PrimaryGun * 5).ToString();
        if (AutomaticGunObject!= null)
            AutomaticGunObject.SetActive(commanderData.AutomaticGun != 0);
        if (AutomaticGunText != null)
            AutomaticGunText.text = "+ " + Mathf.Round(commanderData.AutomaticGun * 5).ToString();
        if (ArmorObject != null)
            ArmorObject.SetActive(commanderData.Armor != 0);
        if (ArmorText != null)
            ArmorText.text = "+ " + Mathf.Round(commanderData.Armor * 5).ToString();
        if (SpeedObject != null)
            SpeedObject.SetActive(commanderData.Speed != 0);
        if (Speed != null)
            Speed.text = "+ " + Mathf.Round(commanderData.Speed * 5).ToString();
        if (Name != null)
            Name.text = commanderData.Name;
        if (Avatar != null)
            Avatar.sprite = commanderData.Avatar;
        if (Rank != null)
            Rank.text = commanderData.Rank.ToString();
    }

    protected virtual void UnLocked(bool value, CommanderDataObject commanderData)
    {
        if (Avatar != null)
            Avatar.sprite = value ? commanderData.Avatar : commanderData.AvatarBW;
    }

}
