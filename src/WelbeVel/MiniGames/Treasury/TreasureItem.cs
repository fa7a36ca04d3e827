/*
 * Abstract ScriptableObject base for chest rewards. It holds serialized rarity, weight, cap and
 * colour, and supplies virtual defaults that subclasses override: an empty name, no icon, zero
 * amount, a unit card colour and no prefab. The hooks AssignValue, Duplicate, GetTreasury,
 * SetDataBasedOnChest and GetFixedValue either do nothing here or return neutral values. Clone
 * lets a caller change a copy instead of this instance.
 */
using System;
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public abstract class TreasureItem : ScriptableObject, ICloneable
    {
        [SerializeField]
        [Header("Treasure info")]
        protected int _rarity = 10;

        [SerializeField]
        protected int _weight = 25;

        /// <summary>
        /// The Inspector slider keeps this between 0 and 1.
        /// </summary>
        [SerializeField]
        [Range(0, 1)]
        protected float _cap = 1;

        [SerializeField]
        protected Color _color = Color.white;

        public int Rarity
        {
            get
            {
                return _rarity;
            }
        }

        public virtual int Weight
        {
            get
            {
                return _weight;
            }
        }

        public virtual float Cap
        {
            get
            {
                return _cap;
            }
        }

        public virtual string Name
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Static and not virtual: subclasses hide it with new, so the result depends on the type
        /// named in code, not on the instance.
        /// </summary>
        public static string ItemName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual Sprite Icon
        {
            get
            {
                return null;
            }
        }

        public virtual int Amount
        {
            get
            {
                return 0;
            }
        }

        public virtual string AmountText
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual Color Color
        {
            get
            {
                return _color;
            }
        }

        public virtual Vector4 CardHDRIColor
        {
            get
            {
                return Vector4.one;
            }
        }

        public virtual GameObject CardPrefab
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Not virtual and always true, unlike the chest's serialized flag.
        /// </summary>
        public bool IsRandomItem
        {
            get
            {
                return true;
            }
        }

        public virtual void GetTreasury()
        {
            
        }

        /// <summary>
        /// The base assigns nothing and returns 0, while the subclasses store a value and return
        /// the gold they were given.
        /// </summary>
        public virtual int AssignValue(int gold)
        {
            return 0;
        }

        public virtual void DebugContent()
        {

        }

        public virtual void SetDataBasedOnChest(TreasureChest chest)
        {
            
        }

        public object Clone()
        {
            // Shallow copy: fields that hold references, such as sprites or prefabs, still point
            // to the same objects.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The base accepts the merge without changing anything.
        /// </summary>
        public virtual bool Duplicate(TreasureItem item)
        {
            return true;
        }

        public virtual int GetFixedValue()
        {
            return -1;
        }
    }
}
