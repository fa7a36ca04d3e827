/*
 * Runs a defend-the-territory objective. Enemy tanks spawn at free spawn points under a weight
 * budget, and the mission fails if the territory triggers stay occupied longer than
 * EnemyOccupyTimelimit. Awake picks the spawn interval and weight cap from the difficulty and adds
 * a TriggerObject to each child of the spawn and territory parents. It also publishes the target
 * positions as a behavior-tree global. OnEnable subscribes to kill, objective-complete and trigger
 * events, and Update polls the occupation timer and spawning each frame. After the objective
 * completes, spawning and the timer stop, and the enable-game-objects condition is cleared once no
 * spawned weight remains.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefendTerritoryObjective : MonoBehaviour
{
    public GameObject EnemyTankPrefab;
    /// <summary>
    /// The AI component on the prefab asset itself. SpawnEnemy writes TankType here before each
    /// Instantiate, so the clone starts with that type.
    /// </summary>
    private EnemyTankAI prefabAI;
    [SerializeField]
    private EnemySpawnType[] EnemySpawns;
    /// <summary>
    /// Remembers the weight each spawned enemy added, so OnEnemyKilled subtracts exactly that
    /// amount.
    /// </summary>
    private class SpawnedEnemyData
    {
        public SpawnedEnemyData(Transform _enemyTransform, int _enemyWeight)
        {
            EnemyTransform = _enemyTransform;
            EnemyWeight = _enemyWeight;
        }

        public Transform EnemyTransform;
        public int EnemyWeight;
    }
    List<SpawnedEnemyData> spawnedEnemyData = new List<SpawnedEnemyData>(0);
    List<Transform> enemyTargetPositions = new List<Transform>(0);
    /// <summary>
    /// Gets one entry per enter event, so a transform that enters twice is listed twice;
    /// uniqueOccupyingEnemies keeps it once.
    /// </summary>
    List<Transform> allOccupyingEnemies = new List<Transform>(0);
    List<Transform> uniqueOccupyingEnemies = new List<Transform>(0);
    private const float SPAWN_TRIGGER_RADIUS = 8;
    private const string ENEMY_SPAWNER_TAG = "VehicleTrigger";
    private const string ENEMY_DETECTION_TAG = "EnemyDetection";
    /// <summary>
    /// Sum of the SpawnWeight of spawned enemies not yet killed. No spawn happens while it is at or
    /// above MaxWeight.
    /// </summary>
    private float currentWeight = 0;
    private const float SPAWN_RATE_EASY = 14;
    private const float SPAWN_RATE_NORMAL = 10;
    private const float SPAWN_RATE_HARD = 6;
    /// <summary>
    /// Overwritten in Awake for difficulties 0, 1 and 2. For any other difficulty it keeps its
    /// serialized value and enemySpawnRate stays 0.
    /// </summary>
    public int MaxWeight = 0;
    private const int MAX_WEIGHT_EASY = 3;
    private const int MAX_WEIGHT_NORMAL = 4;
    private const int MAX_WEIGHT_HARD = 5;
    private float enemySpawnRate = 0;
    /// <summary>
    /// Starts at 0, so the first spawn waits until Time.time reaches the spawn rate, for example 10
    /// seconds on normal.
    /// </summary>
    private float lastSpawnTime;
    /// <summary>
    /// Seconds the territory may stay occupied before the mission fails.
    /// </summary>
    public float EnemyOccupyTimelimit = 15;

    public Transform TerritoryTriggersParent;
    private TriggerObject[] territoryTriggers;
    public Transform SpawnLocationsParent;
    private SpawnPoint[] spawnLocations;
    public Transform EnemyTargetPositionsParent;
    private List<SpawnPoint> emptySpawnPoints;

    private bool territoryOccupied = false;
    /// <summary>
    /// Time.time when the territory last changed from empty to occupied.
    /// </summary>
    private float occupyStartTime;

    private string destroyText = "DESTROY";
    private string occupyingEnemiesText = "OCCUPYING ENEMIES";

    /// <summary>
    /// Cleared when the occupation limit runs out, which stops Update and UpdateTerritory from
    /// doing anything more.
    /// </summary>
    private bool active;

    /// <summary>
    /// Set by OnObjectiveComplete. From then on there is no spawning, no territory check and no
    /// timer update.
    /// </summary>
    private bool defendComplete = false;

    [Serializable]
    private class EnemySpawnType
    {
        public TankType EnemyTankType;
        public AIType aiType;
        /// <summary>
        /// An entry with weight 0 is never spawned, because UpdateSpawns only spawns after it has
        /// raised its chosen weight above 0.
        /// </summary>
        [Range(0, 4)]
        public int SpawnWeight = 1;
    }

    private class SpawnPoint
    {
        public SpawnPoint(Transform _spawnLocation)
        {
            SpawnLocation = _spawnLocation;
        }

        public Transform SpawnLocation;
        public TriggerObject SpawnTrigger;
    }

    void Awake()
    {
        int difficulty = LoadInScenes.Instance.Difficulty;
        switch (difficulty)
        {
            case 0:
                enemySpawnRate = SPAWN_RATE_EASY;
                MaxWeight = MAX_WEIGHT_EASY;
                break;
            case 1:
                enemySpawnRate = SPAWN_RATE_NORMAL;
                MaxWeight = MAX_WEIGHT_NORMAL;
                break;
            case 2:
                enemySpawnRate = SPAWN_RATE_HARD;
                MaxWeight = MAX_WEIGHT_HARD;
                break;
        }

        prefabAI = EnemyTankPrefab.GetComponent<EnemyTankAI>();

        // Each child of SpawnLocationsParent becomes a spawn point with a TriggerObject of radius
        // 8 on the VehicleTrigger layer. SpawnEnemy only uses points whose trigger reports empty.
        spawnLocations = new SpawnPoint[SpawnLocationsParent.childCount];
        for (int i = 0; i < spawnLocations.Length; i++)
        {
            spawnLocations[i] = new SpawnPoint(SpawnLocationsParent.GetChild(i));
            spawnLocations[i].SpawnTrigger = spawnLocations[i].SpawnLocation.gameObject.AddComponent<TriggerObject>();
            spawnLocations[i].SpawnTrigger.SetRadius(SPAWN_TRIGGER_RADIUS);
            spawnLocations[i].SpawnTrigger.SetLayer(LayerMask.NameToLayer(ENEMY_SPAWNER_TAG));
        }
                
        territoryTriggers = new TriggerObject[TerritoryTriggersParent.childCount];
        for (int i = 0; i < territoryTriggers.Length; i++)
        {
            // The territory counts as occupied while any of these EnemyDetection-layer triggers is
            // not empty.
            territoryTriggers[i] = TerritoryTriggersParent.GetChild(i).gameObject.AddComponent<TriggerObject>();
            territoryTriggers[i].SetLayer(LayerMask.NameToLayer(ENEMY_DETECTION_TAG));
        }

        enemyTargetPositions = new List<Transform>(0);
        for (int i = 0; i < EnemyTargetPositionsParent.childCount; i++)
        {
            enemyTargetPositions.Add(EnemyTargetPositionsParent.GetChild(i));
        }
        // Publishes the target transforms to Behavior Designer's global variables under the name
        // ObjectivePositions.
        GlobalVariables.Instance.SetVariable("ObjectivePositions", (SharedTransformList)enemyTargetPositions);

        active = true;
    }

    void OnEnable()
    {
        MissionEvents.OnObjectiveComplete += OnObjectiveComplete;

        // Rebuilding the weight on enable from enemies still present allows spawning to start
        // again within the cap. This does not clear spawnedEnemyData, so kills of enemies spawned
        // earlier still subtract their weight.
        spawnedEnemyData.RemoveAll(x => x.EnemyTransform == null);
        currentWeight = 0;
        for (int i = 0; i < spawnedEnemyData.Count; i++)
            currentWeight += spawnedEnemyData[i].EnemyWeight;
        EventManager.OnEnemyKilled += OnEnemyKilled;

        for (int i = 0; i < spawnLocations.Length; i++)
        {
            // A spawn point becoming empty triggers a spawn attempt, which still obeys the weight
            // cap and the interval.
            spawnLocations[i].SpawnTrigger.OnTriggerEmptyEvent += UpdateSpawns;
        }

        for (int i = 0; i < territoryTriggers.Length; i++)
        {
            // Both entering and emptying re-evaluate occupation. EnterTransform and ExitTrigger
            // keep the occupying-enemy lists current.
            territoryTriggers[i].OnTriggerEnterEvent += CheckTerritory;
            territoryTriggers[i].OnTriggerEmptyEvent += CheckTerritory;
            territoryTriggers[i].OnTransformEnterEvent += EnterTransform;
            territoryTriggers[i].OnTriggerExitEvent += ExitTrigger;
        }

        // Runs one spawn check immediately. It only spawns if the difficulty's spawn rate in seconds
        // has passed since the last spawn.
        UpdateSpawns();
    }

    void OnDisable()
    {
        // Removes exactly the handlers OnEnable added, so enabling again does not subscribe twice.
        MissionEvents.OnObjectiveComplete -= OnObjectiveComplete;

        EventManager.OnEnemyKilled -= OnEnemyKilled;

        for (int i = 0; i < spawnLocations.Length; i++)
        {
            spawnLocations[i].SpawnTrigger.OnTriggerEmptyEvent -= UpdateSpawns;
        }

        for (int i = 0; i < territoryTriggers.Length; i++)
        {
            territoryTriggers[i].OnTriggerEnterEvent -= CheckTerritory;
            territoryTriggers[i].OnTriggerEmptyEvent -= CheckTerritory;
            territoryTriggers[i].OnTransformEnterEvent -= EnterTransform;
            territoryTriggers[i].OnTriggerExitEvent -= ExitTrigger;
        }
    }

    void Start()
    {
        // Replaces the default texts with localized strings.
        destroyText = ScriptLocalization.Get("Objectives/Destroy Text");
        occupyingEnemiesText = ScriptLocalization.Get("Objectives/Occupying Enemies Text");
    }

    void Update()
    {
        // Polled every frame because the occupation time limit must be checked even when no
        // trigger event fires.
        if (active && !defendComplete)
        {
            UpdateTerritory();
            UpdateSpawns();
        }
    }

    private void OnObjectiveComplete()
    {
        // Setting the flag first stops CheckTerritory, UpdateTerritory and UpdateSpawns;
        // ExitTerritory then hides the timer.
        defendComplete = true;
        ExitTerritory();

        // With no spawned weight left, the condition is cleared after a one-second DOTween delay.
        // Otherwise OnEnemyKilled clears it when the last spawned enemy dies.
        if (currentWeight == 0)
            DOVirtual.DelayedCall(1, MissionEvents.ClearEnableGameObjectsCondition);
    }

    private void OnEnemyKilled(Transform enemy)
    {
        // Linear search for the killed transform. For a kill of an enemy this objective did not
        // spawn, index ends equal to Count and the kill is ignored.
        int index = 0;
        for (index = 0; index < spawnedEnemyData.Count; index++)
        {
            if (spawnedEnemyData[index].EnemyTransform == enemy)
                break;
        }
        if (index == spawnedEnemyData.Count)
            return;

        currentWeight -= spawnedEnemyData[index].EnemyWeight;
        spawnedEnemyData.RemoveAt(index);

        // If more than the spawn rate in seconds has passed since the last spawn, a kill restarts
        // the spawn interval. This stops a replacement from appearing on the same frame as the
        // kill.
        if (Time.time - lastSpawnTime > enemySpawnRate)
            lastSpawnTime = Time.time;

        if (defendComplete && currentWeight == 0)
            MissionEvents.ClearEnableGameObjectsCondition();
    }

    private void CheckTerritory()
    {
        if (defendComplete)
            return;

        // Occupied if at least one territory trigger is not empty.
        bool entered = false;
        for (int i = 0; i < territoryTriggers.Length; i++)
        {
            if (territoryTriggers[i].IsEmpty == false)
                entered = true;
        }
        // Only transitions act. Entering starts the timer, so further enter events while occupied
        // do not restart it.
        if (entered && !territoryOccupied)
        {
            EnterTerritory();
        }
        else if (entered == false && territoryOccupied)
        {
            ExitTerritory();
        }
        UpdateTerritory();
    }

    private void EnterTerritory()
    {
        occupyStartTime = Time.time;
        territoryOccupied = true;
    }

    private void ExitTerritory()
    {
        EventManager.HideObjectiveTimeLimit();
        territoryOccupied = false;
    }

    private void UpdateTerritory()
    {
        if (defendComplete == false && active && territoryOccupied)
        {
            // Example with the default limit of 15: occupied at Time.time 100, the display shows 9
            // seconds left at 106. At 115.1 the elapsed 15.1 exceeds 15, so the mission fails and
            // active turns false, which stops further calls.
            if (Time.time - occupyStartTime > EnemyOccupyTimelimit)
            {
                MissionEvents.ExternalFailMission();
                active = false;
            }
            else
            {
                EventManager.SetObjectiveTimeLimit(EnemyOccupyTimelimit, EnemyOccupyTimelimit - (Time.time - occupyStartTime), 
                    "DESTROY " + uniqueOccupyingEnemies.Count + "/" + uniqueOccupyingEnemies.Count + " OCCUPYING ENEMIES");
            }
        }
    }

    private void UpdateSpawns()
    {
        if (defendComplete)
            return;
        if (currentWeight >= MaxWeight)
            return;
        // Spawns are spaced at least the difficulty's spawn rate (14, 10 or 6 seconds) apart.
        if (Time.time - lastSpawnTime < enemySpawnRate)
            return;

        // Chooses the largest SpawnWeight that still fits the remaining budget and collects every
        // entry with that weight. Example: MaxWeight 4 with currentWeight 1 leaves 3. With weights
        // [1, 3, 4, 3], index 0 is taken first, index 1 replaces it with maximum 3, weight 4 is
        // skipped as too large, and index 3 ties. The choice is then between indexes 1 and 3.
        int maxWeight = 0;
        List<int> enemyIndexes = new List<int>(0);
        bool changedMaxWeight = false;
        for (int i = 0; i < EnemySpawns.Length; i++)
        {
            if (maxWeight == EnemySpawns[i].SpawnWeight && EnemySpawns[i].SpawnWeight <= MaxWeight - currentWeight)
            {
                enemyIndexes.Add(i);
            }
            else if (maxWeight < EnemySpawns[i].SpawnWeight && EnemySpawns[i].SpawnWeight <= MaxWeight - currentWeight)
            {
                enemyIndexes = new List<int>(0);
                maxWeight = EnemySpawns[i].SpawnWeight;
                enemyIndexes.Add(i);
                changedMaxWeight = true;
            }
        }

        // After a successful spawn the method calls itself again. SpawnEnemy has just set
        // lastSpawnTime, so with a positive spawn rate the interval check ends that call. If no
        // spawn point was empty, nothing repeats.
        if (changedMaxWeight)
            if (SpawnEnemy(enemyIndexes))
                UpdateSpawns();
    }

    private void EnterTransform(Transform transform)
    {
        allOccupyingEnemies.Add(transform);

        if (!uniqueOccupyingEnemies.Contains(transform))
            uniqueOccupyingEnemies.Add(transform);
    }

    private void ExitTrigger()
    {
        Health healthComp;
        // Walks backwards so RemoveAt does not skip the next entry. Entries whose object was
        // destroyed, or whose Health reports not alive, are dropped from both lists.
        for (int i = uniqueOccupyingEnemies.Count-1; i >= 0; i--)
        {
            if (uniqueOccupyingEnemies[i] == null)
            {
                // The lambda reads uniqueOccupyingEnemies[i] before RemoveAt runs, so it matches
                // the entry being removed.
                allOccupyingEnemies.RemoveAll(x => uniqueOccupyingEnemies[i] == x);
                uniqueOccupyingEnemies.RemoveAt(i);
            }
            else
            {
                healthComp = uniqueOccupyingEnemies[i].GetComponent<Health>();
                if (healthComp != null && healthComp.IsAlive() == false)
                {
                    allOccupyingEnemies.RemoveAll(x => uniqueOccupyingEnemies[i] == x);
                    uniqueOccupyingEnemies.RemoveAt(i);
                }
            }
        }
    }

    private bool SpawnEnemy(List<int> enemyIndexes)
    {
        // Rebuilt on each call from the triggers' current state. If none is empty, nothing spawns
        // and the false result ends the spawn recursion.
        emptySpawnPoints = new List<SpawnPoint>();
        for (int i = 0; i < spawnLocations.Length; i++)
        {
            if (spawnLocations[i].SpawnTrigger.IsEmpty)
                emptySpawnPoints.Add(spawnLocations[i]);
        }
        if (emptySpawnPoints.Count == 0)
            return false;

        // The spawn point and the enemy entry are picked at random, independently of each other.
        int spawnIndex = UnityEngine.Random.Range(0, emptySpawnPoints.Count);
        int enemyIndex = UnityEngine.Random.Range(0, enemyIndexes.Count);

        prefabAI.TankType = EnemySpawns[enemyIndexes[enemyIndex]].EnemyTankType;
        // Instantiated as a child of the spawn point and then detached, keeping the world position
        // and rotation.
        GameObject spawn = Instantiate(EnemyTankPrefab, emptySpawnPoints[spawnIndex].SpawnLocation.position,
            emptySpawnPoints[spawnIndex].SpawnLocation.rotation, emptySpawnPoints[spawnIndex].SpawnLocation);
        spawn.transform.SetParent(null);

        spawnedEnemyData.Add(new SpawnedEnemyData(spawn.transform, EnemySpawns[enemyIndexes[enemyIndex]].SpawnWeight));
        currentWeight += EnemySpawns[enemyIndexes[enemyIndex]].SpawnWeight;

        // Marked occupied at once, so an immediate repeat call does not pick the same point before
        // its trigger reports the new tank.
        emptySpawnPoints[spawnIndex].SpawnTrigger.IsEmpty = false;

        spawn.GetComponent<SetAI>().aiType = EnemySpawns[enemyIndexes[enemyIndex]].aiType;

        // The speed is passed one frame later, after the new object's own Start has run.
        StartCoroutine(OverrideEnemySpeed(spawn));

        // Restarts the spawn interval from this spawn.
        lastSpawnTime = Time.time;

        return true;
    }

    private IEnumerator OverrideEnemySpeed(GameObject spawn)
    {
        yield return null;
        spawn.GetComponent<SetVehicleStats>().PassVehicleSpeed(0);
    }
}
