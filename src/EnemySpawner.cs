/*
 * On Awake, instantiates the enemy prefab for its Type at the spawner's position and rotation,
 * then detaches it so it is not left a child of the spawner.
 */
using WelbeVel;
using UnityEngine;

public class EnemySpawner : MonoBehaviour {

    public TankType Type;
    private bool spawned;

    private void Awake()
    {
        var prefab = Singleton<Database>.Instance.GetEnemy(Type).Prefab;
        spawned = true;
        var tank = GameObject.Instantiate(prefab, transform.position, transform.rotation, transform);
        tank.transform.SetParent(null);
    }
}
