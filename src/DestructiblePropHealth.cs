/*
 * Swaps a prop from its intact model to its destroyed model when its health runs out, plays the
 * particle effects under it, and reports it as a killed enemy so kill-counting objectives see it.
 */
using UnityEngine;

public class DestructiblePropHealth : Health {
	public GameObject PropAlive;
	public GameObject PropDestroyed;
	private ParticleSystem[] destroyFX;
	
	protected override void Death ()
	{
		base.Death();
		
		if (PropAlive != null)
			PropAlive.SetActive (false);
		
		if (PropDestroyed != null)
			PropDestroyed.SetActive (true);

		// destroyFX is filled only in ResetHealth, which must run before Death.
		for (int i = 0; i < destroyFX.Length; i++)
		{
			destroyFX[i].Play();
		}

		EventManager.EnemyKilled (transform);
	}
	
	protected override void Start ()
	{
		base.Start();
	}

	public override void ResetHealth()
	{
		base.ResetHealth();
		if (PropAlive != null)
			PropAlive.SetActive (true);
		
		if (PropDestroyed != null)
			PropDestroyed.SetActive (false);

		// Inactive ones included, so the hidden destroyed model's particle systems are collected.
		destroyFX = GetComponentsInChildren<ParticleSystem>(true);
	}
}
