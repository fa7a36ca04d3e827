/*
 * Draws game entities on a radar by reacting to EventManager broadcasts. Register events hand the
 * transform and its blip prefab or image to SetEntitiy, and kill or unregister events pass it to
 * RemoveEntity. Player registration stores the player and calls Initialize. Camera yaw events
 * update a cached angle that GetPlayerRotation returns. Subscriptions exist only between OnEnable
 * and OnDisable.
 */
#region

using UnityEngine;
using UnityEngine.UI;
using Logic;

#endregion

public class GameRadar : Radar {
    //stored yaw for rotation
    private float yaw;
    public Image TargetSprite;
    /// <summary>
    /// RectTransform of TargetSprite, cached in OnEnable so a promoted blip can copy its size.
    /// </summary>
    private RectTransform target;

    /// <summary>
    /// TargetSprite must be assigned, or the GetComponent call at the end of this method throws.
    /// </summary>
    private void OnEnable() {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
        EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
        EventManager.OnRegisterTargetEnemy += EventManager_OnRegisterTargetEnemy;
        EventManager.OnAllyKilled += EventManager_OnAllyKilled;
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnRegisterDestination += EventManager_OnRegisterDestination;
        EventManager.OnUnregisterDestination += EventManager_OnUnregisterDestination;
        EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        target = TargetSprite.GetComponent<RectTransform>();
    }


    /// <summary>
    /// Removes each handler added in OnEnable, so a disabled radar gets no callbacks.
    /// </summary>
    private void OnDisable() {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
        EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
        EventManager.OnRegisterTargetEnemy -= EventManager_OnRegisterTargetEnemy;
        EventManager.OnAllyKilled -= EventManager_OnAllyKilled;
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnRegisterDestination -= EventManager_OnRegisterDestination;
        EventManager.OnUnregisterDestination -= EventManager_OnUnregisterDestination;
        EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
    }

    /// <summary>
    /// When a blip already exists for this transform, its sprite and size are swapped in place
    /// instead of adding a second blip. Otherwise a new entry is created with the TargetSprite
    /// image.
    /// </summary>
    private void EventManager_OnRegisterTargetEnemy(Transform item) {
        var b = Blips.Find(x => x.target == item);
        if (b != null) {
            b.image.sprite = TargetSprite.sprite;
            b.image.GetComponent<RectTransform>().sizeDelta = target.sizeDelta;
        } else {
            SetEntitiy(item, TargetSprite);
        }
    }

    private void EventManager_OnRegisterAlly(Transform item) {
        SetEntitiy(item, AllyPrefab);
    }

    private void EventManager_OnAllyKilled(Transform item) {
        RemoveEntity(item);
    }

    private void EventManager_OnRegisterDestination(Transform item) {
        SetEntitiy(item, DestinationPrefab);
    }

    private void EventManager_OnUnregisterDestination(Transform item) {
        RemoveEntity(item);
    }

    /// <summary>
    /// The player must be stored before Initialize runs, so the base setup sees the registered
    /// transform.
    /// </summary>
    private void EventManager_OnRegisterPlayer(Transform item) {
        player = item;
        Initialize();
    }

    private void EventManager_OnRegisterEnemy(Transform item) {
        SetEntitiy(item, EnemyPrefab);
    }

    private void EventManager_OnEnemyKilled(Transform item) {
        RemoveEntity(item);
    }

    private void EventManager_OnCameraYawChanged(float item) {
        yaw = item;
    }

    /// <summary>
    /// Returns the camera yaw instead of reading the player's own transform.
    /// </summary>
    protected override float GetPlayerRotation() {
        return yaw;
    }
}
