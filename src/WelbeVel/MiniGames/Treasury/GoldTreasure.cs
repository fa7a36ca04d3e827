/*
 * Gold reward for a treasure chest. AssignValue stores the gold value one to one as its amount,
 * Duplicate adds another item's amount, and GetTreasury credits that amount to the account's hard
 * currency. Its icon, card prefab and card colour come from serialized fields, and its display
 * name comes from the localization term for gold.
 */
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
    public class GoldTreasure : TreasureItem
    {
        [UnityEngine.SerializeField]
        [UnityEngine.Header("Card info")]
        protected Vector4 _cardHDRIColor = new Vector4(3.85f, 2.24f, 1f, 3.48f);

        [SerializeField]
        [Header("Gold")]
        protected int _amount;

        [SerializeField] protected Sprite _icon;

        [SerializeField] protected GameObject _cardPrefab;

        public override string Name
        {
            get { return ScriptLocalization.Get("TreasureChest/Gold"); }
        }

        /// <summary>
        /// Static, so it hides the base ItemName rather than overriding it, and what a caller gets
        /// depends on the type it names.
        /// </summary>
        public new static string ItemName
        {
            get
            {
                return ScriptLocalization.Get("TreasureChest/Gold");
            }
        }

        public override Sprite Icon
        {
            get
            {
                return _icon;
            }
        }

        public override int Amount
        {
            get
            {
                return _amount;
            }
        }

        public override Vector4 CardHDRIColor
        {
            get
            {
                return _cardHDRIColor;
            }
        }

        public override GameObject CardPrefab
        {
            get
            {
                return _cardPrefab;
            }
        }

        public override void GetTreasury()
        {
            // Reads through the Amount property, which returns _amount.
            Account.Instance.HardCurrency += Amount;
        }

        public override int AssignValue(int gold)
        {
            // Keeps the value as it is: 1200 gold gives an amount of 1200.
            _amount = gold;

            return gold;
        }

        public override void DebugContent()
        {
            // Writes the current amount to the Unity console.
            Debug.Log("Gold: " + _amount);
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Adds the other item's Amount without checking its type.
            _amount += item.Amount;

            return true;
        }
    }
}
