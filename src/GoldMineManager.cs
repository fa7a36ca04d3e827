/*
 * Switches between two tabs. The mine tab is shown on Awake, and each button shows its own tab
 * while hiding the other.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

#endregion

public class GoldMineManager : MonoBehaviour
{
    #region Buttons

    [Header("Buttons")] [SerializeField] private UIButton btMine;
    [SerializeField] private UIButton btReward;

    #endregion

    #region Objects

    [Header("Objects")] [SerializeField] private GameObject tabMine;
    [SerializeField] private GameObject tabReward;

    #endregion


    #region Unity Method

    /// <summary>
    /// Both buttons must be assigned, or adding the listeners throws. The mine tab is shown first.
    /// </summary>
    private void Awake()
    {
        this.btMine.onClick.AddListener(() => this.onClickBtMine());
        this.btReward.onClick.AddListener(() => this.onClickBtReward());

        this.setGameobjectState(this.tabMine, true);
        this.setGameobjectState(this.tabReward, false);
    }

	#endregion

	#region mine go to reward

	void onClickBtMine()
    {
        this.setGameobjectState(this.tabMine, true);
        this.setGameobjectState(this.tabReward, false);
    }


    private void onClickBtReward()
    {
        this.setGameobjectState(this.tabMine, false);
        this.setGameobjectState(this.tabReward, true);
    }

    /// <summary>
    /// A missing tab reference is skipped instead of throwing.
    /// </summary>
    private void setGameobjectState(GameObject obj, bool state)
    {
        if (obj != null)
            obj.SetActive(state);
    }

    #endregion
}
