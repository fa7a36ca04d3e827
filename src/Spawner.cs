/*
 * Holds serialized spawn settings and spawn-point arrays for easy, normal and hard. On Awake it
 * branches on SpawnConditionType: None calls SpawnEnemyShips immediately, and any other value does
 * nothing.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Spawner : MonoBehaviour
{
    [SerializeField, HideInInspector]
    protected SpawnConditionType SpawnConditionType;

    [SerializeField, HideInInspector]
    protected SpawnType SpawnType;

    [SerializeField, HideInInspector]
    protected string SpawnTag;

    [SerializeField, HideInInspector]
    protected int SpawnIndex;

    [SerializeField]
    protected Transform[] EasySpawns, NormalSpawns, HardSpawns;

    private Transform[] _spawnedItems;
    /// <summary>
    /// Returns the array itself, not a copy, so callers share it with this component.
    /// </summary>
    public Transform[] SpawnedItems { get { return _spawnedItems; } }

    void Awake()
    {
        switch (SpawnConditionType)
        {
            case SpawnConditionType.None: 
                SpawnEnemyShips();
                    break;
            default:
                break;
        }
    }   
    
    void SpawnEnemyShips()
    {
        
    }
}
public enum SpawnConditionType
{
    None,
}
