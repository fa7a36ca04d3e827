/*
 * Bridges EventManager spawn and recycle requests to two named object pools, one for projectiles
 * and one for ships. Handlers are attached in OnEnable and removed in OnDisable. Start caches both
 * pools, and each handler looks its pool up again if it is still unset, so a request that arrives
 * between OnEnable and Start is still served. Spawn handlers return the pooled instance as a
 * GameObject, and recycle handlers hand instances back to their pool.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnManager : MonoBehaviour
{
	SpawnPool projectilePool;
	SpawnPool ShipsPool;

	void OnEnable()
	{
		EventManager.OnRequestSpawnProjectile += EventManager_OnRequestSpawnProjectile;
		EventManager.OnDespawnProjectile += EventManager_OnDespawnProjectile;
		EventManager.OnRequestEnemy += EventManager_OnRequestEnemy;
		EventManager.OnShipRecycle += EventManager_OnEnemyRecycle;
	}

	void OnDisable(){

		EventManager.OnRequestSpawnProjectile -= EventManager_OnRequestSpawnProjectile;
		EventManager.OnDespawnProjectile -= EventManager_OnDespawnProjectile;
		EventManager.OnRequestEnemy -= EventManager_OnRequestEnemy;
		EventManager.OnShipRecycle -= EventManager_OnEnemyRecycle;
	}

	void Start()
	{
		projectilePool = PoolManager.Pools["Projectiles"];
		ShipsPool = PoolManager.Pools["Ships"];

	}
	
	GameObject EventManager_OnRequestEnemy (GameObject item)
	{
		if(ShipsPool == null)
			ShipsPool = PoolManager.Pools["Ships"];
		return ShipsPool.Spawn(item).gameObject;
	}

	void EventManager_OnEnemyRecycle (Transform item)
	{
		if(item == null) return;

		if(ShipsPool == null)
			ShipsPool = PoolManager.Pools["Ships"];
		
		if(ShipsPool != null)
		{
			// The ship is parented to this manager before Despawn, so a pooled ship leaves its
			// in-game hierarchy.
			item.SetParent(transform);
			ShipsPool.Despawn(item.transform);
		}

	}

	GameObject EventManager_OnRequestSpawnProjectile (GameObject item)
	{
		if(projectilePool == null)
			projectilePool = PoolManager.Pools["Projectiles"];
		return projectilePool.Spawn(item).gameObject;
	}
	
	void EventManager_OnDespawnProjectile (GameObject item)
	{
		if(projectilePool == null)
			projectilePool = PoolManager.Pools["Projectiles"];

		// The IsSpawned check means a second despawn of the same projectile, or a despawn of one
		// this pool did not spawn, does nothing.
		if(projectilePool != null && projectilePool.IsSpawned(item.transform))
			projectilePool.Despawn(item.transform);
	}



}
