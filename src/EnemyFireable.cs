/*
 * Fires an enemy ship's guns when its BehaviorEventListener raises OnShipAttack, turning every gun
 * toward the aim point. Against the player on any difficulty but Normal, it aims ahead of the
 * player using the player's speed and facing; otherwise it aims at the target's position. On Hard
 * and Veteran it subscribes to player registration to learn the player, and falls back to a tag
 * search when none is known. The lock, rotate and hit checks return true only if every gun
 * succeeds.
 */
using System;
using WelbeVel;
using UnityEngine;
using DG.Tweening;
using WelbeVel.Utility;
using Random = UnityEngine.Random;

public class EnemyFireable : Fireable {

    /// <summary>
    /// At -10, projectTime + 1 is below any Time.time from zero up, so the check in
    /// GetProjectedPosition does not hold the projection back.
    /// </summary>
    private float projectTime = -10f;
    /// <summary>
    /// Zero means no projection has been made yet.
    /// </summary>
    private Vector3 projectedPosition = Vector3.zero;
    public BehaviorEventListener BehaviorAgent;
    private DifficultyType difficulty;
    private Player player;

    private void OnEnable()
    {
        if (!BehaviorAgent) {
            BehaviorAgent = GetComponentInChildren<BehaviorEventListener>();
        }
        if (BehaviorAgent != null) {
            BehaviorAgent.OnShipAttack += FireCommand;
        } else {
            Debug.LogError("Behaviour agent cannot be found!");
        }

        // The scene difficulty replaces the stored one only when its enum value is higher, so a
        // harder value set earlier through SetDifficulty is kept.
        var diff = (DifficultyType)Singleton<LoadInScenes>.Instance.Difficulty;
        if (diff > this.difficulty) {
            this.difficulty = diff;
        }
        switch (this.difficulty) {
            case DifficultyType.Hard:
            case DifficultyType.Veteran:
                EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
                break;
        }
    }

    private void OnDisable()
    {
        BehaviorAgent.OnShipAttack -= FireCommand;
        switch (this.difficulty) {
            case DifficultyType.Hard:
            case DifficultyType.Veteran:
                EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
                break;
        }
    }

    /// <summary>
    /// The player-registration subscription is decided in OnEnable, so a value set afterwards
    /// changes the prediction but not that subscription.
    /// </summary>
    public void SetDifficulty(DifficultyType type)
    {
        this.difficulty = type;
    }

    protected override void Start()
    {
        base.Start();
    }

    private void EventManager_OnRegisterPlayer(Transform item)
    {
        player = item.GetComponent<Player>();
    }

    protected override GameObject SpawnProjectile()
    {
        var go = EventManager.RequestSpawnProjectile(shell);
        // Projectiles go to the EnemyFire layer.
        SetLayer(go);
        return go;
    }

    protected override void SetLayer(GameObject go)
    {
        go.SetLayerRecursively(LayerMask.NameToLayer("EnemyFire"));
    }

    private void FireCommand(Transform target)
    {
        if (target.CompareTag("Player")) {
            // Called only to refresh projectedPosition; the returned value is not used.
            GetProjectedPosition(difficulty);
        }
        // A zero projection falls back to the target's position. The projection is only used
        // when the target is the player.
        OnFireCommand(target.CompareTag("Player") && projectedPosition != Vector3.zero ? projectedPosition : target.position);
    }

    private Vector3 GetProjectedPosition(DifficultyType type)
    {
        // The projection is worked out again at most once a second; Normal never projects.
        if (type == DifficultyType.Normal || projectTime + 1.0f > Time.time) {
            return projectedPosition;
        }
        // Falls back to a tag search when no registration event has supplied the player, as on
        // Normal and Elite paths that never subscribe.
        if (player == null) {
            var playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject != null) {
                player = playerObject.GetComponent<Player>();
            }
        }
        if (player == null) {
            return projectedPosition;
        }
        var fwd = player.transform.forward;
        var spd = player.Controller.speed;
        var distance = Vector3.Distance(player.transform.position, transform.position);
        var projectileSpeed = 150f;
        // Example: at 300 units with a shell speed of 150 this gives 2 seconds; at player speed
        // 20, the aim point is 20 × 2 × 1.5 = 60 units ahead along the player's forward.
        var time = distance / projectileSpeed;
        projectedPosition = player.transform.position + spd * time * 1.5f * fwd;
        return projectedPosition;
    }

    protected override void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        // The base call receives only the position, so target and noSpread are not passed on.
        base.OnFireCommand(targetPosition);
        // Only the yaw toward the aim point is used, and each gun gets the same angle.
        var angle = Quaternion.LookRotation(targetPosition - transform.position).eulerAngles.y;
        for (int i = 0; i < Guns.Count; i++) {
            Guns[i].Rotate(angle);
        }
    }

    public bool LockOnTarget(Transform target)
    {
        var hit = true;
        // Every gun is asked even after one fails.
        for (int i = 0; i < Guns.Count; i++) {
            if (!Guns[i].LockOnTarget(target)) {
                hit = false;
            }
        }
        return hit;
    }

    public bool SetGunRotation(Quaternion rotation, bool localRotation = false)
    {
        bool hit = true;
        for (int i = 0; i < Guns.Count; i++) {
            if (!Guns[i].Rotate(rotation, localRotation)) {
                hit = false;
            }
        }
        return hit;
    }

    public bool CanHitTarget(Transform target, LayerMask layerMask)
    {
        var hit = true;
        for (int i = 0; i < Guns.Count; i++) {
            if (!Guns[i].CanHitTarget(target, layerMask)) {
                hit = false;
            }
        }
        return hit;
    }
}
