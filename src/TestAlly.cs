using UnityEngine;

/// <summary>
/// Test helper: setting killMe reports this ally as killed once, then deactivates it.
/// </summary>
public class TestAlly : MonoBehaviour
{

    public bool killMe = false;

    // Update is called once per frame
    void Update()
    {
        if (killMe)
        {
            EventManager.AllyKilled(transform);
            // Cleared before deactivation so a re-enabled object does not report again.
            killMe = false;
            this.gameObject.SetActive(false);
        }
    }
}
