/*
 * Shows a health bar and name for a boss enemy. Each enemy announced by
 * EventManager.OnRegisterEnemy is checked, and one marked IsBoss replaces the tracked boss and its
 * Health. Update then fills BossSlider from the ratio of current to starting health. It hides
 * HideObject while no boss is tracked or the bar is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossSliderUI : MonoBehaviour {

    public Text BossName;
    public GameObject HideObject;

    public Image BossSlider;
    protected Health _BossEnemyHealth;
    protected Enemy _BossEnemy;
    // Use this for initialization
    void Awake () {
        EventManager.OnRegisterEnemy += OnRegisterEnemy;
    }

    void OnDestroy()
    {
        EventManager.OnRegisterEnemy -= OnRegisterEnemy;
    }

    void OnRegisterEnemy(Transform trans)
    {
        Enemy enemy = trans.GetComponent<Enemy>();

        if (enemy != null && enemy.IsBoss)
        {
            _BossEnemyHealth = trans.GetComponent<Health>();
            _BossEnemy = enemy;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (BossSlider != null)
        {
            HideObject.gameObject.SetActive( _BossEnemyHealth != null );
            if (_BossEnemyHealth != null)
            {
                // Clamp01 keeps the fill between 0 and 1, e.g. 150 of 100 shows full.
                BossSlider.fillAmount = Mathf.Clamp01( _BossEnemyHealth.CurrentHealth / _BossEnemyHealth.StartHealth );
                BossName.text = "Enemy Boss: " + _BossEnemy.Data.UIFriendlyName;
                // This replaces the state set above, so a boss at zero health hides the bar.
                HideObject.SetActive(BossSlider.fillAmount > 0);
            } 
        }
	}
}
