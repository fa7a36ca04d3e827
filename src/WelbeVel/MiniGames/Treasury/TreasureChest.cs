/*
 * Serializable description of one chest type that is edited in the Inspector. It holds the chest's
 * id, localization term, icon and mesh, its rarity and item count settings, wait time and unlock
 * type, and the type names of the treasure items it can hold. GetSupportedTypes turns those names
 * into Type objects at runtime.
 */
using System;
using UnityEngine;
using I2.Loc;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureChest : IRarity
    {

        #region TreasureUI
        [Header("Treasure UI")]
        public string Id;

        [SerializeField]
        [TermsPopup]
        protected string NameLocalization;

        public Sprite Icon;

        public GameObject MeshPrefab;
        #endregion

        #region TreasureInfo
        [SerializeField]
        [Header("Treasure Info")]
        protected int _rarity;

        /// <summary>
        /// Not serialized, so it keeps its default of 0 unless code sets it.
        /// </summary>
        protected int _Weight;

        public string[] SupportedTypes;

        public Color TextColor = Color.white;

        /// <summary>
        /// The Inspector slider limits this to 1 through 4, but values set in code are not clamped.
        /// </summary>
        [Range(1, 4)]
        public int TotalTreasureItems = 4;

        public int RarityMinItems;

        public int RarityMaxItems;

        public int WaitTime = 60;

        public UnlockType UnlockType;

        [SerializeField]
        protected bool _isRandomItem = true;
        #endregion

        public int Rarity
        {
            get
            {
                return _rarity;
            }
        }

        public int Weight
        {
            get
            {
                return _Weight;
            }
        }

        public string ItemName
        {
            get
            {
                return ScriptLocalization.Get(NameLocalization);
            }
        }

        public bool IsRandomItem
        {
            get
            {
                return _isRandomItem;
            }
        }

        public Type[] GetSupportedTypes()
        {
            Type[] types = new Type[SupportedTypes.Length];

            for (int i = 0; i < SupportedTypes.Length; i++)
            {
                // Type.GetType returns null for a name it can't resolve, so entries can be null.
                // Names outside the calling assembly and mscorlib need an assembly-qualified form.
                types[i] = Type.GetType(SupportedTypes[i]);
            }

            return types;
        }
    }
}
