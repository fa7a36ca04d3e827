/*
 * Registers this object's transform with EventManager as the player when it starts.
 */
using UnityEngine;

public class TestPlayer : MonoBehaviour {

	
	void Start () {
		EventManager.RegisterPlayer(transform);
	}
}
