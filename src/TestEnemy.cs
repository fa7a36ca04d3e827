using UnityEngine;

/// <summary>
/// Test helper: setting killMe reports this enemy as killed once, then deactivates it.
/// </summary>
public class TestEnemy : MonoBehaviour {

	public bool killMe = false;
	// Update is called once per frame
	void Update () {
		if(killMe)
		{
			EventManager.EnemyKilled(transform);
			killMe = false;
			this.gameObject.SetActive(false);
		}
	}
}
