/*
 * Applies the airstrike special damage, fetched once at Start, to the root Health of any collider
 * entering this trigger.
 */
using UnityEngine;

public class InstantKillTrigger : MonoBehaviour
{
	float damage;

	private void Start()
	{
		damage = EventManager.RequestSpecialDamage(SpecialType.Airstrike);
	}

	private void OnTriggerEnter(Collider col)
	{
		var health = col.transform.root.GetComponent<Health>();
		if (health != null)
		{
			health.Damage(damage);
		}
	}
}
