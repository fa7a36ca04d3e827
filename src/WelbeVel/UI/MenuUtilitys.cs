using UnityEngine;

namespace WelbeVel.UI
{
    public static class MenuUtilitys
    {
        /// <summary>
        /// Tells every IMenuStateHandler on the menu object that the menu opened or closed; it also
        /// reaches a menu that was just deactivated.
        /// </summary>
        public static void InterfaceFunctionCall(RectTransform menu, MenuState state)
        {
            foreach (IMenuStateHandler handler in menu.GetComponents<IMenuStateHandler>())
            {
                handler.OnMenuState(state);
            }
        }
    }
}
