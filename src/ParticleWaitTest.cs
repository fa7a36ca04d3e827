using System.Collections;
using PathologicalGames;
using UnityEngine;

public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;

	IEnumerator Start()
	{
		// Test loop: spawns emitters from the named pool at a fixed interval to check IsAlive and
		// timed despawn across reused instances.
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
		var prefab = particleSystemPrefab;
		var prefabXform = particleSystemPrefab.transform.position;
		var prefabRot = particleSystemPrefab.transform.rotation;
		while (true)
		{
			yield return new WaitForSeconds(spawnInterval);

			// Spawn a particle that waits forever
			var emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

			// Wait for the emitter to die
			while (emitter.IsAlive(true))
			{
				// Polls every 3 s until the emitter and its children finish.
				yield return new WaitForSeconds(3);
			}

			// Spawn another, wait for it to die, then despawn. This may trigger the 
			// bug scenario where IsAlive returns false due to the two emitters being
			// considered the same object in memory.
			var p = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			// Despawns after a 2 s delay, which the following wait matches.
			particlesPool.Despawn(p.transform, 2);

			// Wait for both to die
			yield return new WaitForSeconds(2);

			// Spawn once more, to make sure everything's working
			particlesPool.Spawn(prefab, prefabXform, prefabRot);
		}
	}
}
