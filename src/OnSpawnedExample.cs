/*
 * Logs this object's name and its pool's name whenever a pool sends it the OnSpawned or
 * OnDespawned message.
 */
using PathologicalGames;
using UnityEngine;

public class OnSpawnedExample : MonoBehaviour 
{
	void OnSpawned(SpawnPool pool)
	{
		Debug.Log("OnSpawnedExample | OnSpawned running for '" + name + "' in pool '" + pool.poolName + "'.");
	}

	void OnDespawned(SpawnPool pool)
	{
		Debug.Log("OnSpawnedExample | OnDespawned unning for '" + name + "' in pool '" + pool.poolName + "'.");
	}
}
