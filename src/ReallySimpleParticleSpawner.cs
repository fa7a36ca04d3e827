/*
 * Spawns the particle prefab from the named pool at this object's position and rotation every
 * spawnInterval seconds for as long as it runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Really simple particlespawner that uses PoolManager.
/// </summary>
public class ReallySimpleParticleSpawner : MonoBehaviour
{
	public float spawnInterval = 1f;
	public string poolName;
	public ParticleSystem prefab;
	void Start() {
		StartCoroutine (ParticleSpawner ());
		}
		
	IEnumerator ParticleSpawner() {
				while ( true ) {
						PathologicalGames.PoolManager.Pools[poolName].Spawn(prefab, this.transform.position, transform.rotation);
						yield return new WaitForSeconds(spawnInterval);
				}
		}
}
