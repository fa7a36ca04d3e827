/*
 * Drives tank and nav-agent AI through behaviour trees in a built mission scene and checks the
 * results frame by frame. Mission fills the Database and managers. Rig and Tank assemble a tank
 * the way its prefab holds it. Agent and Unit build plain agents that may pick their tree through
 * SetAI, and Tree, Var and Forever compose the trees. Each test builds its scene, advances time
 * with Runner and asserts on health, gun yaw, positions or the global variable lists. Handlers
 * added to EventManager's static events are removed in finally blocks so they do not reach later
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

public class AITests : EngineTest
{
    /// <summary>
    /// Makes a named shared variable, and a null value leaves the type's default. Tasks here get
    /// name-only variables, and the tree's own list holds the valued one under the same name.
    /// </summary>
    static T Var<T>(string name, object value = null) where T : SharedVariable, new()
    {
        T v = new T { Name = name };
        if (value != null) v.SetValue(value);
        return v;
    }

    /// <summary>
    /// Wraps a root task and its variables in a tree asset. A null root gives the empty trees that
    /// Unit uses as fillers.
    /// </summary>
    static ExternalBehaviorTree Tree(Task root, params SharedVariable[] variables)
    {
        ExternalBehaviorTree tree = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        tree.RootTask = root;
        tree.Variables.AddRange(variables);
        return tree;
    }

    /// <summary>
    /// A repeater that reruns its single child without end, so targeting and firing are evaluated
    /// again on every pass instead of once.
    /// </summary>
    static Repeater Forever(Task child) => new Repeater { repeatForever = true, Children = { child } };

    // The mission scene's managers and the Database entries a LightTank and a ConvoyTruck spawn from.
    internal static void Mission(float health = 200, float damage = 10)
    {
        new GameObject("LoadInScenes").AddComponent<LoadInScenes>();
        new GameObject("GameManager").AddComponent<GameManager>();
        Database db = new GameObject("Database").AddComponent<Database>();
        // The gun prefab fires from a muzzle 2 units ahead of its pivot along local z.
        GameObject gun = Runner.NewPrefab("Cannon");
        Transform muzzle = new GameObject("Muzzle").transform;
        muzzle.SetParent(gun.transform);
        muzzle.localPosition = new Vector3(0, 0, 2);
        gun.AddComponent<Gun>().FirePositions = new[] { muzzle };
        db.Guns.Add(new Database.Gun { ID = "Cannon", Prefab = gun });
        db.Projectiles.Add(new Database.Projectile { Type = ProjectileType.FlakCannon });
        PlayerShipData ship = ScriptableObject.CreateInstance<PlayerShipData>();
        // One main gun slot, 1 unit up, with zero yaw and no rotation limit. A tank built from
        // this data gets one Fireables entry holding this Cannon.
        ship.GunSlots.Add(new ShipDataObject.GunSlot { SlotType = SlotType.MainGunsA1, UpgradeGunNames = new[] { "Cannon" }, Locations = { new Vector3(0, 1, 0) }, YRotation = { 0 }, RotationLimit = { Vector2.zero } });
        EnemyShipData enemy = ScriptableObject.CreateInstance<EnemyShipData>();
        // These stats feed every tank built here. The gun tests expect 30 damage from them in 2.5
        // seconds, which is three volleys of Damage 10.
        enemy.Health = health; enemy.Damage = damage; enemy.FireRate = 1; enemy.Range = 100; enemy.Speed = 0.5f;
        // Both prefabs share the one ship and enemy data object, so a gun slot added to one tank's
        // ShipData reaches the other as well.
        foreach (string id in new[] { "LightTank", "ConvoyTruck" })
        {
            GameObject model = Runner.NewPrefab(id);
            ShipObject data = model.AddComponent<ShipObject>();
            data.ShipData = ship;
            data.EnemyData = enemy;
            db.Tanks.Add(new Database.Tank { ID = id, Prefab = model });
        }
    }

    // A tank as its prefab holds it: the vehicle at the root, the agent with its tree on a child.
    internal static T Rig<T>(GameObject go, ExternalBehaviorTree tree, bool ally = false) where T : EnemyTankAI
    {
        // With gravity off, the rigid body keeps its height although no ground exists in the
        // scene.
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<BRIDAVEX.VehicleController>();
        go.AddComponent<SetVehicleStats>();
        GameObject agent = Child(go, "Agent");
        NavMeshAgent nav = agent.AddComponent<NavMeshAgent>();
        agent.AddComponent<BehaviorTree>().ExternalBehavior = tree;
        // RootGameObject links the child's tree to the root, which holds the vehicle, health and
        // tank components.
        agent.AddComponent<BehaviorHelper>().RootGameObject = go;
        agent.AddComponent<BehaviorEventListener>();
        // Allies get AllyHealth and enemies get EnemyHealth, and both take the same explosion
        // prefab.
        DestroyFxHealth health = ally ? go.AddComponent<AllyHealth>() : go.AddComponent<EnemyHealth>();
        health.ExplosionParticlePrefab = Runner.NewPrefab("Explosion");
        T tank = go.AddComponent<T>();
        tank.TankType = TankType.LightTank;
        tank.Navigator = nav;
        // Front and back are bare children with BoxCollisionEvents but no collider. A test that
        // needs blocking adds its own BoxCollider.
        tank.FrontCollision = Child(go, "Front").AddComponent<BoxCollisionEvents>();
        tank.BackCollision = Child(go, "Back").AddComponent<BoxCollisionEvents>();
        return tank;
    }

    static GameObject Child(GameObject parent, string name)
    {
        // SetParent with false keeps the zero local position, so each child starts at its parent's
        // origin.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Builds the tank inside Runner.Build and hands it out through the captured local. The tree
    /// may be null for tanks that only need to register or die.
    /// </summary>
    static T Tank<T>(Vector3 position, ExternalBehaviorTree tree = null, bool ally = false) where T : EnemyTankAI
    {
        T tank = null;
        Runner.Build(() =>
        {
            GameObject go = new GameObject("Tank");
            go.transform.position = position;
            tank = Rig<T>(go, tree, ally);
        });
        return tank;
    }

    // A plain nav agent running a tree, with SetAI when the unit picks its tree by type.
    static GameObject Agent(string name, Vector3 position, ExternalBehaviorTree tree, System.Action<GameObject> more = null)
    {
        GameObject go = null;
        Runner.Build(() =>
        {
            go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<BehaviorTree>().ExternalBehavior = tree;
            // The extra set-up runs in the same Build, after the agent and tree exist, so
            // components such as SetAI join that build.
            more?.Invoke(go);
        });
        return go;
    }

    /// <summary>
    /// A tagged target whose 2-unit box the tank's shots can hit. Its Health is what the gun tests
    /// read.
    /// </summary>
    static Health Player(Vector3 position)
    {
        GameObject go = new GameObject("Player") { tag = "Player" };
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        return go.AddComponent<Health>();
    }

    /// <summary>
    /// On each pass, if every gun can hit the target, they lock on and fire; otherwise the guns
    /// swing back to zero yaw. LayerMask -1 sets every bit, so no layer is left out of the hit
    /// check.
    /// </summary>
    static ExternalBehaviorTree GunTree(GameObject target) => Tree(Forever(new Selector
    {
        Children =
        {
            new Sequence { Children = {
                new TankCanHitTarget { AllGuns = true, LayerMask = -1, Target = Var<SharedGameObject>("Target") },
                new TankLockOnTarget { AllGuns = true, Target = Var<SharedGameObject>("Target") },
                new TankFire { AllGuns = true, Target = Var<SharedGameObject>("Target") } } },
            new TankGunRotate { AllGuns = true, Rotation = Vector3.zero }
        }
    }), Var<SharedGameObject>("Target", target));

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TankTurnsItsGunAndFiresAtThePlayerOnlyInSight(bool inSight)
    {
        Mission();
        Health player = Player(new Vector3(30, 0, 0));
        // A 10-unit-high wall at x 15 stands between the tank at the origin and the player at x
        // 30.
        if (!inSight)
        {
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(15, 0, 0);
            wall.AddComponent<BoxCollider>().size = new Vector3(1, 10, 10);
        }
        EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, GunTree(player.gameObject));

        Runner.RunSeconds(2.5f);

        Gun gun = tank.Fireables[0].Guns[0];
        // In sight, three volleys of 10 take health from 100 to 70, and the gun faces the player
        // along +x at yaw 90. When blocked, no damage is done and the guns rest at the fallback
        // yaw 0.
        Assert.Equal(inSight ? 70f : 100f, player.CurrentHealth);
        Assert.Equal(inSight ? 90f : 0f, gun.transform.eulerAngles.y, 1f);
    }

    [Fact]
    public void TankFireWithAllGunsFiresEveryGunSlotSoTheSplitDamageAddsUpToTheFullVolley()
    {
        Mission();
        // The second slot sits 1 unit behind the first, and the shared ship data gives it to this
        // tank too.
        Database.Instance.Tanks[0].Prefab.GetComponent<ShipObject>().ShipData.GunSlots.Add(new ShipDataObject.GunSlot
            { SlotType = SlotType.MainGunsA2, UpgradeGunNames = new[] { "Cannon" }, Locations = { new Vector3(0, 1, -1) }, YRotation = { 0 }, RotationLimit = { Vector2.zero } });
        Health player = Player(new Vector3(30, 0, 0));
        EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, GunTree(player.gameObject));

        Runner.RunSeconds(2.5f);

        Assert.Equal(2, tank.Fireables.Count);
        // Two guns lose the player the same 30 as one gun did, so each volley's damage is split
        // across the slots rather than dealt per gun.
        Assert.Equal(70f, player.CurrentHealth);
    }

    [Fact]
    public void TankAttackPicksTheNearestTaggedTargetAndFiresThroughTheListener()
    {
        Mission();
        GameObject shell = Runner.NewPrefab("Shell");
        shell.AddComponent<Projectile>();
        Database.Instance.Projectiles[0].Shell = shell;
        var shells = new List<Projectile>();
        // Instantiates the requested prefab and records its Projectile so the shot can be
        // inspected.
        EventManager.ReturnDelegate<GameObject> spawn = p => { GameObject go = Object.Instantiate(p); shells.Add(go.GetComponent<Projectile>()); return go; };
        EventManager.OnRequestSpawnProjectile += spawn;
        try
        {
            // The allies are 20 and 10 units from the tank, so the one at x -10 is the nearest.
            foreach (Vector3 at in new[] { new Vector3(0, 0, -20), new Vector3(-10, 0, 0) })
            {
                GameObject ally = new GameObject("Ally") { tag = "Ally" };
                ally.transform.position = at;
                ally.AddComponent<BoxCollider>();
            }
            EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, Tree(new TankAttack { useTags = true, targetTag = "Ally", maximalAttackDistance = 900, returnedObject = Var<SharedGameObject>("Attacked") }));

            Runner.RunSeconds(0.5f);

            Assert.Equal(new Vector3(-10, 0, 0), ((GameObject)tank.GetComponentInChildren<BehaviorTree>().GetVariable("Attacked").GetValue()).transform.position);
            // Aiming at (-10,0,0) from the origin turns the gun to yaw 270. The shell carries the
            // enemy's 10 damage and names the firing tank as its origin.
            Assert.Equal(270f, tank.Fireables[0].Guns[0].transform.eulerAngles.y, 1f);
            Assert.Equal(10f, shells[0].damage);
            Assert.Same(tank.transform, shells[0].shipOrigin);
        }
        finally { EventManager.OnRequestSpawnProjectile -= spawn; }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AttackTasksTurnToTheRemainingTaggedTargetOnceTheNearestIsDestroyed(bool ship)
    {
        Mission();
        var allies = new List<GameObject>();
        foreach (Vector3 at in new[] { new Vector3(-10, 0, 0), new Vector3(0, 0, -20) })
        {
            GameObject ally = new GameObject("Ally") { tag = "Ally" };
            ally.transform.position = at;
            ally.AddComponent<BoxCollider>();
            allies.Add(ally);
        }
        // The theory runs the same switch of targets for both ShipAttack and TankAttack.
        Task attack = ship
            ? new ShipAttack { useTags = true, targetTag = "Ally", returnedObject = Var<SharedGameObject>("Attacked") }
            : new TankAttack { useTags = true, targetTag = "Ally", maximalAttackDistance = 900, returnedObject = Var<SharedGameObject>("Attacked") };
        EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, Tree(attack));
        Runner.RunSeconds(0.5f);

        // Destroying the nearest ally leaves only the one at (0,0,-20), which lies behind the tank
        // at yaw 180.
        Object.Destroy(allies[0]);
        Runner.RunSeconds(1f);

        Assert.Same(allies[1], tank.GetComponentInChildren<BehaviorTree>().GetVariable("Attacked").GetValue());
        Assert.Equal(180f, tank.Fireables[0].Guns[0].transform.eulerAngles.y, 1f);
    }

    [Fact]
    public void EnemyHealthAndDamageScaleWithTheDifficultyEventManagerAnswers()
    {
        EventManager.GenericReturn<float> difficulty = () => 1.5f;
        EventManager.OnRequestDifficulty += difficulty;
        try
        {
            // With difficulty 1.5, health 200 becomes 300 and damage 10 becomes 15, so the first
            // hit takes the player from 100 to 85.
            Mission(health: 200, damage: 10);
            Health player = Player(new Vector3(0, 0, 30));
            EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, GunTree(player.gameObject));

            Runner.Step();
            // RunUntil stops at the first hit, so exactly one volley is counted.
            Runner.RunUntil(() => player.CurrentHealth < 100, 1f);

            Assert.Equal(300f, tank.GetComponent<Health>().CurrentHealth);
            Assert.Equal(85f, player.CurrentHealth);
        }
        finally { EventManager.OnRequestDifficulty -= difficulty; }
    }

    [Fact]
    public void TankDrivesAlongItsAgentsPathAndBacksOffWhenItsFrontIsBlocked()
    {
        Mission();
        GameObject goal = new GameObject("Goal");
        goal.transform.position = new Vector3(0, 0, 40);
        EnemyTankAI tank = Tank<EnemyTankAI>(Vector3.zero, Tree(new Seek { target = Var<SharedGameObject>("Goal") }, Var<SharedGameObject>("Goal", goal)));
        // Rig leaves the front sensor without a collider. This trigger box 3 units ahead gives it
        // one, and the rock placed 3 units ahead of the tank later overlaps it.
        BoxCollider front = tank.FrontCollision.gameObject.AddComponent<BoxCollider>();
        front.isTrigger = true;
        tank.FrontCollision.transform.localPosition = new Vector3(0, 0, 3);

        Runner.RunSeconds(1f);
        Assert.Equal(1f, tank.VehicleController.throttleInput);
        Assert.True(tank.transform.position.z > 1f);

        GameObject rock = new GameObject("Rock");
        rock.transform.position = tank.transform.position + new Vector3(0, 0, 3);
        rock.AddComponent<BoxCollider>();
        Runner.RunSeconds(0.1f);
        Assert.True(tank.Drivebackwards);
        Assert.Equal(-1f, tank.VehicleController.throttleInput);

        // The back-off ends within 3 seconds, and one step later the throttle is forward again.
        Assert.True(Runner.RunUntil(() => !tank.Drivebackwards, 3f));
        Runner.Step();
        Assert.Equal(1f, tank.VehicleController.throttleInput);
    }

    [Fact]
    public void SeekReachesItsTargetAndEnds()
    {
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(20, 0, 10);
        GameObject agent = Agent("Seeker", Vector3.zero, Tree(new Seek { target = Var<SharedGameObject>("Target") }, Var<SharedGameObject>("Target", target)));

        // Seek is not wrapped in a repeater, so once the agent arrives within 0.2 the tree ends
        // and the manager's list is empty after the next step.
        Assert.True(Runner.RunUntil(() => Vector3.Distance(agent.transform.position, target.transform.position) <= 0.2f, 3f));
        Runner.Step();
        Assert.Empty(BehaviorManager.instance.BehaviorTrees);
    }

    [Fact]
    public void WanderAreaPicksPointsInsideItsArea()
    {
        Vector3 start = new Vector3(5, 0, 5);
        // A minimum and maximum of 10 fix each leg's length, and staying in range keeps the agent
        // within 10 of (5,0,5).
        GameObject agent = Agent("Wanderer", start, Tree(new WanderArea { minWanderDistance = 10, maxWanderDistance = 10, stayInRangeOfStartPosition = true }));

        float farthest = 0, travelled = 0;
        Vector3 last = start;
        for (int i = 0; i < 500; i++)
        {
            Runner.Step();
            farthest = Mathf.Max(farthest, Vector3.Distance(start, agent.transform.position));
            travelled += Vector3.Distance(last, agent.transform.position);
            last = agent.transform.position;
        }
        // A peak between 9 and 10.01 shows it reached the limit without passing it. Travelling
        // over 20 means it covered more than two 10-unit legs.
        Assert.InRange(farthest, 9f, 10.01f);
        Assert.True(travelled > 20f);
    }

    [Fact]
    public void CircleAttackCirclesTheTargetAndSingleFlankGoesToItsSide()
    {
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(50, 0, 50);
        GameObject circler = Agent("Circler", new Vector3(50, 0, 0), Tree(new CircleAttack { target = Var<SharedGameObject>("Target"), CircleRadius = 20f }, Var<SharedGameObject>("Target", target)));
        GameObject flanker = Agent("Flanker", new Vector3(0, 0, 50), Tree(new SingleFlank { Target = Var<SharedGameObject>("Target") }, Var<SharedGameObject>("Target", target)));

        // Ten seconds let the circler settle onto its circle before the 400 checked steps begin.
        Runner.RunSeconds(10f);
        var directions = new List<Vector3>();
        for (int i = 0; i < 400; i++)
        {
            Runner.Step();
            Vector3 offset = circler.transform.position - target.transform.position;
            // At every step the circler must stay between 12 and 20.01 from the target, with 20
            // being the circle radius.
            Assert.InRange(offset.magnitude, 12f, 20.01f);
            directions.Add(offset);
        }
        // Some offset more than 90 degrees from the first shows the circler moved around the
        // target instead of holding one point.
        Assert.True(directions.Exists(d => Vector3.Angle(d, directions[0]) > 90f));
        // This checks that the flanker ends within 0.01 of the target's own position.
        Assert.True(Vector3.Distance(flanker.transform.position, new Vector3(50, 0, 50)) < 0.01f);
    }

    static void Unit(GameObject go, AIType type, ExternalBehaviorTree tree, System.Action<SetAI> set = null)
    {
        SetAI ai = go.AddComponent<SetAI>();
        ai.aiType = type;
        // SetAI's AI list is indexed by the AIType value, so entries before the type's index get
        // empty trees and the given tree goes at that index.
        for (int i = 0; i <= (int)type; i++) ai.AI.Add(i == (int)type ? tree : Tree(null));
        set?.Invoke(ai);
    }

    [Fact]
    public void SetAIPicksTheTreeForItsTypeAndPushesItsVariables()
    {
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(40, 0, 0);
        GameObject[] points = { new GameObject("P1"), new GameObject("P2") };
        // The tree's own Speed of 1 and its empty Patrol list are what SetAI must overwrite.
        ExternalBehaviorTree patrol = Tree(new Seek { speed = Var<SharedFloat>("Speed"), target = Var<SharedGameObject>("Target") },
            Var<SharedFloat>("Speed", 1f), Var<SharedGameObject>("Target", target), Var<SharedGameObjectList>("Patrol"));
        GameObject boat = Agent("Boat", Vector3.zero, null, go => Unit(go, AIType.Patrol, patrol, ai =>
        {
            ai.SetSpeed = true;
            ai.Speed = 20;
            ai.PatrolWayPoints.AddRange(points);
        }));

        Runner.RunSeconds(1f);

        BehaviorTree tree = boat.GetComponent<BehaviorTree>();
        Assert.Same(patrol, tree.ExternalBehavior);
        Assert.Equal("Boat Patrol", boat.name);
        Assert.Equal(points, (List<GameObject>)tree.GetVariable("Patrol").GetValue());
        Assert.Equal(20f, boat.GetComponent<NavMeshAgent>().speed);
        // Speed 20 for one second takes the boat from x 0 to about x 20, halfway to the target at
        // x 40. That holds only if the pushed speed replaced 1.
        Assert.Equal(20f, boat.transform.position.x, 0.5f);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ConvoyDrivesToTheWaypointOnceItsEscortsAreInPlace(bool escorted)
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject waypoint = new GameObject("WayPoint");
        waypoint.transform.position = new Vector3(0, 0, 60);
        ExternalBehaviorTree convoyTree = Tree(new ConvoyDestination
        {
            target = Var<SharedGameObject>("WayPoint"), IsAlone = Var<SharedBool>("IsAlone"), speed = Var<SharedFloat>("Speed"),
            DefendPositions = Var<SharedGameObjectList>("DefencivePositions"), stopDistance = 1f
        }, Var<SharedGameObject>("WayPoint"), Var<SharedBool>("IsAlone"), Var<SharedFloat>("Speed", 5f));
        GameObject truck = Agent("Truck", Vector3.zero, null, go => Unit(go, AIType.Convoy, convoyTree, ai =>
        {
            ai.ConvoyWayPoint = waypoint;
            ai.ConvoyIsAlone = !escorted;
        }));
        ExternalBehaviorTree escortTree = Tree(new ConvoyDefence
        {
            target = Var<SharedGameObject>("Convoy"), ConvoyToBeDefended = Var<SharedGameObject>("Convoy"),
            Agents = Var<SharedGameObjectList>("Agents"), speed = 10f, stopDistance = 1f
        }, Var<SharedGameObject>("Convoy"));
        var escorts = new List<GameObject>();
        for (int i = 0; escorted && i < 3; i++)
            escorts.Add(Agent("Escort", new Vector3(-20 + 20 * i, 0, -20), null, go => Unit(go, AIType.ConvoyDefence, escortTree, ai => ai.ConvoyToDefend = truck)));

        Runner.RunSeconds(1f);
        // With escorts, the truck still sits at the origin after a second; alone, it has already
        // moved.
        Assert.Equal(escorted, truck.transform.position == Vector3.zero);

        Assert.True(Runner.RunUntil(() => Vector3.Distance(truck.transform.position, waypoint.transform.position) < 1f, 30f));
        Runner.RunSeconds(3f);
        foreach (GameObject escort in escorts)
            Assert.InRange(Vector3.Distance(escort.transform.position, truck.transform.position), 5f, 12f);
    }

    [Fact]
    public void GameManagerRegistersUnitsHandsOutPrioritiesAndAnswersTheRandomEnemyRequest()
    {
        Mission();
        // The tank deaths below must leave this wreck prefab at each tank's position.
        Object.FindObjectOfType<GameManager>().EnemyDestroyedEffect = Runner.NewPrefab("Wreck");
        // Instantiates whatever prefab it is asked for and returns the copy.
        EventManager.ReturnDelegate<GameObject> spawn = p => Object.Instantiate(p);
        EventManager.OnRequestSpawnProjectile += spawn;
        try
        {
            EnemyTankAI first = Tank<EnemyTankAI>(Vector3.zero), second = Tank<EnemyTankAI>(new Vector3(20, 0, 0));
            AllyConvoy ally = Tank<AllyConvoy>(new Vector3(-20, 0, 0), ally: true);
            Runner.Step();

            // Priorities count up per side: the enemies get 1 and 2, and the lone ally gets 1.
            Assert.Equal(new[] { 1, 2, 1 }, new[] { first.Navigator.avoidancePriority, second.Navigator.avoidancePriority, ally.Navigator.avoidancePriority });
            Assert.Equal(new[] { first.gameObject, second.gameObject }, (List<GameObject>)GlobalVariables.Instance.GetVariable("Enemy").GetValue());
            Assert.Equal(new[] { ally.gameObject }, (List<GameObject>)GlobalVariables.Instance.GetVariable("Targets").GetValue());
            Assert.Contains(EventManager.RequestRandomEnemy(null), new[] { first.transform, second.transform });

            // 1000 damage is far over the 200 health, so both tanks die. After that no enemy is
            // left to hand out, and a wreck stands where each one died.
            first.GetComponent<Health>().Damage(1000);
            second.GetComponent<Health>().Damage(1000);
            Assert.Null(EventManager.RequestRandomEnemy(null));
            Assert.Equal(new[] { Vector3.zero, new Vector3(20, 0, 0) },
                System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Wreck(Clone)").Select(t => t.position).OrderBy(p => p.x));
        }
        finally { EventManager.OnRequestSpawnProjectile -= spawn; }
    }

    [Fact]
    public void EnemySpawnerSpawnsItsEnemyAtItsPlace()
    {
        Mission();
        GameObject prefab = Runner.NewPrefab("EnemyTank");
        // The prefab is rigged like a live tank with no tree and is registered under HeavyTank so
        // the spawner can find it.
        Rig<EnemyTankAI>(prefab, null);
        Database.Instance.Enemies.Add(new Database.Enemy { Type = TankType.HeavyTank, Prefab = prefab });
        Runner.Build(() =>
        {
            GameObject go = new GameObject("Spawner");
            go.transform.position = new Vector3(10, 0, 5);
            go.AddComponent<EnemySpawner>().Type = TankType.HeavyTank;
        });
        Runner.Step();

        EnemyTankAI tank = Object.FindObjectOfType<EnemyTankAI>();
        // The spawned tank is unparented at the spawner's place, has the single gun slot from
        // Mission, and joins the Enemy list.
        Assert.Null(tank.transform.parent);
        Assert.Equal(new Vector3(10, 0, 5), tank.transform.position);
        Assert.Single(tank.Fireables);
        Assert.Equal(new[] { tank.gameObject }, (List<GameObject>)GlobalVariables.Instance.GetVariable("Enemy").GetValue());
    }

    [Fact]
    public void AllyConvoyRegistersAsATargetAndItsDeathRaisesAllyKilled()
    {
        Mission();
        var killed = new List<Transform>();
        EventManager.GenericDelegate<Transform> onKilled = killed.Add;
        EventManager.OnAllyKilled += onKilled;
        try
        {
            AllyConvoy convoy = Tank<AllyConvoy>(Vector3.zero, ally: true);
            Runner.Step();
            Assert.Equal(new[] { convoy.gameObject }, (List<GameObject>)GlobalVariables.Instance.GetVariable("Targets").GetValue());
            // The model spawned under the convoy is moved to the Ally layer.
            Assert.Equal(LayerMask.NameToLayer("Ally"), convoy.transform.Find("ConvoyTruck(Clone)").gameObject.layer);

            convoy.GetComponent<Health>().Damage(1000);
            Runner.Step();
            Assert.Equal(new[] { convoy.transform }, killed);
            // Unity's overloaded equality makes a destroyed component compare equal to null.
            Assert.True(convoy == null);
        }
        finally { EventManager.OnAllyKilled -= onKilled; }
    }
}
