using UnityEngine;

namespace WelbeVel.MoreGames
{
    /// <summary>
    /// Opens the studio's "more games" panel.
    /// </summary>
    public class MoreGamesManager : Singleton<MoreGamesManager>
    {
        public GameObject MoreGamesPanel;

        public void Show()
        {
            MoreGamesPanel.SetActive(true);
        }
    }
}
