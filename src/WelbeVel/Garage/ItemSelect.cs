/*
 * Base for a browsable set of scene objects of type T, shown one at a time. Start fills Items
 * through the overridable SpawnShopItems and shows the current index. The next and previous
 * buttons, wired in OnEnable, move the index, and ShowItem activates only that item and raises
 * OnItemChanged. Each object registers under its ID in a static table so others can find it with
 * GetInstance, and Update turns the current item to the touch panel's rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage
{
    public class ItemSelect<T> : MonoBehaviour where T : MonoBehaviour
    {
        // Variables
        public string ID;
        /// <summary>
        /// Public so a subclass can preset it before Start shows the first item; the property
        /// setter clamps the index, but writing this field directly does not.
        /// </summary>
        public int _currentItemIndex;
        /// <summary>
        /// A static field in a generic class is separate for each T, so an ID is only unique among
        /// selectors of the same item type.
        /// </summary>
        private static Dictionary<string, ItemSelect<T>> _instances = new Dictionary<string, ItemSelect<T>>();

        public Action OnItemChanged;

        public bool CanRotateItem = true;

        #region ==================== Fields

        [Header("Item Select Buttons")]
        public bool clampItemSelect;
        public UIButton NextButton;
        public UIButton PreviousButton;

        public Transform ItemParent;

        [Header("Camera")]
        public CameraTouchPanel CameraTouchPanel;

        #endregion Fields

        #region ==================== Properties

        /// <summary>
        /// Null when Items is unset or empty, which UpdateRotateItem checks before rotating.
        /// </summary>
        public virtual T CurrentItem { get { return Items != null && Items.Count > 0 ? Items[CurrentItemIndex] : default(T); } }
        public List<T> Items { get; protected set; }
        public virtual int CurrentItemIndex
        {
            get
            {
                return _currentItemIndex;
            }
            set
            {
                _currentItemIndex = Mathf.Clamp(value, 0, Items.Count - 1);
                ShowItem(_currentItemIndex);
            }
        }

        #endregion Properties
        #region ==================== Methods
        #region Init

        protected virtual void Awake()
        {
            // The first object to register an ID keeps it; later ones with the same ID are not
            // added.
            if (_instances != null && !_instances.ContainsKey(ID))
            {
                _instances.Add(ID, this);
            }
        }

        protected virtual void Start()
        {
            Items = SpawnShopItems();
            ShowItem(CurrentItemIndex);
        }

        protected virtual void OnDestroy()
        {
            if (_instances != null)
            {
                _instances.Remove(ID);
            }
        }

        #endregion Init
        #region OnEvents

        protected virtual void OnEnable()
        {
            if (NextButton != null)
            {
                // Method group delegates for the same target and method compare equal, so
                // OnDisable's RemoveListener removes exactly these.
                NextButton.onClick.AddListener(ShowNextItem);
            }
            if (PreviousButton != null)
            {
                PreviousButton.onClick.AddListener(ShowPreviousItem);
            }
        }

        protected virtual void OnDisable()
        {
            if (NextButton != null)
            {
                NextButton.onClick.RemoveListener(ShowNextItem);
            }
            if (PreviousButton != null)
            {
                PreviousButton.onClick.RemoveListener(ShowPreviousItem);
            }
        }

        #endregion OnEvents

        #region Update

        protected virtual void Update()
        {
            UpdateRotateItem();
        }

        protected virtual void UpdateRotateItem()
        {
            if (CameraTouchPanel != null)
            {
                if (CurrentItem != null && CanRotateItem)
                {
                    CurrentItem.transform.localRotation = CameraTouchPanel.GetRotation();
                }
            }
        }

        #endregion Update
        #region Functions

        protected virtual List<T> SpawnShopItems()
        {
            return new List<T>();
        }

        protected virtual bool ItemOwned(int index)
        {
            return true;
        }

        protected virtual void ShowItem(int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].gameObject.SetActive((index == i) ? true : false);
            }
            if (OnItemChanged != null)
                OnItemChanged();
        }

        public void ShowNextItem()
        {
            if (clampItemSelect)
            {
                // Assigning CurrentItemIndex already calls ShowItem, so each step shows the item
                // and raises OnItemChanged twice.
                if ((CurrentItemIndex + 1) < Items.Count)
                {
                    CurrentItemIndex++;
                    ShowItem(CurrentItemIndex);
                }
            }
            else
            {
                // Mathf.Repeat wraps the index: with 4 items, 3 + 1 gives 0 and 0 - 1 gives 3.
                CurrentItemIndex = (int)Mathf.Repeat(CurrentItemIndex + 1, Items.Count);
                ShowItem(CurrentItemIndex);
            }
        }

        public void ShowPreviousItem()
        {
            if (clampItemSelect)
            {
                if ((CurrentItemIndex - 1) >= 0)
                {
                    CurrentItemIndex--;
                    ShowItem(CurrentItemIndex);
                }
            }
            else
            {
                CurrentItemIndex = (int)Mathf.Repeat(CurrentItemIndex - 1, Items.Count);
                ShowItem(CurrentItemIndex);
            }
        }

        public static ItemSelect<T> GetInstance(string id)
        {
            if (_instances != null && _instances.ContainsKey(id))
            {
                return _instances[id];
            }
            // Null when no selector of this T holds the ID, as before its Awake or after its
            // OnDestroy.
            return null;
        }

        #endregion Functions
        #endregion Methods
    }
}
