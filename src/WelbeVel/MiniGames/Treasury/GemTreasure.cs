/*
 * Gem reward for a treasure chest. AssignValue turns a gold value into a gem count, Duplicate
 * folds another item's amount into that count, and GetTreasury adds the count to the account's
 * hard currency. The amount paid out is whatever those calls left in _amount. The icon, card
 * prefab and card colour shown for the reward come from serialized fields.
 */
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
    public class GemTreasure : TreasureItem
    {
        /// <summary>
        /// Divisor in AssignValue: each 500 gold, or part of it, becomes one gem.
        /// </summary>
        protected const float GemsStackAmount = 500f;

        [UnityEngine.SerializeField]
        [UnityEngine.Header("Card info")]
        protected Vector4 _cardHDRIColor = new Vector4(3.85f, 2.24f, 1f, 3.48f);

        [SerializeField]
        [Header("Gems")]
        protected int _amount;

        [SerializeField] protected Sprite _icon;

        [SerializeField] protected GameObject _cardPrefab;

        public override string Name
        {
            get { return ScriptLocalization.Get("TreasureChest/Gem"); }
        }

        /// <summary>
        /// Static, so it hides the base ItemName rather than overriding it, and a caller gets this
        /// text only when it names GemTreasure.
        /// </summary>
        public new static string ItemName
        {
            get
            {
                return ScriptLocalization.Get("TreasureChest/Gem");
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
            Account.Instance.HardCurrency += _amount;
        }

        public override int AssignValue(int gold)
        {
            // Rounds up: 1200 gold gives 1200 / 500 = 2.4, so 3 gems, 1 gold still gives 1 gem,
            // and 0 gives 0.
            _amount = Mathf.CeilToInt(gold / GemsStackAmount);

            // Returns the gold it was given, not the gem count.
            return gold;
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Adds the other item's Amount whatever its type, and always reports the merge as
            // accepted.
            _amount += item.Amount;

            return true;
        }
    }
}
