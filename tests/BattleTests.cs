using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.Audio;
using WelbeVel.UI;
using Xunit;

public class BattleTests : EngineTest
{
    /// <summary>
    /// Mission makes one crate prefab for each of these five kinds, and the drop-rate test expects
    /// every one of them, and no other kind, among its drops.
    /// </summary>
    static readonly PickupType[] Droppable = { PickupType.Gold, PickupType.Cash, PickupType.Repair, PickupType.Airstrike, PickupType.Flamethrower };

    // The mission scene's managers: account, database (tank, crates, shells), audio and the pools.
    static Database Mission(string tankId = "US_Sherman")
    {
        // The database is assigned inside the builder callback, so it is read only after Build has
        // run that callback.
        Database db = null;
        GameScenes.Build("Managers", go =>
        {
            GameScenes.Add<Account>(go);
            GameScenes.Add<AudioManager>(go);
            GameScenes.Add<SpawnManager>(go);
            // Only the tank named by tankId is listed, which is how the special-use theory
            // switches between the Sherman and the Crocodile.
            db = GameScenes.Add<Database>(go, d => d.Tanks.Add(new Database.Tank { ID = tankId }));
        });
        GameScenes.Build("Projectiles", go => GameScenes.Add<SpawnPool>(go));
        GameScenes.Build("Ships", go => GameScenes.Add<SpawnPool>(go));
        foreach (PickupType type in Droppable)
        {
            // Each crate prefab gets a trigger box collider, so the tank's hull colliders reach it
            // as a trigger, plus an empty child named Model.
            GameObject crate = Runner.NewPrefab("Crate " + type);
            crate.AddComponent<Pickup>().Type = type;
            crate.AddComponent<BoxCollider>().isTrigger = true;
            new GameObject("Model").transform.SetParent(crate.transform);
            db.Pickups.Add(new Database.Pickup { Type = type, Prefab = crate });
        }
        return db;
    }

    // A unit as its prefab holds it: the ship script, its health, an explosion to play, and a body collider or the caller's.
    static T Unit<T>(string name, Vector3 at, float health = 100, System.Action<GameObject> more = null, bool body = true) where T : DestroyFxHealth
    {
        // The explosion prefab is named after the unit, which is why the kill test can find its
        // clone as "Explosion Enemy(Clone)".
        GameObject explosion = Runner.NewPrefab("Explosion " + name);
        explosion.AddComponent<ParticleSystem>();
        T h = null;
        GameScenes.Build(name, go =>
        {
            go.transform.position = at;
            // With body false, no 8x4x8 box is added, so the caller's more callback can supply the
            // colliders instead, as PlayerTank does with its hulls.
            if (body)
                go.AddComponent<BoxCollider>().size = new Vector3(8, 4, 8);
            go.AddComponent<CharacterShip>();
            // Health and the explosion prefab are set through Add's callback rather than after
            // Build returns.
            h = GameScenes.Add<T>(go, x => { x.StartHealth = health; x.ExplosionParticlePrefab = explosion; });
            more?.Invoke(go);
        });
        return h;
    }

    // The player's tank: a body with a rigidbody and hull colliders under it, as a pickup expects.
    internal static PlayerHealth PlayerTank(Vector3 at, int hulls = 1) => Unit<PlayerHealth>("Player", at, 100, go =>
    {
        go.tag = "Player";
        go.AddComponent<Rigidbody>().useGravity = false;
        // Passing false as the second argument keeps each hull's local position at zero, so every
        // hull sits exactly at the tank's origin.
        for (int i = 0; i < hulls; i++)
            new GameObject("Hull").AddComponent<BoxCollider>().transform.SetParent(go.transform, false);
    }, body: false);

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    // A particle system as an effect prefab sets it: still until played, gone as soon as it stops.
    static ParticleSystem Effect(GameObject go)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        // With play on awake off, isPlaying stays false until game code plays the effect, which is
        // what the tests check for.
        main.playOnAwake = false;
        main.startLifetime = 0;
        return ps;
    }

    [Fact]
    public void EnemyShotToZeroExplodesBurnsReportsTheKillAndDissolves()
    {
        // The Hitmarker tag and the Animator let the test read the state that a hit played.
        Animator hitmarker = GameScenes.Build("Hitmarker", go => { go.tag = "Hitmarker"; go.AddComponent<AudioSource>(); go.AddComponent<Animator>(); }).GetComponent<Animator>();
        ParticleSystem fire = null;
        EnemyHealth enemy = Unit<EnemyHealth>("Enemy", new Vector3(30, 0, 0), 100, go =>
        {
            go.GetComponent<EnemyHealth>().DestroyMaterial = new Material((Shader)null);
            GameObject fx = new GameObject("DeathFX");
            fx.transform.SetParent(go.transform);
            fire = Effect(new GameObject("Fire"));
            fire.transform.SetParent(fx.transform);
            // The fire sits under DeathFX, and the first step leaves it inactive until the unit
            // dies.
            fx.AddComponent<PlayDeathFX>().fire = new[] { fire };
        });
        Transform killed = null;
        Vector3? dropped = null;
        EventManager.OnEnemyKilled += t => killed = t;
        EventManager.OnDropPickup += p => dropped = p;
        Runner.Step();
        Assert.False(fire.gameObject.activeSelf);

        // 100 - 60 leaves 40, which is not a kill, so no kill event is recorded yet.
        enemy.TakeDamage(60);
        Assert.Equal("Hitmarker", hitmarker.CurrentState);
        Assert.Equal(40, enemy.CurrentHealth);
        Assert.Null(killed);

        // A second 60 takes the 40 left below zero. The kill event then carries the enemy's
        // transform, and a drop is requested at its position (30,0,0).
        enemy.Damage(60);
        Assert.Same(enemy.transform, killed);
        Assert.Equal(new Vector3(30, 0, 0), dropped);
        Assert.True(fire.gameObject.activeSelf && fire.isPlaying);
        Assert.True(GameObject.Find("Explosion Enemy(Clone)").GetComponent<ParticleSystem>().isPlaying);
        // One second after death the collider is expected to be disabled while the object still
        // exists. By nine seconds it must be destroyed, which Unity's null comparison reports as
        // null.
        Runner.RunSeconds(1);
        Assert.True(enemy != null && enemy.GetComponent<Collider>().enabled == false);
        Runner.RunSeconds(8);
        Assert.True(enemy == null);
    }

    [Fact]
    public void ShellOnAFourPointPathFliesToItsTarget()
    {
        PathShell shell = GameScenes.Build("PathShell", go => GameScenes.Add<PathShell>(go, p =>
        {
            p.Path = go.AddComponent<DG.Tweening.DOTweenPath>();
            // Four waypoints end at (100,0,0), away from the target the shell is given below.
            p.Path.wps.AddRange(new[] { new Vector3(25, 6, 0), new Vector3(50, 8, 0), new Vector3(75, 6, 0), new Vector3(100, 0, 0) });
        })).GetComponent<PathShell>();
        Transform gun = new GameObject("Gun").transform;
        shell.SetBaseValues();

        shell.SetProjectile(gun, new Vector3(0, 0, 50), 10, false);
        Runner.RunSeconds(1);

        // After one second the shell must sit exactly at the target passed to SetProjectile, not
        // at the path's last waypoint.
        Assert.Equal(new Vector3(0, 0, 50), shell.transform.position);
    }

    // Two far enemies share the ship pool: a placeholder that one recycled and the other took must not swap the first.
    [Fact]
    public void PooledShipModelSwapsOnlyTheEnemyThatHoldsIt()
    {
        Mission();
        GameObject ship = Runner.NewPrefab("Ship"), placeholder = Runner.NewPrefab("Placeholder");
        ship.AddComponent<IsShipVisible>();
        placeholder.AddComponent<IsShipVisible>();
        IsShipVisibleListener Enemy(string name) => GameScenes.Build(name, go =>
        {
            go.AddComponent<Health>();
            GameScenes.Add<IsShipVisibleListener>(go);
        }).GetComponent<IsShipVisibleListener>();
        IsShipVisible Model(IsShipVisibleListener enemy) => enemy.GetComponentInChildren<IsShipVisible>();

        // The first enemy's model becomes visible before the second enemy takes the same prefabs.
        // The first then turns invisible, and only afterwards does the second's model become
        // visible. Only the second may end up visible.
        IsShipVisibleListener first = Enemy("First"), second = Enemy("Second");
        first.SetShipPrefabs(ship, placeholder, null);
        Model(first).OnBecameVisible();
        Runner.Step();
        second.SetShipPrefabs(ship, placeholder, null);
        Model(first).OnBecameInvisible();
        Runner.Step();
        Model(second).OnBecameVisible();

        Assert.False(first.VisibilityState);
        Assert.True(second.VisibilityState);
    }

    [Fact]
    public void PlayerHealthIsReportedAsAFractionAndItsDeathIsReportedOnce()
    {
        Mission();
        PlayerHealth player = PlayerTank(Vector3.zero);
        var fractions = new List<float>();
        int deaths = 0;
        EventManager.OnPlayerHealthChanged += f => fractions.Add(f);
        EventManager.OnPlayerKilled += () => deaths++;
        Runner.Step();

        // 25 of 100 gives 0.75. The 500 hit kills, and the 10 after death changes nothing. Only
        // 0.75 is recorded, so the killing blow reports a death but no fraction.
        player.TakeDamage(25);
        player.TakeDamage(500);
        player.TakeDamage(10);

        Assert.Equal(new[] { 0.75f }, fractions);
        Assert.Equal(1, deaths);
        Assert.False(player.IsAlive());
    }

    [Fact]
    public void DestroyedPropShowsItsBurningWreckAndCountsAsAKill()
    {
        GameObject alive = null, wreck = null;
        ParticleSystem smoke = null;
        DestructiblePropHealth prop = GameScenes.Build("Bunker", go =>
        {
            alive = new GameObject("Alive");
            wreck = new GameObject("Wreck");
            alive.transform.SetParent(go.transform);
            wreck.transform.SetParent(go.transform);
            smoke = Effect(new GameObject("Smoke"));
            smoke.transform.SetParent(wreck.transform);
            // StartHealth is 50, so the single 50-point hit below brings it to exactly zero, and
            // that must count as destruction.
            GameScenes.Add<DestructiblePropHealth>(go, p => { p.StartHealth = 50; p.PropAlive = alive; p.PropDestroyed = wreck; });
        }).GetComponent<DestructiblePropHealth>();
        Transform killed = null;
        EventManager.OnEnemyKilled += t => killed = t;
        Runner.Step();

        prop.TakeDamage(50);

        // The prop's own transform is reported as the kill, like an enemy's.
        Assert.Same(prop.transform, killed);
        Assert.False(alive.activeSelf);
        Assert.True(wreck.activeSelf);
        Assert.True(smoke.isPlaying);
    }

    [Fact]
    public void CrateDroppedBySunkEnemyPaysCashIntoTheAccountAndShowsPlusN()
    {
        Mission();
        // This translation supplies the word after the amount in the "+200 Cash" message.
        I2.Loc.LocalizationManager.AddTranslation("Daily Spins/Cash Reward", "Cash");
        GameScenes.Build("PickupManager", go => GameScenes.Add<PickupManager>(go));
        Text message = null;
        GameScenes.Build("PickupMessage", go => { message = Label("Message"); message.transform.SetParent(go.transform); GameScenes.Add<PickupMessage>(go, m => m.Message = message); });
        PlayerTank(new Vector3(0, 0, 40));
        Runner.Step();

        // The seed fixes the random draws, so the drop is the same on every run, and the asserts
        // below expect a 200 cash crate.
        Random.InitState(14);
        // The drop lands on the tank at (0,0,40), so the tank touches it within the 0.1 seconds
        // run next.
        EventManager.DropPickup(new Vector3(0, 0, 40));
        Runner.RunSeconds(0.1f);

        Assert.Equal(200, Account.Instance.SoftCurrency);
        // The payout must also be saved under the SoftCurrency key, not only held in Account.
        Assert.Equal(200, SecurePlayerPrefs.GetInt("SoftCurrency", 0));
        Assert.Equal("+200 Cash", message.text);
        Assert.True(message.gameObject.activeSelf);
        Runner.RunSeconds(1);
        // One second later the crate must be gone from the scene.
        Assert.Null(Object.FindObjectOfType<Pickup>());
    }

    [Theory]
    [InlineData(PickupType.Gold, 5, 0, null)]
    [InlineData(PickupType.Airstrike, 0, 0, SpecialType.Airstrike)]
    [InlineData(PickupType.Flamethrower, 0, 0, SpecialType.Flamethrower)]
    public void CrateTouchedByTwoHullCollidersPaysItsKindOnce(PickupType type, int gold, int cash, SpecialType? special)
    {
        Database db = Mission();
        var paid = new List<float>();
        EventManager.OnPickup += (t, v) => paid.Add(v);
        // Two hulls at the origin both overlap the crate placed at the origin, yet OnPickup must
        // fire only once.
        PlayerTank(Vector3.zero, hulls: 2);
        Object.Instantiate(db.GetPickup(type).Prefab, Vector3.zero, Quaternion.identity);

        Runner.RunSeconds(1);

        Assert.Single(paid);
        Assert.Equal(gold, Account.Instance.HardCurrency);
        Assert.Equal(cash, Account.Instance.SoftCurrency);
        // Every special type is checked, so only the crate's own special may rise to one, and all
        // others must stay at zero.
        foreach (SpecialType s in System.Enum.GetValues(typeof(SpecialType)))
            Assert.Equal(s == special ? 1 : 0, Account.Instance.SpecialPowerAmounts[s]);
        Assert.Equal(gold, SecurePlayerPrefs.GetInt("HardCurrency", 0));
    }

    [Fact]
    public void AboutOneSunkEnemyInFourDropsACrateAndOnlyOfTheFiveDroppableKinds()
    {
        Mission();
        GameScenes.Build("PickupManager", go => GameScenes.Add<PickupManager>(go));
        Runner.Step();

        // A thousand drop requests are spread 10 units apart along x.
        for (int i = 0; i < 1000; i++)
            EventManager.DropPickup(new Vector3(i * 10, 0, 0));

        var counts = new Dictionary<PickupType, int>();
        foreach (Pickup p in Object.FindObjectsOfType<Pickup>())
            counts[p.Type] = counts.TryGetValue(p.Type, out int n) ? n + 1 : 1;
        int total = 0;
        foreach (int n in counts.Values) total += n;
        // 200 to 280 crates out of 1000 is about one in four.
        Assert.InRange(total, 200, 280);
        Assert.Equal(Droppable.Length, counts.Count);
        // Cash should be about 11 of every 23 crates. With 240 crates that is 2640 / 23 = 114, so
        // 89 to 139 is accepted.
        Assert.InRange(counts[PickupType.Cash], total * 11 / 23 - 25, total * 11 / 23 + 25);
    }

    [Fact]
    public void RepairButtonSpendsOneFromTheStockAndHealsUntilNoneIsLeft()
    {
        Mission();
        PlayerHealth player = PlayerTank(Vector3.zero);
        Account.Instance.SpecialPowerAmounts[SpecialType.Repair] = 1;
        GameObject button = new GameObject("RepairButton");
        Text label = Label("RepairCount");
        GameScenes.Build("SpecialPowers", go => GameScenes.Add<SpecialPowers>(go, s => s.Specials.Add(new SpecialPowers.Power
        {
            Type = SpecialType.Repair, Button = button.AddComponent<UIButton>(), Label = label,
        })));
        Runner.Step();
        // The label shows the starting stock of 1 once the scene has stepped.
        Assert.Equal("1", label.text);
        // This hit leaves the tank at 30 of 100.
        player.TakeDamage(70);

        UIInput.Click(button);
        Assert.Equal(100, player.CurrentHealth);
        Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
        Assert.Equal("0", label.text);
        // With the stock at zero, the label reads "0" and turns red.
        Assert.Equal(Color.red, label.color);

        // This hit leaves 30 again, and with no stock left the click must not heal, so health
        // stays at 30.
        player.TakeDamage(70);
        UIInput.Click(button);
        Assert.Equal(30, player.CurrentHealth);
    }

    [Fact]
    public void FlamethrowerBurnsForTenSecondsAndAUseWhileBurningIsGivenBack()
    {
        Database db = Mission();
        GameObject flame = Runner.NewPrefab("Flame");
        Effect(flame);
        // The clip is a new AudioClip, so its length is zero.
        flame.AddComponent<AudioSource>().clip = new AudioClip();
        db.Projectiles.Add(new Database.Projectile { Type = ProjectileType.Flamethrower, Shell = flame });
        GameScenes.Build("Tank", go =>
        {
            Transform barrel = new GameObject("FirePosition").transform;
            barrel.SetParent(go.transform);
            GameScenes.Add<Gun>(go, g => g.FirePositions = new[] { barrel });
            GameScenes.Add<FlamethrowerFire>(go);
        });
        GameScenes.Build("MainCamera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
        Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = 2;
        Runner.Step();
        // The flame clone already exists after the first step, before any flamethrower use.
        ParticleSystem burning = GameObject.Find("Flame(Clone)").GetComponent<ParticleSystem>();

        EventManager.SpecialClicked(SpecialType.Flamethrower, 1);
        Runner.RunSeconds(5);
        Assert.True(burning.isPlaying);
        // The first use spent one of the two uses in stock. This second click comes while the
        // flame still burns, so the stock must stay at 1, meaning that use was given back.
        EventManager.SpecialClicked(SpecialType.Flamethrower, 1);
        Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower]);
        // 5 + 5.1 = 10.1 seconds since the first use, just past the ten-second burn, so the flame
        // must have stopped.
        Runner.RunSeconds(5.1f);
        Assert.False(burning.isPlaying);
    }

    [Theory]
    [InlineData("US_Sherman", 2, true, 1)]
    [InlineData("US_Sherman", 0, false, 0)]
    [InlineData("UK_Crocodile", 0, true, 0)]
    public void UsingASpecialSpendsStockOnlyWhenThereIsSomeButTheCrocodileBurnsFree(string tank, int stock, bool used, int left)
    {
        Mission(tank);
        Runner.Step();
        Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower] = stock;
        int uses = 0;
        EventManager.OnSpecialUsed += (t, n) => uses++;

        EventManager.SpecialClicked(SpecialType.Flamethrower, 1);

        Assert.Equal(used ? 1 : 0, uses);
        Assert.Equal(left, Account.Instance.SpecialPowerAmounts[SpecialType.Flamethrower]);
    }

    // The airstrike scene: camera, player, an aircraft prefab whose tree fires its missile drop at "Target".
    static AirstrikeSpawner Airstrike(Database db)
    {
        GameObject missile = Runner.NewPrefab("HomingMissile");
        missile.AddComponent<Rigidbody>().useGravity = false;
        missile.AddComponent<SphereCollider>().radius = 1;
        HomingAirstrike homing = missile.AddComponent<HomingAirstrike>();
        homing.Speed = 60;
        homing.RotationSpeed = 10;
        homing.UseDamageRadius = false;
        db.Projectiles.Add(new Database.Projectile { Type = ProjectileType.HomingMissile, Shell = missile });
        GameObject aircraft = Runner.NewPrefab("Aircraft");
        aircraft.AddComponent<AirCraftController>();
        aircraft.AddComponent<HomingMissileDrop>();
        ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        tree.RootTask = new AirCraftFire { Target = new SharedTransform { Name = "Target" } };
        tree.Variables.Add(new SharedTransform { Name = "Target" });
        aircraft.AddComponent<BehaviorTree>().ExternalBehavior = tree;
        GameScenes.Build("MainCamera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); go.transform.position = new Vector3(0, 10, -20); });
        PlayerTank(Vector3.zero);
        return GameScenes.Build("AirstrikeSpawner", go => GameScenes.Add<AirstrikeSpawner>(go, a => a.AircraftPrefab = aircraft)).GetComponent<AirstrikeSpawner>();
    }

    // The player's answer to RequestSpecialDamage: 3.5 x a primary damage of 40.
    static float PlayerSpecialDamage(SpecialType type) => 140;

    [Fact]
    public void AirstrikeSendsTheAircraftAtTheTargetAndItsMissileDamagesIt()
    {
        Database db = Mission();
        Airstrike(db);
        // The target starts at 300 health and is made not to drop a pickup.
        EnemyHealth target = Unit<EnemyHealth>("Target", new Vector3(0, 0, 80), 300, go => go.GetComponent<EnemyHealth>().DropPickup = false);
        EventManager.OnRequestSpecialDamage += PlayerSpecialDamage;
        try
        {
            EventManager.RegisterPlayer(GameObject.FindWithTag("Player").transform);
            // The 3.1 seconds match the theory below, where waiting only 1 second still counts as
            // cooling down.
            Runner.RunSeconds(3.1f);
            EventManager.TargetChanged(target.transform);
            Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = 1;

            EventManager.SpecialClicked(SpecialType.Airstrike, 1);
            BehaviorTree aircraft = Object.FindObjectOfType<BehaviorTree>();
            // The spawned aircraft's tree must be holding the chosen target in its Target
            // variable.
            Assert.Same(target.transform, aircraft.GetVariable("Target").GetValue());
            // This waits up to eight seconds for the first hit. 300 - 140 leaves the 160 checked
            // next.
            Assert.True(Runner.RunUntil(() => target.CurrentHealth < 300, 8));

            Assert.Equal(160, target.CurrentHealth);
            Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike]);
        }
        finally { EventManager.OnRequestSpecialDamage -= PlayerSpecialDamage; }
    }

    [Theory]
    [InlineData("no target", 3.1f)]
    [InlineData("dead target", 3.1f)]
    [InlineData("cooling down", 1f)]
    public void AirstrikeThatCannotStrikeGivesTheSpecialBack(string why, float afterSeconds)
    {
        Database db = Mission();
        Airstrike(db);
        EventManager.RegisterPlayer(GameObject.FindWithTag("Player").transform);
        if (why != "no target")
        {
            EnemyHealth target = Unit<EnemyHealth>("Target", new Vector3(0, 0, 30), 100, go => go.GetComponent<EnemyHealth>().DropPickup = false);
            Runner.Step();
            EventManager.TargetChanged(target.transform);
            if (why == "dead target")
                target.SetHealth(0);
        }
        Runner.RunSeconds(afterSeconds);
        Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike] = 1;

        EventManager.SpecialClicked(SpecialType.Airstrike, 1);

        // The one airstrike in stock must be given back, and no aircraft with a behavior tree may
        // have been spawned.
        Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Airstrike]);
        Assert.Null(Object.FindObjectOfType<BehaviorTree>());
    }
}
