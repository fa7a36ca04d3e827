/*
 * Lets otherwise unconnected components talk through static events, each paired with a static
 * method that raises it, since C# lets only the declaring class invoke an event. Every raiser
 * checks for subscribers first, so firing with none does nothing. Query-style raisers instead
 * return a fallback (null, 0 or 1), and one answers its callback itself. The events are static, so
 * subscriptions outlive any scene and keep subscribers referenced until they unsubscribe;
 * listeners must remove every handler they add.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;

/// <summary>
/// All members are static events, static methods or nested delegate types, so no instance is needed
/// to use any of them.
/// </summary>
public class EventManager {
    /// <summary>
    /// Parameterless delegate; inside this class the name Event refers to this delegate, not to
    /// UnityEngine.Event.
    /// </summary>
    public delegate void Event ();

    /// <summary>
    /// Void delegates taking one, two or three arguments, the shapes most events here use.
    /// </summary>
    public delegate void GenericDelegate<T>(T item);
    public delegate void GenericDoubleDelegate<T, Y>(T item1, Y item2);
    /// <summary>
    /// Takes nothing and returns a T, which suits queries such as RequestPlayer and
    /// RequestDifficulty.
    /// </summary>
    public delegate T GenericReturn<T>();
    public delegate void GenericTripleDelegate<T, Y, Z>(T item1, Y item2, Z item3);

    /// <summary>
    /// Takes and returns the same type; RequestSpawnProjectile, for instance, hands a GameObject in
    /// and gets a GameObject back.
    /// </summary>
    public delegate T ReturnDelegate<T>(T item);
    /// <summary>
    /// The first type parameter is the result and the second the argument, so
    /// ReturnDelegate&lt;float, SpecialType&gt; maps a SpecialType to a float.
    /// </summary>
    public delegate T ReturnDelegate<T, Y>(Y item);


    public static event GenericDelegate<float> OnSteeringInputChanged;  //Event for updating the vehicle steering input
    /// <summary>
    /// Values are forwarded, not stored, so a subscriber added later never sees earlier input; the
    /// same holds for every raiser below.
    /// </summary>
    public static void UpdateSteeringInput(float input) {
        if (OnSteeringInputChanged != null)
            OnSteeringInputChanged(input);
    }

    public static event GenericDelegate<float> OnThrottleInputChanged; //Event for updating the vehicle throttle input
    public static void UpdateThrottleInput(float input) {
        if (OnThrottleInputChanged != null)
            OnThrottleInputChanged(input);
    }

    public static event GenericDelegate<float> OnBrakeInputChanged;  //Event for updating the vehicle brake input
    public static void UpdateBrakeInput(float input) {
        if (OnBrakeInputChanged != null)
            OnBrakeInputChanged(input);
    }

    public static event Event OnFireInput;
    public static void FireInput() {
        if(OnFireInput != null)
            OnFireInput();
    }

    /// <summary>
    /// Has no raising method, so only code inside EventManager could invoke it; outside code can
    /// only add or remove handlers.
    /// </summary>
    public static event Event OnZoomInput;

    /// <summary>
    /// Set and Update raise separate events, so a listener on OnXAccelerationSet does not hear
    /// UpdateXAcceleration and vice versa.
    /// </summary>
    public static event GenericDelegate<float> OnXAccelerationSet;
    public static void SetXAcceleration(float input) {
        if(OnXAccelerationSet != null)
            OnXAccelerationSet(input);
    }

    public static event GenericDelegate<float> OnYAccelerationSet;
    public static void SetYAcceleration(float input) {
        if(OnYAccelerationSet != null)
            OnYAccelerationSet(input);
    }

    public static event GenericDelegate<float> OnXAccelerationChanged;
    public static void UpdateXAcceleration(float input) {
        if(OnXAccelerationChanged != null)
            OnXAccelerationChanged(input);
    }

    public static event GenericDelegate<float> OnYAccelerationChanged;
    public static void UpdateYAcceleration(float input) {
        if(OnYAccelerationChanged != null)
            OnYAccelerationChanged(input);
    }

    public static event GenericDelegate<Transform> OnRegisterPlayer;
    public static void RegisterPlayer(Transform tr) {
        if (OnRegisterPlayer != null)
            OnRegisterPlayer(tr);
    }

    public static event GenericReturn<Transform> OnRequestPlayer;
    /// <summary>
    /// With several subscribers all run, but only the last one's Transform is returned; with none
    /// the result is null, so callers must handle a missing player.
    /// </summary>
    public static Transform RequestPlayer() {
        if(OnRequestPlayer != null)
            return OnRequestPlayer();

        return null;
    }

    public static event GenericDelegate<Transform> OnRegisterEnemy;
    public static void RegisterEnemy(Transform tr) {
        if(OnRegisterEnemy != null)
            OnRegisterEnemy(tr);
    }

    public static event ReturnDelegate<Transform> OnRequestRandomEnemy;
    /// <summary>
    /// The Transform argument goes to the subscriber unchanged; null comes back when nobody
    /// listens.
    /// </summary>
    public static Transform RequestRandomEnemy(Transform tr) {
        if(OnRequestRandomEnemy != null)
            return OnRequestRandomEnemy(tr);

        return null;
    }

    public static event GenericDelegate<Transform> OnRegisterTargetEnemy;
    public static void RegisterTargetEnemy(Transform tr) {
        if(OnRegisterTargetEnemy != null)
            OnRegisterTargetEnemy(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterAlly;
    public static void RegisterAlly(Transform tr) {
        if(OnRegisterAlly != null)
            OnRegisterAlly(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterNavAgent;
    public static void RegisterNavAgent(Transform tr) {
        if(OnRegisterNavAgent != null)
            OnRegisterNavAgent(tr);
    }

    public static event GenericDelegate<Transform> OnRegisterDestination;
    /// <summary>
    /// Registering and unregistering raise different events, so a tracker must subscribe to both to
    /// keep its set of destinations in step.
    /// </summary>
    public static void RegisterDestination(Transform tr) {
        if(OnRegisterDestination != null)
            OnRegisterDestination(tr);
    }

    public static event GenericDelegate<Transform> OnUnregisterDestination;
    public static void UnregisterDestination(Transform tr) {
        if(OnUnregisterDestination != null)
            OnUnregisterDestination(tr);
    }

    public static event GenericDoubleDelegate<Transform, float> OnRegisterShipSize;
    public static void RegisterShipSize(Transform tr, float size) {
        if(OnRegisterShipSize != null)
            OnRegisterShipSize(tr, size);
    }

    public static event GenericDelegate<Action<Vector2>> OnRequestTargettingLocation;
    /// <summary>
    /// The callback is handed to the subscriber, which decides when or whether to call it; with no
    /// subscriber it is dropped and never runs.
    /// </summary>
    public static void RequestTargettingPosition(Action<Vector2> callback) {
        if(OnRequestTargettingLocation != null)
            OnRequestTargettingLocation(callback);
    }

    public static event GenericDelegate<Transform> OnTargetChanged;
    public static void TargetChanged(Transform target) {
        if (OnTargetChanged != null)
            OnTargetChanged(target);
    }

    public static event GenericDelegate<Transform> OnTargetLocked;
    public static void TargetLocked(Transform target) {
        if(OnTargetLocked != null)
            OnTargetLocked(target);
    }

    public static event GenericDelegate<bool> OnToggleTargeting;
    public static void ToggleTargeting(bool _toggle) {
        if (OnToggleTargeting != null)
            OnToggleTargeting(_toggle);
    }

    public static event GenericDelegate<Action<Transform>> OnRequestTarget;
    /// <summary>
    /// Same pattern as RequestTargettingPosition: without a subscriber the callback never runs.
    /// </summary>
    public static void RequestTarget(Action<Transform> callback) {
        if(OnRequestTarget != null)
            OnRequestTarget(callback);
    }

    public static event GenericDelegate<float> OnGunsFired;
    /// <summary>
    /// No range is enforced on the intensity; it reaches listeners exactly as given.
    /// </summary>
    public static void GunsFired(float intensity) {
        if(OnGunsFired != null)
            OnGunsFired(intensity);
    }

    public static event GenericDelegate<float> OnCameraYawChanged;
    public static void CameraYawChanged(float yaw) {
        if(OnCameraYawChanged != null)
            OnCameraYawChanged(yaw);
    }

    public static event GenericDelegate<float> OnCameraPitchChanged;
    public static void CameraPitchChanged(float pitch) {
        if(OnCameraPitchChanged != null)
            OnCameraPitchChanged(pitch);
    }

    public static event GenericDelegate<Vector2> OnAimPositionChanged;
    public static void AimPositionChanged(Vector2 pos) {
        if(OnAimPositionChanged != null)
            OnAimPositionChanged(pos);
    }

    public static event ReturnDelegate<GameObject> OnRequestSpawnProjectile;
    /// <summary>
    /// Null when nothing handles spawning, so callers must check the result before using it.
    /// </summary>
    public static GameObject RequestSpawnProjectile(GameObject projectile) {
        if(OnRequestSpawnProjectile != null)
            return OnRequestSpawnProjectile(projectile);

        return null;
    }

    public static event GenericDelegate<GameObject> OnDespawnProjectile;
    /// <summary>
    /// Counterpart of RequestSpawnProjectile; with no subscriber the object is left as it is.
    /// </summary>
    public static void DespawnProjectile(GameObject projectile) {
        if(OnDespawnProjectile != null)
            OnDespawnProjectile(projectile);
    }

    public static event GenericTripleDelegate<float, float, string> OnSetObjectiveTimeLimit;
    /// <summary>
    /// The triple delegate's parameters are generic, so the argument order here (limit, remaining,
    /// description) is the only contract listeners can rely on.
    /// </summary>
    public static void SetObjectiveTimeLimit(float timeLimit, float remainingTime, string objectiveDescription) {
        if(OnSetObjectiveTimeLimit != null)
            OnSetObjectiveTimeLimit(timeLimit, remainingTime, objectiveDescription);
    }

    public static event Event OnHideObjectiveTimeLimit;
    public static void HideObjectiveTimeLimit() {
        if(OnHideObjectiveTimeLimit != null)
            OnHideObjectiveTimeLimit();
    }

    public static event Event OnMissionComplete;
    public static void MissionComplete() {
        if(OnMissionComplete != null)
            OnMissionComplete();
    }

    public static event Event OnMissionFail;
    public static void MissionFail() {
        if(OnMissionFail != null)
            OnMissionFail();
    }

    public static event GenericDelegate<int> OnSetCampaign;
    public static void SetCampain(int value) {
        if(OnSetCampaign != null)
            OnSetCampaign(value);
    }

    public static event GenericDelegate<int> OnSetMission;
    public static void SetMission(int value) {
        if(OnSetMission != null)
            OnSetMission(value);
    }

    public static event GenericDelegate<int> OnSetSpecialMission;
    public static void SetSpecialMission(int value) {
        if(OnSetSpecialMission != null)
            OnSetSpecialMission(value);
    }

    public static event GenericDelegate<SharedInt> OnSetDifficulty;
    /// <summary>
    /// The int goes through SharedInt's conversion operator, so listeners receive a SharedInt
    /// rather than the raw number.
    /// </summary>
    public static void SetDifficulty(int value) {
        if(OnSetDifficulty != null)
            OnSetDifficulty((SharedInt) value);
    }

    public static event GenericReturn<float> OnRequestDifficulty;
    /// <summary>
    /// Unlike SetDifficulty, which sends a SharedInt, this query returns a float, so the two sides
    /// use different types.
    /// </summary>
    public static float RequestDifficulty() {
        if(OnRequestDifficulty != null)
            return OnRequestDifficulty();

        return 1;   //If there is no class tracking the difficulty, simply return 1 alwasy
    }

    public static event Event OnLoadNextMission;
    /// <summary>
    /// Flow signals like this one carry no data, and the raiser neither waits for nor learns the
    /// outcome of what listeners do.
    /// </summary>
    public static void LoadNextMission() {
        if(OnLoadNextMission != null)
            OnLoadNextMission();
    }

    public static event Event OnRestartMission;
    public static void RestartMission() {
        if(OnRestartMission != null)
            OnRestartMission();
    }

    public static event Event OnLoadMenu;
    public static void LoadMenu() {
        if(OnLoadMenu != null)
            OnLoadMenu();
    }

    public static event Event OnDifficultyCompleted;
    public static void DifficultyCompleted() {
        if(OnDifficultyCompleted != null)
            OnDifficultyCompleted();
    }

    public static event Event OnShowWinScreen;
    public static void ShowWinScreen() {
        if(OnShowWinScreen != null)
            OnShowWinScreen();
    }

    public static event Event OnShowFailScreen;
    public static void ShowFailScreen() {
        if(OnShowFailScreen != null)
            OnShowFailScreen();
    }

    public static event GenericDelegate<int> OnFactionChanged;
    public static void FactionChanged(int index) {
        if(OnFactionChanged != null)
            OnFactionChanged(index);
    }

    public static event GenericDelegate<float> OnPlayerHealthChanged;
    /// <summary>
    /// Whether the amount is a total or a change is decided by callers and listeners; it is passed
    /// through untouched.
    /// </summary>
    public static void PlayerHealthChanged(float amount) {
        if(OnPlayerHealthChanged != null)
            OnPlayerHealthChanged(amount);
    }

    public static event GenericDelegate<float> OnPlayerSpeedChanged;
    public static void PlayerSpeedChanged(float amount) {
        if(OnPlayerSpeedChanged != null)
            OnPlayerSpeedChanged(amount);
    }

    public static event GenericDelegate<Vector3> OnDropPickup;
    public static void DropPickup(Vector3 position) {
        if(OnDropPickup != null)
            OnDropPickup(position);
    }

    public static event GenericDoubleDelegate<PickupType, float> OnPickup;
    /// <summary>
    /// Type and value arrive together, so a listener can tell pickups apart without a separate
    /// event for each type.
    /// </summary>
    public static void Pickup(PickupType type, float value) {
        if(OnPickup != null)
            OnPickup(type, value);
    }

    public static event GenericDelegate<Action<SpecialType, int>> OnRequestSpecialAmount;
    /// <summary>
    /// Same callback pattern as RequestTargettingPosition: with no subscriber the action is never
    /// called.
    /// </summary>
    public static void RequestSpecialAmount(Action<SpecialType, int> action) {
        if(OnRequestSpecialAmount != null)
            OnRequestSpecialAmount(action);
    }

    public static event GenericDoubleDelegate<SpecialType, int> OnSpecialClick;
    /// <summary>
    /// Clicked and used are separate events with the same signature, so a listener for one does not
    /// hear the other.
    /// </summary>
    public static void SpecialClicked(SpecialType type, int amount) {
        if(OnSpecialClick != null)
            OnSpecialClick(type, amount);
    }

    public static event GenericDoubleDelegate<SpecialType, int> OnSpecialUsed;
    public static void SpecialUsed(SpecialType type, int amount) {
        if(OnSpecialUsed != null)
            OnSpecialUsed(type, amount);
    }

    public static event ReturnDelegate<float, SpecialType> OnRequestSpecialDamage;
    /// <summary>
    /// Returns 0 when nothing answers, so without a listener a special deals no damage.
    /// </summary>
    public static float RequestSpecialDamage(SpecialType type) {
        if(OnRequestSpecialDamage != null)
            return OnRequestSpecialDamage(type);

        return 0;
    }

    public static event ReturnDelegate<GameObject> OnRequestEnemy;
    /// <summary>
    /// Null when no subscriber provides an enemy; callers must check before use.
    /// </summary>
    public static GameObject RequestEnemy(GameObject enemy) {
        if(OnRequestEnemy != null)
            return OnRequestEnemy(enemy);

        return null;
    }

    public static event GenericDelegate<Transform> OnShipRecycle;
    public static void ShipRecycle(Transform ship) {
        if(OnShipRecycle != null)
            OnShipRecycle(ship);
    }

    public static event Event OnPlayerKilled;
    public static void PlayerKilled() {
        if(OnPlayerKilled != null)
            OnPlayerKilled();
    }

    public static event GenericDelegate<Transform> OnEnemyKilled;
    public static void EnemyKilled(Transform tr) {
        if(OnEnemyKilled != null)
            OnEnemyKilled(tr);
    }

    public static event GenericDelegate<Transform> OnAllyKilled;
    public static void AllyKilled(Transform tr) {
        if(OnAllyKilled != null)
            OnAllyKilled(tr);
    }

    public static event GenericDelegate<Transform> OnAgentKilled;
    public static void AgentKilled(Transform tr) {
        if (OnAgentKilled != null)
            OnAgentKilled(tr);
    }

    public static event GenericDelegate<int> OnWaveStart;
    /// <summary>
    /// The wave index is passed as given; start, clear and fail each raise their own event.
    /// </summary>
    public static void WaveStart(int index) {
        if(OnWaveStart != null)
            OnWaveStart(index);
    }

    public static event GenericDelegate<int> OnWaveClear;
    public static void WaveClear(int index) {
        if(OnWaveClear != null)
            OnWaveClear(index);
    }

    public static event GenericDelegate<int> OnWaveFailed;
    public static void WaveFailed(int index) {
        if(OnWaveFailed != null)
            OnWaveFailed(index);
    }

    public static event Event OnWaveClearAnimationFinished;
    public static void WaveClearAnimationFinished() {
        if(OnWaveClearAnimationFinished != null)
            OnWaveClearAnimationFinished();
    }

    public static event Event OnWaveFailAnimationFinished;
    public static void WaveFailAnimationFinished() {
        if(OnWaveFailAnimationFinished != null)
            OnWaveFailAnimationFinished();
    }

    public static event Event OnEmergencyRepairShip;
    public static void EmergencyRepairShip() {
        if(OnEmergencyRepairShip != null)
            OnEmergencyRepairShip();
    }

    public static event Event OnRestartEndless;
    public static void RestartEndless() {
        if(OnRestartEndless != null)
            OnRestartEndless();
    }

    public static event GenericDelegate<Action<int>> OnRequestRotateControlSetup;
    /// <summary>
    /// With no subscriber the callback is silently dropped, unlike GetMovementControl, which
    /// answers itself.
    /// </summary>
    public static void GetCameraControl(Action<int> callback) {
        if(OnRequestRotateControlSetup != null)
            OnRequestRotateControlSetup(callback);
    }

    public static event GenericDelegate<int> OnRotateControlSetupChanged;
    public static void SetCameraControl(int controls) {
        if(OnRotateControlSetupChanged != null)
            OnRotateControlSetupChanged(controls);
    }

    public static event GenericDelegate<Action<int>> OnMovementControlSetup;
    /// <summary>
    /// With subscribers the callback runs only if one of them calls it; without them it runs once
    /// from here.
    /// </summary>
    public static void GetMovementControl(Action<int> callback) {
        if(OnMovementControlSetup != null)
            OnMovementControlSetup(callback);
        else
            callback(1);    //If this environment does not support movement control, simply return the only movement control
    }

    public static event GenericDelegate<int> OnMovementSetupChanged;
    public static void SetMovementControl(int controls) {
        if(OnMovementSetupChanged != null)
            OnMovementSetupChanged(controls);
    }

}
