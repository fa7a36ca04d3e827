/*
 * Wires a list of special power buttons to EventManager and keeps each button's count label in
 * step with the account. Start adds a click listener per button that reports its type with an
 * amount of 1. OnEnable subscribes to account changes and redraws all labels immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using WelbeVel;
using WelbeVel.UI;

public class SpecialPowers : MonoBehaviour
{
    public Color NormalColor = Color.white;
    public Color EmptyColor = Color.red;

    [System.Serializable]
    public class Power
    {
        public SpecialType Type;
        public WelbeVel.UI.UIButton Button;
        public UnityEngine.UI.Text Label;
		public GameObject Infinity;
        [HideInInspector]
        public int Amount;
    }

	public List<Power> Specials = new List<Power>();

	void Start () 
	{
        foreach(Power b in Specials)
        {
            // Copied into a loop-local so each lambda captures its own type rather than a shared
            // loop variable.
            SpecialType temptype = b.Type;

            b.Button.onClick.AddListener(() =>
						{
							Onclick(temptype);
						});

            // The infinity marker is shown only for the flamethrower button, and only when the
            // current ship's database entry has this specific ID.
            if (b.Type == SpecialType.Flamethrower && 
                Singleton<Database>.Instance.Tanks[Singleton<Account>.Instance.CurrentShipIndex].ID == "UK_Crocodile")
            {
                b.Infinity.SetActive(true);
            }

        }
	}

    protected void OnEnable()
    {
        Singleton<Account>.Instance.OnChanged += OnChanged;
        OnChanged();
    }

    protected void OnDisable()
    {
        Singleton<Account>.Instance.OnChanged -= OnChanged;
    }

    void Onclick(SpecialType type)
    {
        EventManager.SpecialClicked(type, 1);
    }
    
    void OnSpecialAmountReceived(SpecialType type, int amount)
    {
        Debug.Log("Special recieved: " + type.ToString());

        // Updates the first entry of that type; an unknown type is ignored.
        Power power = Specials.Find(x => x.Type == type);
        
        if(power != null)
        {
            power.Amount = amount;
            power.Label.text = amount.ToString();
            // Unlike OnChanged, this uses fixed white and red and treats any nonzero amount,
            // including a negative one, as normal.
            power.Label.color = amount != 0 ? Color.white : Color.red;
            Singleton<Account>.Instance.AccountChanged();
        }
    }

    void OnChanged()
    {
        foreach (Power b in Specials)
        {
            if (Singleton<Account>.Instance.SpecialPowerAmounts.ContainsKey(b.Type))
            {
                int amount = Singleton<Account>.Instance.SpecialPowerAmounts[b.Type];
                b.Label.text = amount.ToString();
                // Counts of zero or below use EmptyColor.
                b.Label.color = amount > 0 ? NormalColor : EmptyColor;
            }
            else
            {
                b.Label.text = "0";
                b.Label.color = EmptyColor;
            }
        }
    }

}
