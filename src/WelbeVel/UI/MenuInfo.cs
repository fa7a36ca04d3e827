using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// A menu opened through MenuManager; MenuRect is null when no menu has the name.
    /// </summary>
    public class MenuInfo
    {
        public RectTransform MenuRect;
    }
}
