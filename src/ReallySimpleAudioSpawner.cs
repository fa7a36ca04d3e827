/*
 * Plays pooled audio from the pool on this object. One loop spawns the prefab at this position
 * every spawnInterval with a random pitch. An optional music sequence spawns the music prefab
 * three times, despawning or stopping each after two seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Really simple audiospawner.
/// </summary>
public class ReallySimpleAudioSpawner : MonoBehaviour
{
	public float spawnInterval = 2f;
	public AudioSource prefab;
	public AudioSource musicPrefab;
	PathologicalGames.SpawnPool pool;

	void Start()
	{
		pool = GetComponent<PathologicalGames.SpawnPool>() as PathologicalGames.SpawnPool;
		StartCoroutine(Spawner());
		if(musicPrefab!=null)
			StartCoroutine(MusicSpawner());
	}
	
	IEnumerator MusicSpawner() {
				var music = pool.Spawn(musicPrefab);
				yield return new WaitForSeconds(2f);
				pool.Despawn(music.transform);
				yield return new WaitForSeconds(1f);
				music = pool.Spawn(musicPrefab);
				yield return new WaitForSeconds(2f);
				music.Stop();
				yield return new WaitForSeconds(1f);
				music = pool.Spawn(musicPrefab);
				yield return new WaitForSeconds(2f);
				music.Stop();
		}
		
	IEnumerator Spawner() {
 
				while ( true ) {
						var part1 = pool.Spawn(prefab, transform.position, transform.rotation) as AudioSource;
						// Each spawn gets a pitch between 0.7 and 1.4.
						part1.pitch = Random.Range(0.7f,1.4f);
 
						yield return new WaitForSeconds(spawnInterval);
				}
		}
}
