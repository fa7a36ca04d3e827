/*
 * Toggle group in which each index also shows one menu panel and updates page text. SetSelection
 * first lets the base class update the button states. It then activates only the menu at the
 * selected index and reports Open or Close to each menu through MenuUtilitys. Finally it raises
 * OnIndexChanged and fills the text of every PageExpressionInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class UISwitchMenu : UIToggleGroup
    {
        [System.Serializable]
        public class IndexEvent : UnityEngine.Events.UnityEvent<int> { }

        [Header("UI Text")]
        public PageExpressionInfo[] PageExpressions;

        [Header("Menus")] public RectTransform[] Menus;                       //array of menus
        [HideInInspector] public RectTransform CurrentMenu;

        [Space]
        public IndexEvent OnIndexChanged;

        /// <summary>
        /// Buttons and menus may differ in number, and the larger count sets how far Next and
        /// Previous go: 3 buttons and 5 menus allow indexes 0 to 4.
        /// </summary>
        protected override int MaxSelection
        {
            get
            {
                int maxUIButtons = UIButtons.Length;
                int maxMenus = Menus.Length;

                if (maxUIButtons > maxMenus)
                    return maxUIButtons;

                return maxMenus;
            }
        }


        public virtual void DisableAllMenus()
        {
            foreach (var menu in Menus)
            {
                if (menu != null)
                    menu.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Selecting -1, which happens when a selected button is switched off, deactivates and
        /// closes every menu but keeps the previous CurrentMenu.
        /// </summary>
        public override void SetSelection(int index)
        {
            base.SetSelection(index);
            if (Menus == null)
                return;

            for (int i = 0; i < Menus.Length; ++i)
            {
                var targetMenu = Menus[i];
                if (targetMenu == null)
                    continue;

                // Null entries are skipped, so an empty slot still leaves the other menus hidden.
                targetMenu.gameObject.SetActive(i == SelectedIndex);
                MenuUtilitys.InterfaceFunctionCall(targetMenu, (i == SelectedIndex) ? MenuState.Open : MenuState.Close);
            }

            if (index >= 0 && index < Menus.Length)
                CurrentMenu = Menus[index];

            if (OnIndexChanged != null)
                OnIndexChanged.Invoke(index);

            // Runs after CurrentMenu is updated, so {CurrentName} shows the new menu; with index
            // -1, {Current} shows 0.
            SetPageText(index, PageExpressions);
        }

        public virtual void SetPageText(int index, PageExpressionInfo pageExpressionInfo)
        {
            if (pageExpressionInfo == null || pageExpressionInfo.PageText == null)
                return;

            // Placeholders: {Current} is the one-based index, so index 0 shows "1"; {Total} is
            // MaxSelection; {CurrentName} is the current menu's name, or empty while CurrentMenu
            // is still null.
            string expression = pageExpressionInfo.PageExpression.Replace("{Current}", (index + 1).ToString());
            expression = expression.Replace("{Total}", MaxSelection.ToString());
            expression = expression.Replace("{CurrentName}", CurrentMenu != null ? CurrentMenu.name : string.Empty);
            pageExpressionInfo.PageText.text = expression;
        }

        /// <summary>
        /// Each entry goes through the single-entry overload, which skips entries without a
        /// PageText.
        /// </summary>
        public virtual void SetPageText(int index, PageExpressionInfo[] pageExpressionInfo)
        {
            foreach (var page in pageExpressionInfo)
                SetPageText(index,page);
        }
    }
}
