/*
 * Makes the attached Button open the MoreGamesManager singleton; RequireComponent guarantees the
 * Button that Awake looks up is present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.MoreGames
{
    [RequireComponent(typeof(Button))]
    public class MoreGamesUIButton : MonoBehaviour
    {
        protected Button UIButton;


        protected virtual void Awake()
        {
            UIButton = GetComponent<Button>();
            UIButton.onClick.AddListener(OnClick);
        }


        public void OnClick()
        {
            Singleton<MoreGamesManager>.Instance.Show();
        }
    }
}
