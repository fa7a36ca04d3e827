using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Ads;
using WelbeVel.UI;

/// <summary>
/// Runs endless mode in the "Endless" scene: ever larger and stronger waves of enemies, the run's
/// kills, and one emergency repair per run when the player's tank is destroyed. Instance is null
/// outside endless mode.
/// </summary>
public class EndlessManager : MonoBehaviour
{
    [Serializable]
    public class WaveStats
    {
        public int Kills;
    }

    public static EndlessManager Instance { get; private set; }

    public TankType[] EnemyTypes;
    public Transform[] SpawnPoints;
    public int EnemiesFirstWave = 2;
    public int EnemiesPerWave = 1;
    public float StatsIncreasePerWave = 0.1f;
    public int AimbotFromWave = 5;

    public int CurrentWave { get; private set; }
    public WaveStats TotalWaveStats = new WaveStats();

    private int _enemiesLeft;
    private bool _reviveUsed;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void OnEnable()
    {
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
        EventManager.OnEmergencyRepairShip += EventManager_OnEmergencyRepairShip;
    }

    void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
        EventManager.OnEmergencyRepairShip -= EventManager_OnEmergencyRepairShip;
    }

    void Start()
    {
        LoadNextWave();
    }

    public void LoadNextWave()
    {
        CurrentWave++;
        _enemiesLeft = EnemiesFirstWave + EnemiesPerWave * (CurrentWave - 1);
        float statsModifier = 1 + StatsIncreasePerWave * (CurrentWave - 1);

        for (int i = 0; i < _enemiesLeft; i++)
        {
            Transform point = SpawnPoints[i % SpawnPoints.Length];
            TankType type = EnemyTypes[UnityEngine.Random.Range(0, EnemyTypes.Length)];
            GameObject tank = Instantiate(Singleton<Database>.Instance.GetEnemy(type).Prefab, point.position, point.rotation);
            tank.GetComponent<EndlessAI>().SetEnemy(type, statsModifier, CurrentWave >= AimbotFromWave);
        }

        EventManager.WaveStart(CurrentWave);
    }

    /// <summary>
    /// Offers the emergency repair once a run, while a rewarded video can be shown. True means the
    /// offer is open and the death waits for the player's answer.
    /// </summary>
    public bool CheckRevive()
    {
        if (_reviveUsed || VideoAdHandler.Instance == null || !VideoAdHandler.Instance.IsRewardedVideoAvailable())
            return false;

        _reviveUsed = true;
        MenuManager.Instance.OpenMenu("EmergencyRepair", true, true);
        return true;
    }

    void EventManager_OnEnemyKilled(Transform enemy)
    {
        TotalWaveStats.Kills++;
        _enemiesLeft--;
        if (_enemiesLeft == 0)
            EventManager.WaveClear(CurrentWave);
    }

    void EventManager_OnPlayerKilled()
    {
        EventManager.WaveFailed(CurrentWave);
    }

    void EventManager_OnEmergencyRepairShip()
    {
        PlayerHealth playerHealth = FindObjectOfType<PlayerHealth>();
        playerHealth.RecoverHealth(playerHealth.StartHealth);
    }
}
