using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    /// <summary>
    /// Opens and closes the menus in Menus by object name and shows the message box. A menu left
    /// open under a new one, or remembered, becomes current again when the menu above it closes.
    /// </summary>
    public class MenuManager : Singleton<MenuManager>
    {
        public RectTransform[] Menus;

        [Header("Message Box")]
        public RectTransform MessageBoxRect;
        public Text MessageTitle;
        public Text MessageText;
        public UIButton OkayButton;
        public UIButton YesButton;
        public UIButton NoButton;

        public event Action<MenuInfo> OnMenuChanged;

        protected static string _sceneMenu;
        protected static string _sceneMenuScene;
        protected static Action _onSceneMenuOpened;

        protected MenuInfo _currentMenu;
        protected List<MenuInfo> _previousMenus = new List<MenuInfo>();

        protected Action _onYes;
        protected Action _onNo;

        /// <summary>
        /// The menu opens when the MenuManager of sceneName starts, after that scene has loaded.
        /// </summary>
        public static void OpenMenuInScene(string menuName, string sceneName, Action onOpened)
        {
            _sceneMenu = menuName;
            _sceneMenuScene = sceneName;
            _onSceneMenuOpened = onOpened;
        }

        protected override void Ini()
        {
            OkayButton.onClick.AddListener(OnYes);
            YesButton.onClick.AddListener(OnYes);
            NoButton.onClick.AddListener(OnNo);
        }

        protected virtual void Start()
        {
            if (_sceneMenu != null && SceneManager.GetSceneByName(_sceneMenuScene).isLoaded)
            {
                Action onOpened = _onSceneMenuOpened;
                OpenMenu(_sceneMenu);
                _sceneMenu = null;
                _onSceneMenuOpened = null;

                if (onOpened != null)
                    onOpened();
            }
        }

        /// <summary>
        /// keepCurrentOpen opens the menu on top of the current one; remember closes the current
        /// one but reopens it when this menu closes. With neither, the current menu is closed.
        /// </summary>
        public MenuInfo OpenMenu(string menuName, bool keepCurrentOpen = false, bool remember = false)
        {
            MenuInfo info = new MenuInfo { MenuRect = Array.Find(Menus, m => m != null && m.name == menuName) };
            if (info.MenuRect == null)
                return info;

            if (_currentMenu != null)
            {
                if (_currentMenu.MenuRect == info.MenuRect)
                    return _currentMenu;

                if (keepCurrentOpen || remember)
                    _previousMenus.Add(_currentMenu);

                if (!keepCurrentOpen)
                    SetMenuActive(_currentMenu.MenuRect, false);
            }

            SetMenuActive(info.MenuRect, true);
            SetCurrentMenu(info);
            return info;
        }

        public void CloseMenu(string menuName)
        {
            if (_currentMenu != null && _currentMenu.MenuRect.name == menuName)
            {
                CloseCurrentMenu(true);
                return;
            }

            RectTransform menu = Array.Find(Menus, m => m != null && m.name == menuName);
            if (menu == null)
                return;

            _previousMenus.RemoveAll(m => m.MenuRect == menu);
            SetMenuActive(menu, false);
        }

        /// <summary>
        /// openPrevious reopens the menu below the current one; otherwise no menu is current after
        /// this and the remembered menus are forgotten.
        /// </summary>
        public void CloseCurrentMenu(bool openPrevious)
        {
            if (_currentMenu == null)
                return;

            SetMenuActive(_currentMenu.MenuRect, false);

            MenuInfo previous = null;
            if (openPrevious && _previousMenus.Count > 0)
            {
                previous = _previousMenus[_previousMenus.Count - 1];
                _previousMenus.RemoveAt(_previousMenus.Count - 1);
                SetMenuActive(previous.MenuRect, true);
            }
            else if (!openPrevious)
            {
                _previousMenus.Clear();
            }

            SetCurrentMenu(previous);
        }

        /// <summary>
        /// Okay and Yes answer with onYes, No with onNo; the box closes before the answer runs.
        /// </summary>
        public void MessageBox(string text, string title, MessageType type, Action onYes = null, Action onNo = null)
        {
            MessageText.text = text;
            MessageTitle.text = title;

            OkayButton.gameObject.SetActive(type == MessageType.Okay);
            YesButton.gameObject.SetActive(type == MessageType.YesNo);
            NoButton.gameObject.SetActive(type == MessageType.YesNo);

            _onYes = onYes;
            _onNo = onNo;

            MessageBoxRect.gameObject.SetActive(true);
        }

        protected void OnYes()
        {
            Answer(_onYes);
        }

        protected void OnNo()
        {
            Answer(_onNo);
        }

        protected void Answer(Action answer)
        {
            MessageBoxRect.gameObject.SetActive(false);
            _onYes = null;
            _onNo = null;

            if (answer != null)
                answer();
        }

        protected void SetMenuActive(RectTransform menu, bool active)
        {
            menu.gameObject.SetActive(active);
            MenuUtilitys.InterfaceFunctionCall(menu, active ? MenuState.Open : MenuState.Close);
        }

        protected void SetCurrentMenu(MenuInfo info)
        {
            _currentMenu = info;

            if (OnMenuChanged != null)
                OnMenuChanged(info);
        }
    }
}
