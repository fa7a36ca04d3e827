/*
 * Spawns the player prefab at this object's position and rotation during Awake and registers it
 * with the event bus.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {

    public GameObject PlayerPrefab;

    bool playerSpawned;

	// Use this for initialization
	void Awake () {
		playerSpawned = true;

        var player = Instantiate(PlayerPrefab, transform.position, transform.rotation, transform);
        EventManager.RegisterPlayer(player.transform);

        // The instance is created under the spawner to take its pose, then detached so it no
        // longer follows the spawner.
        player.transform.SetParent(null);
    }

   
}
