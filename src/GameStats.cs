/*
 * Collects statistics for a game run from EventManager events. Pickups are summed by type. Kills
 * of enemies and allies add the DestructionReward of ships whose data is EnemyShipData. The
 * registered player is kept so damage taken can be read from its Health. Awake publishes the
 * static Instance and subscribes, and OnDestroy unsubscribes.
 */
using UnityEngine;
using Logic;

public class GameStats : MonoBehaviour {
    [HideInInspector]
    public Player player;

    public static GameStats Instance;

    public float TotalPickedUpCash;
    public float TotalPickedUpGold;
    public int UnitsDestroyed;

    /// <summary>
    /// Returns start health minus current health, rounded. For example, 100 start and 62.4 current
    /// gives 38. Returns 0 when no player or no Health is found.
    /// </summary>
    public int DamageCost
    {
        get
        {
            if (player == null) return 0;
            var h = player.GetComponent<Health>();
            if (h != null) {
                return Mathf.RoundToInt(h.StartHealth - h.CurrentHealth);
            }
            return 0;
        }
    }

    private void Awake() {
        Instance = this;
        EventManager.OnPickup += OnPickup;
        EventManager.OnRegisterPlayer += RegisterPlayer;
        // Ally kills use the same counter, but they add a reward only when the ally's Data is
        // EnemyShipData.
        EventManager.OnEnemyKilled += OnEnemyKilledCounter;
        EventManager.OnAllyKilled += OnEnemyKilledCounter;
    }

    private void RegisterPlayer(Transform trans)
    {
        player = trans.GetComponent<Player>();
    }

    private void OnDestroy() {
        EventManager.OnPickup -= OnPickup;
        EventManager.OnEnemyKilled -= OnEnemyKilledCounter;
        EventManager.OnAllyKilled -= OnEnemyKilledCounter;
        EventManager.OnRegisterPlayer -= RegisterPlayer;
    }

    private void OnEnemyKilledCounter(Transform trans)
    {
        var characterShip = trans.GetComponent<CharacterShip>();
        if (characterShip != null && characterShip.Data is EnemyShipData)
        {
            var enemyData = (EnemyShipData)characterShip.Data;
            if (enemyData != null) {
                UnitsDestroyed += enemyData.DestructionReward;
            }
        }
    }

    /// <summary>
    /// Pickup types other than Gold and Cash are ignored.
    /// </summary>
    private void OnPickup(PickupType pickupType, float value) {
        switch (pickupType) {
            case PickupType.Gold:
                TotalPickedUpGold += value;
                break;
            case PickupType.Cash:
                TotalPickedUpCash += value;
                break;
        }
    }
}
