using System.Collections.Generic;
using BRIDAVEX;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    const string TankId = "T34";
    /// <summary>
    /// NameToLayer returns -1 for an unknown name, so the project must define an "Enemy" layer for
    /// the masks built from this to select anything.
    /// </summary>
    static readonly int EnemyLayer = LayerMask.NameToLayer("Enemy");
    PlayerShipData data;
    CommanderDataObject commander;
    InputManager input;
    Toggle throttle, right;
    Button fire;
    TouchPanel panel;
    GameCamera cam;
    SpawnPool pool;

    /// <summary>
    /// Looks the player up again on every access; it is null until the spawner has run.
    /// </summary>
    Player Player => Object.FindObjectOfType<Player>();

    // The garage's save for the chosen tank: upgrade levels of primary gun, secondary gun, armour, speed.
    static void Garage(int primary, int secondary, int armor, int speed)
    {
        ShipStats stats = CharacterShip.CreateDefaultShipsStats();
        int[] levels = { primary, secondary, armor, speed };
        // Indexes by the slot type's numeric value, so the four upgrade slot types must be 0 to 3
        // in the order of the parameters; any other value throws.
        foreach (UpgradeSlotInfo u in stats.Upgrades) u.Level = levels[(int)u.SlotType];
        // Saved under the same id the mission registers its tank prefab with.
        SecurePlayerPrefs.SetString(TankId + "_Stats", WelbeVel.Serialize.SerializeToString.XmlSerializeToString(stats));
    }

    /// <summary>
    /// The collection initializers add to the slot's existing lists, so each list gets exactly one
    /// entry and the three stay the same length.
    /// </summary>
    static ShipDataObject.GunSlot Slot(SlotType type, bool controllable, float x, params string[] guns) => new ShipDataObject.GunSlot
    { SlotType = type, Controllable = controllable, UpgradeGunNames = guns, Locations = { new Vector3(x, 2, 0) }, YRotation = { 0 }, RotationLimit = { Vector2.zero } };

    static GameObject GunPrefab(string name)
    {
        GameObject gun = Runner.NewPrefab(name);
        Transform muzzle = new GameObject("Muzzle").transform;
        muzzle.SetParent(gun.transform);
        // The muzzle sits 2 units ahead of the gun along its local z.
        muzzle.localPosition = new Vector3(0, 0, 2);
        gun.AddComponent<Gun>().FirePositions = new[] { muzzle };
        gun.GetComponent<Gun>().MuzzleFlashes = new ParticleSystem[0];
        return gun;
    }

    static Health Enemy(float z)
    {
        GameObject go = new GameObject("Enemy") { layer = EnemyLayer };
        go.transform.position = new Vector3(0, 0, z);
        // A 6-unit cube centred on the given z, so it spans 3 units either side of the centre.
        go.AddComponent<BoxCollider>().size = new Vector3(6, 6, 6);
        return go.AddComponent<Health>();
    }

    static RectTransform Rect(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.position = position;
        return (RectTransform)go.transform;
    }

    // A mission scene: the persistent managers, the pools, the player spawner, the camera rig with
    // the crosshair, the on-screen controls and the settings panel; the layer matrix as the project sets it.
    ControlsUI Mission(bool mainGun = true, bool sideGun = false, int difficulty = 0, System.Action<GameObject> player = null)
    {
        // Collision ignores are global physics state and stay set for every later test as well.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerFire"), LayerMask.NameToLayer("EnemyDetection"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerFire"), LayerMask.NameToLayer("PlayerFire"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("SpecialPower"), LayerMask.NameToLayer("Player"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("SpecialPower"), LayerMask.NameToLayer("SpecialPower"));
        ControlsUI controls = null;
        Runner.Build(() =>
        {
            GameObject managers = new GameObject("Managers");
            managers.AddComponent<Account>();
            managers.AddComponent<LoadInScenes>();
            Database db = managers.AddComponent<Database>();
            data = ScriptableObject.CreateInstance<PlayerShipData>();
            // An empty array rather than null, so nothing has to check for missing modifiers.
            data.GunModifiers = new GunSlotTypeModifier[0];
            if (mainGun) data.GunSlots.Add(Slot(SlotType.MainGunsA1, true, 0, "G1", "G2", "G3", "G4"));
            if (sideGun) data.GunSlots.Add(Slot(SlotType.SideGunsB, false, 1, "S1"));
            GameObject model = Runner.NewPrefab(TankId);
            model.AddComponent<ShipObject>().ShipData = data;
            GameObject flag = Runner.NewPrefab("Flag");
            flag.AddComponent<Cloth>();
            GameObject pole = new GameObject("FlagSpawner");
            pole.transform.SetParent(model.transform);
            pole.AddComponent<FlagSpawner>().FlagPrefab = flag;
            db.Tanks.Add(new Database.Tank { ID = TankId, Prefab = model });
            foreach (string g in new[] { "G1", "G2", "G3", "G4", "S1" }) db.Guns.Add(new Database.Gun { ID = g, Prefab = GunPrefab(g) });
            GameObject shell = Runner.NewPrefab("Shell");
            // Gravity is off and both trajectory curves are flat at zero.
            shell.AddComponent<Rigidbody>().useGravity = false;
            shell.AddComponent<SphereCollider>().radius = 0.5f;
            TrajectoryShell ts = shell.AddComponent<TrajectoryShell>();
            ts.CloseDistanceTrajectory = ts.TrajectoryCurve = AnimationCurve.Linear(0, 0, 1, 0);
            db.Projectiles.Add(new Database.Projectile { Type = ProjectileType.FlakCannon, Shell = shell });
            GameObject flame = Runner.NewPrefab("Flame");
            flame.AddComponent<ParticleSystem>();
            db.Projectiles.Add(new Database.Projectile { Type = ProjectileType.Flamethrower, Shell = flame });
            commander = ScriptableObject.CreateInstance<CommanderDataObject>();
            db.Commanders.Add(commander);

            new GameObject("SpawnManager").AddComponent<SpawnManager>();
            pool = new GameObject("Projectiles").AddComponent<SpawnPool>();

            GameObject prefab = Runner.NewPrefab("Player");
            prefab.tag = "Player";
            // The scene has no ground, so gravity stays off to keep the tank from falling.
            prefab.AddComponent<Rigidbody>().useGravity = false;
            prefab.AddComponent<VehicleController>();
            prefab.AddComponent<VehicleTouchInput>();
            prefab.AddComponent<SetVehicleStats>();
            // A bit mask with only the Enemy layer set, matching the layer that Enemy puts targets
            // on.
            prefab.AddComponent<Player>().FireLayer = 1 << EnemyLayer;
            prefab.AddComponent<PlayerHealth>();
            // Runs before the prefab goes to the spawner, so whatever it adds is in the spawned
            // player.
            player?.Invoke(prefab);
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = prefab;

            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            Targetting targetting = canvas.AddComponent<Targetting>();
            targetting.TargetLayer = 1 << EnemyLayer;
            targetting.Center = Rect("Center", canvas.transform, new Vector3(960, 540, 0));
            targetting.AimCrosshair = Rect("Crosshair", canvas.transform, new Vector3(960, 540, 0));
            targetting.AimCrosshair.gameObject.AddComponent<Image>();
            targetting.TargetHealth = Rect("TargetHealth", canvas.transform, Vector3.zero);
            targetting.HealthBar = targetting.TargetHealth.gameObject.AddComponent<Image>();
            targetting.Name = Rect("Name", canvas.transform, Vector3.zero).gameObject.AddComponent<Text>();
            GameObject camera = new GameObject("GameCamera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            cam = camera.AddComponent<GameCamera>();
            cam.targetting = targetting;
            cam.useSmoothRotation = false;
            cam.YawCurve = AnimationCurve.Linear(0, 0, 1, 1);
            panel = Rect("TouchPanel", canvas.transform, new Vector3(1500, 540, 0)).gameObject.AddComponent<TouchPanel>();
            panel.Drag = 0.9f;

            input = canvas.AddComponent<InputManager>();
            input.TouchControlsScreen = panel.gameObject;
            // Index 0 is the pedals and index 1 the joystick; the control tests check these
            // indices.
            input.ThrottleControls = new[] { Rect("Pedals", canvas.transform, Vector3.zero).gameObject, Rect("Joystick", canvas.transform, Vector3.zero).gameObject };
            throttle = Rect("Throttle", canvas.transform, new Vector3(1800, 100, 0)).gameObject.AddComponent<Toggle>();
            throttle.onValueChanged.AddListener(input.ToggleThrottle);
            right = Rect("Right", canvas.transform, new Vector3(300, 100, 0)).gameObject.AddComponent<Toggle>();
            right.onValueChanged.AddListener(input.ToggleRight);
            fire = Rect("Fire", canvas.transform, new Vector3(1800, 300, 0)).gameObject.AddComponent<Button>();
            fire.onClick.AddListener(input.PressFire);

            controls = Rect("Controls", canvas.transform, Vector3.zero).gameObject.AddComponent<ControlsUI>();
            controls.PaddelsButton = Rect("Paddels", controls.transform, Vector3.zero).gameObject.AddComponent<UIButton>();
            controls.JoystickButton = Rect("JoystickButton", controls.transform, Vector3.zero).gameObject.AddComponent<UIButton>();
            controls.TiltButton = Rect("Tilt", controls.transform, Vector3.zero).gameObject.AddComponent<UIButton>();
            controls.TouchButton = Rect("Touch", controls.transform, Vector3.zero).gameObject.AddComponent<UIButton>();
            controls.ToggleButton = Rect("AutoAim", controls.transform, Vector3.zero).gameObject.AddComponent<UIButton>();
            controls.ToggleButton.Toggle = true;
        });
        // Set after the scene is built, so each test's difficulty replaces the previous one.
        EventManager.SetDifficulty(difficulty);
        return controls;
    }

    [Fact]
    public void SpawnerBuildsTheChosenTankWithGunsByUpgradeAndStatsWithCommanderBonus()
    {
        Garage(primary: 3, secondary: 0, armor: 2, speed: 3);
        Mission();
        data.SpeedLvlMin = 0.2f; data.SpeedLvlMax = 0.8f; data.CommanderSpeed = 0.1f;
        data.ArmorLvlMax = 1f; data.CommanderArmor = 0.1f;
        commander.Speed = 1; commander.Armor = 1;

        Runner.Step(5);

        Player player = Player;
        // Spawned at the scene root, not under the spawner.
        Assert.Null(player.transform.parent);
        Assert.Same(player.gameObject, BehaviorDesigner.Runtime.GlobalVariables.Instance.GetVariable("Player").GetValue());
        Gun gun = Assert.Single(Assert.Single(player.Fireables).Guns);
        // Matched by prefix because an instantiated copy's name carries a suffix such as
        // "(Clone)".
        Assert.StartsWith("G2", gun.name);
        Assert.True(player.GetComponentInChildren<Cloth>().gameObject.activeSelf);
        // The expected values depend on the data and commander settings made above as well as the
        // garage levels.
        Assert.Equal(11.6f, player.GetComponent<VehicleController>().maxSpeedForward, 3);
        Assert.Equal(65f, player.GetComponent<PlayerHealth>().StartHealth, 3);
        Assert.Equal(65f, player.GetComponent<PlayerHealth>().CurrentHealth, 3);
    }

    [Fact]
    public void PedalsAndSteeringDriveTheTankAndSwitchingToPaddelsIsSaved()
    {
        ControlsUI controls = Mission();
        Runner.Step();
        // Before any setting is saved, the joystick is the throttle control shown.
        Assert.True(input.ThrottleControls[1].activeSelf);

        UIInput.Click(throttle.gameObject);
        UIInput.Click(right.gameObject);
        Runner.RunSeconds(2);

        Transform tank = Player.transform;
        Assert.True(tank.position.z > 3, "moved forward: " + tank.position);
        // eulerAngles.y lies in 0 to 360, so a right turn reads as a small positive angle and a
        // left turn wraps to near 360, outside this range.
        Assert.InRange(tank.eulerAngles.y, 5f, 180f);
        Assert.True(Player.GetComponent<VehicleController>().speed > 0);

        UIInput.Click(controls.PaddelsButton.gameObject);
        // The -1 default separates "never saved" from a saved value of 0.
        Assert.Equal((int)ThrottleType.Paddels, PlayerPrefs.GetInt("MovementControls", -1));
        Assert.True(input.ThrottleControls[0].activeSelf);
        Assert.False(input.ThrottleControls[1].activeSelf);
    }

    // Brake at a standstill reverses; steering alone at a standstill moves the tank off forwards.
    [Theory]
    [InlineData(true, false, -1)]
    [InlineData(false, true, 1)]
    public void PedalRulesAtAStandstill(bool brake, bool steer, int direction)
    {
        Mission();
        Runner.Step();
        if (brake) input.ToggleBrake(true);
        if (steer) UIInput.Click(right.gameObject);
        Runner.RunSeconds(1);

        // A speed of exactly zero fails both cases.
        Assert.Equal(direction, System.Math.Sign(Player.GetComponent<VehicleController>().speed));
    }

    [Theory]
    [InlineData("Tilt", "RotateControls", (int)ControlType.Tilt)]
    [InlineData("AutoAim", "AutoAim", 0)]
    public void ControlSettingClicksAreSaved(string button, string key, int saved)
    {
        Mission();
        Runner.Step();

        UIInput.Click(GameObject.Find(button));

        Assert.Equal(saved, PlayerPrefs.GetInt(key, -1));
    }

    [Fact]
    public void DraggingTheTouchPanelTurnsTheCameraAndTheGunsFollow()
    {
        Mission();
        Runner.Step(5);
        // Precision 1 rounds both values to one decimal place: the camera sits about 6 units
        // behind the player on z.
        Assert.Equal(Player.transform.position.z - 6, cam.transform.position.z, 1);

        UIInput.Drag(panel.gameObject, new Vector2(200, 0));
        UIInput.Up(panel.gameObject, Vector2.zero);
        Runner.RunSeconds(4);

        float yaw = cam.transform.eulerAngles.y;
        Assert.InRange(yaw, 10f, 180f);
        Gun gun = Player.Fireables[0].Guns[0];
        // Precision 0 compares whole degrees only.
        Assert.Equal(yaw, gun.transform.eulerAngles.y, 0);
    }

    [Theory]
    [InlineData(150, 0, true)]
    [InlineData(250, 0, false)]
    [InlineData(150, 2, false)]
    public void CrosshairLocksATargetOnlyWithinRange(float distance, int difficulty, bool locks)
    {
        Mission(difficulty: difficulty);
        Health enemy = null;
        Runner.Build(() => enemy = Enemy(distance));
        List<Transform> locked = new List<Transform>();
        // The event is static, so the handler is removed in finally to keep it from collecting
        // locks in later tests.
        EventManager.OnTargetLocked += locked.Add;
        try { Runner.Step(10); }
        finally { EventManager.OnTargetLocked -= locked.Add; }

        Assert.Equal(locks, locked.Contains(enemy.transform));
    }

    [Fact]
    public void FireButtonShootsAPooledShellThatHitsAndDamagesTheTarget()
    {
        Mission();
        Health enemy = null;
        Runner.Build(() => enemy = Enemy(100));
        float fired = 0;
        EventManager.OnGunsFired += f => fired = f;
        Runner.Step(5);

        UIInput.Click(fire.gameObject);
        Assert.Equal(1.5f, fired);
        // Shells are parented under the pool, so exactly one there means a single shot was
        // spawned.
        Transform flying = Assert.Single(pool.transform.GetComponentsInChildren<TrajectoryShell>()).transform;
        Assert.True(pool.IsSpawned(flying));

        Assert.True(Runner.RunUntil(() => enemy.CurrentHealth < 100, 2));
        // Enemies start at 100 health and one shell does 35.
        Assert.Equal(100 - 35, enemy.CurrentHealth, 3);
        // The despawn is seen one step after the hit.
        Runner.Step();
        Assert.False(pool.IsSpawned(flying));
    }

    [Fact]
    public void AGunDisabledAndEnabledAgainStillFiresOnTheFireButton()
    {
        Mission();
        float fired = 0;
        EventManager.OnGunsFired += f => fired = f;
        Runner.Step(5);
        PlayerFireable gun = Player.GetComponent<PlayerFireable>();

        // Toggling runs OnDisable and then OnEnable; the fire button must still reach the gun
        // afterwards.
        gun.enabled = false;
        gun.enabled = true;
        UIInput.Click(fire.gameObject);

        Assert.Equal(1.5f, fired);
    }

    [Fact]
    public void TheShellSplashesAnEnemyBesideTheOneItHits()
    {
        Mission();
        Health target = null, beside = null;
        // The target spans x -3 to 3 and the neighbour x 4 to 10, so there is a 1-unit gap and
        // only the splash can reach it.
        Runner.Build(() => { target = Enemy(100); beside = Enemy(100); beside.transform.position = new Vector3(7, 0, 100); });
        Runner.Step(5);

        UIInput.Click(fire.gameObject);

        Assert.True(Runner.RunUntil(() => target.CurrentHealth < 100, 2));
        Assert.Equal(100 - 35, beside.CurrentHealth, 3);
    }

    [Fact]
    public void SideGunsFireByThemselvesAtAnEnemyInsideTheirSphere()
    {
        Mission(mainGun: false, sideGun: true);
        Health near = null, far = null;
        // One enemy ahead at 100 and one behind at 400, out of the side gun's reach.
        Runner.Build(() => { near = Enemy(100); far = Enemy(-400); });

        Runner.RunSeconds(1.5f);

        // A side gun hit does 12 damage.
        Assert.Equal(100 - 12, near.CurrentHealth, 3);
        Assert.Equal(100, far.CurrentHealth);
    }

    [Fact]
    public void TheNextShotReusesTheDespawnedShell()
    {
        Mission();
        Health enemy = null;
        Runner.Build(() => enemy = Enemy(100));
        Runner.Step(5);
        UIInput.Click(fire.gameObject);
        Transform first = pool.transform.GetComponentInChildren<TrajectoryShell>().transform;
        Runner.RunUntil(() => !pool.IsSpawned(first), 2);

        Runner.RunSeconds(1.5f);
        UIInput.Click(fire.gameObject);

        // Inactive children are counted too, so one shell means the pool made no second instance.
        Assert.Single(pool.transform.GetComponentsInChildren<TrajectoryShell>(true));
        Assert.True(pool.IsSpawned(first));
        // Two hits of 35 leave 30 health.
        Assert.True(Runner.RunUntil(() => enemy.CurrentHealth == 100 - 2 * 35, 2));
    }

    [Fact]
    public void ATorpedoSpecialFromInsideTheHullHitsTheEnemyAndSparesThePlayer()
    {
        Mission(player: prefab =>
        {
            prefab.layer = LayerMask.NameToLayer("Player");
            // An 8-unit box spans z -4 to 4, so the tube at z -1 starts inside the hull.
            prefab.AddComponent<BoxCollider>().size = new Vector3(4, 4, 8);
            Transform tube = GunPrefab("Tube").transform;
            tube.SetParent(prefab.transform);
            tube.localPosition = new Vector3(0, 0, -1);
            SpecialFireable torpedo = prefab.AddComponent<SpecialFireable>();
            (torpedo.SpecialPowerType, torpedo.ProjectileType) = (SpecialType.Torpedo, ProjectileType.FlakCannon);
            torpedo.Guns.Add(tube.GetComponent<Gun>());
        });
        Health enemy = null;
        Runner.Build(() => enemy = Enemy(700));
        Runner.Step(5);
        // A stock of one, which the shot must use up.
        Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = 1;

        EventManager.SpecialClicked(SpecialType.Torpedo, 1);
        Runner.RunSeconds(3);

        Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo]);
        // 35 × 1.5 = 52.5 damage, leaving 47.5.
        Assert.Equal(100 - 35 * 1.5f, enemy.CurrentHealth, 3);
        Assert.Equal(Player.GetComponent<PlayerHealth>().StartHealth, Player.GetComponent<PlayerHealth>().CurrentHealth);
    }
}
