/*
 * Loops forever with two-second pauses. It instantiates a spawn pool, then destroys that pool by
 * name and instantiates another in the same step, then destroys all pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class DeleteAndCreateInSameFrame : MonoBehaviour
{
    public SpawnPool poolPrefab;

    void Start()
    {
        StartCoroutine(DoIt());
    }

    IEnumerator DoIt()
    {
        while (true)
        {
            SpawnPool pool = Instantiate(poolPrefab);
            yield return new WaitForSeconds(2);
            PoolManager.Pools.Destroy(pool.poolName);
            Instantiate(poolPrefab);
            yield return new WaitForSeconds(2);
            PoolManager.Pools.DestroyAll();
        }
    }
}
