using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using WelbeVel.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MissionTests : EngineTest
{
    int completed, failed;

    /// <summary>
    /// The mission events are static. Handlers added here are removed in Dispose, or earlier test
    /// instances would go on counting.
    /// </summary>
    public MissionTests()
    {
        MissionEvents.OnMissionComplete += Completed;
        MissionEvents.OnMissionFail += Failed;
    }

    void Completed() => completed++;
    void Failed() => failed++;

    public override void Dispose()
    {
        MissionEvents.OnMissionComplete -= Completed;
        MissionEvents.OnMissionFail -= Failed;
        base.Dispose();
    }

    /// <summary>
    /// Looks up both public and non-public instance fields. Mission's Data and Objectives are
    /// private.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static ObjectiveConditionData Condition(ConditionType type, Action<ObjectiveConditionData> set)
    {
        var data = new ObjectiveConditionData { ConditionType = type };
        set(data);
        return data;
    }

    static void Level(int difficulty) =>
        Runner.Build(() => new GameObject("LoadInScenes").AddComponent<LoadInScenes>().Difficulty = difficulty);

    /// The Mission object with its data asset and one objective per condition list.
    static Mission MissionScene(params ObjectiveConditionData[][] objectives)
    {
        Mission mission = null;
        Runner.Build(() =>
        {
            mission = new GameObject("Mission").AddComponent<Mission>();
            var data = ScriptableObject.CreateInstance<MissionDataObject>();
            // Only one difficulty entry exists, so difficulty 0 finds a modifier and higher
            // difficulties find none.
            data.DifficultyModifiers.Add(new MissionDataObject.Difficulty { BaseDifficultyModifier = -0.8f });
            Set(mission, "Data", data);
            var list = new List<MissionObjective>();
            foreach (var conditions in objectives)
                list.Add(new MissionObjective { ObjectiveConditionData = new List<ObjectiveConditionData>(conditions) });
            Set(mission, "Objectives", list);
        });
        return mission;
    }

    /// MissionDestructibles with Easy/Normal/Hard children holding targets with Health.
    static T Destructibles<T>(int easy, int normal = 0, int hard = 0, Action<Transform> more = null) where T : MissionDestructibles
    {
        T group = null;
        Runner.Build(() =>
        {
            var go = new GameObject("Targets");
            foreach (var (name, count) in new[] { ("Easy", easy), ("Normal", normal), ("Hard", hard) })
            {
                var parent = new GameObject(name).transform;
                parent.SetParent(go.transform);
                for (int i = 0; i < count; i++)
                    new GameObject(name + i).AddComponent<Health>().transform.SetParent(parent);
            }
            more?.Invoke(go.transform);
            // The component is added last, so its Awake sees the Easy/Normal/Hard targets and
            // anything added by the callback.
            group = go.AddComponent<T>();
        });
        return group;
    }

    static GameObject Body(string name, Vector3 at)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        // A kinematic body lets a collider moved by its transform still raise trigger events.
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    /// The menu's selection relay, the managers it feeds and the briefing over a catalogue of missions.
    static LoadInScenesEvents SelectionMenu(int missions, out MissionDescriptions briefing)
    {
        MissionDescriptions panel = null;
        LoadInScenesEvents relay = null;
        Runner.Build(() =>
        {
            new GameObject("LoadInScenes").AddComponent<LoadInScenes>();
            new GameObject("LevelManager").AddComponent<LevelManager>();
            var database = new GameObject("Database").AddComponent<Database>();
            for (int i = 1; i <= missions; i++)
            {
                var data = ScriptableObject.CreateInstance<MissionDataObject>();
                data.SubTitle = "Mission title " + i;
                data.HardMoneyReward = 800;
                data.HardGoldReward = 3;
                database.Missions.Add(data);
            }
            panel = new GameObject("Briefing").AddComponent<MissionDescriptions>();
            var c = panel.DescriptionComponents = new MissionDescriptions.Components();
            Text Label(string name) => new GameObject(name).AddComponent<Text>();
            (c.episodeTitle, c.missionNumber, c.missionTitle) = (Label("Episode"), Label("Number"), Label("Title"));
            (c.missionDescription, c.missionOverview, c.gold, c.money) = (Label("Description"), Label("Overview"), Label("Gold"), Label("Money"));
            relay = new GameObject("Selection").AddComponent<LoadInScenesEvents>();
        });
        // One frame so the relay and briefing run their start-up before the clicks.
        Runner.Step();
        briefing = panel;
        return relay;
    }

    [Theory]
    [InlineData(false, "800", "3")]
    [InlineData(true, "400", "0")]
    public void MenuSelectionReachesLoadInScenesLevelManagerAndBriefing(bool replay, string money, string gold)
    {
        if (replay)
            PlayerPrefs.SetInt("Completed5Difficulty2", 1);
        I2.Loc.LocalizationManager.AddTranslation("Episodes/Episode 02 Title", "The Baltics");
        var relay = SelectionMenu(5, out var briefing);

        Click("Baltics", () => relay.Campain(1));
        Click("Hard", () => relay.Difficulty(2));
        Click("Mission5", () => relay.Mission(5));

        // Campaign index 1 is stored as campaign 2, and "Episodes/Episode 02 Title" supplies the
        // episode title.
        Assert.Equal((2, 5, 2), (LoadInScenes.Instance.CurrentCampaign, LoadInScenes.Instance.CurrentMission, LoadInScenes.Instance.Difficulty));
        Assert.Equal(5, LevelManager.Instance.CurrentLevel);
        Assert.Equal("The Baltics", briefing.DescriptionComponents.episodeTitle.text);
        Assert.Equal("Mission title 5", briefing.DescriptionComponents.missionTitle.text);
        Assert.Equal((money, gold), (briefing.DescriptionComponents.money.text, briefing.DescriptionComponents.gold.text));
    }

    [Fact]
    public void EachEpisodeBriefsItsFirstMission()
    {
        var relay = SelectionMenu(25, out var briefing);
        var shown = new List<string>();

        for (int episode = 0; episode < 5; episode++)
        {
            Click("Episode" + episode, () => relay.Campain(episode));
            shown.Add(briefing.DescriptionComponents.missionTitle.text);
        }

        // Episodes 0 to 4 open at missions 1, 4, 11, 18 and 25.
        Assert.Equal(new[] { 1, 4, 11, 18, 25 }.Select(m => "Mission title " + m), shown);
    }

    [Fact]
    public void ObjectivesRunInOrderAndEarlierKillsCountWhenTheirTurnComes()
    {
        Level(0);
        var first = Destructibles<MissionDestructibles>(1);
        var second = Destructibles<MissionDestructibles>(1);
        var mission = MissionScene(
            new[] { Condition(ConditionType.DestroyTargets, d => { d.Destructibles = new[] { first }; d.RequiredTargets = 1; }) },
            new[] { Condition(ConditionType.DestroyTargets, d => { d.Destructibles = new[] { second }; d.RequiredTargets = 1; }) });
        // The HUD's objective list, which redraws on each objective's start.
        Runner.Build(() =>
        {
            var line = Runner.NewPrefab("Line");
            line.AddComponent<Text>();
            new GameObject("Objectives").AddComponent<MissionObjectiveUI>().ObjectiveTextPrefab = line;
        });
        Runner.Step();

        // A kill for the second objective counts while the first objective is still running. When
        // the second objective starts, it is already met, so one more kill ends the mission.
        EventManager.EnemyKilled(second.DestructibleItems[0]);
        Runner.Step();
        Assert.Equal(0, mission.CurrentObjectiveIndex);
        EventManager.EnemyKilled(first.DestructibleItems[0]);
        Runner.Step();

        Assert.True(Logged("OBJECTIVE 1 COMPLETE") && Logged("MISSION COMPLETE"));
        Assert.Equal((1, 0), (completed, failed));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void PlayerDeathOrAnExternalFailEndsTheMissionFailedUnlessItIsWon(bool playerDies, bool wonFirst)
    {
        Level(0);
        var targets = Destructibles<MissionDestructibles>(1);
        MissionScene(new[] { Condition(ConditionType.DestroyTargets, d => { d.Destructibles = new[] { targets }; d.RequiredTargets = 1; }) });
        Runner.Step();

        if (wonFirst)
            EventManager.EnemyKilled(targets.DestructibleItems[0]);
        if (playerDies)
            EventManager.PlayerKilled();
        else
            MissionEvents.ExternalFailMission();
        // After the mission has ended either way, a later kill must not change the outcome.
        Runner.Step(5);
        EventManager.EnemyKilled(targets.DestructibleItems[0]);

        Assert.Equal(!wonFirst, Logged("MISSION FAIL"));
        Assert.Equal(wonFirst ? (1, 0) : (0, 1), (completed, failed));
    }

    [Fact]
    public void AMissionWhoseOnlyObjectiveIsMetAtStartCompletesOnceAndIgnoresALaterDeath()
    {
        Level(0);
        var targets = Destructibles<MissionDestructibles>(1);
        // Zero required targets: the objective is met at start with no index error, and the
        // mission is not failed afterwards.
        MissionScene(new[] { Condition(ConditionType.DestroyTargets, d => { d.Destructibles = new[] { targets }; d.RequiredTargets = 0; }) });
        Runner.Step(3);
        Assert.Equal(1, completed);
        Assert.False(Logged("ArgumentOutOfRange"));

        EventManager.PlayerKilled();
        Runner.Step();

        Assert.Equal((1, 0), (completed, failed));
        Assert.False(Logged("MISSION FAIL"));
    }

    [Theory]
    [InlineData(0, 0.5f)]
    [InlineData(2, 1f)]
    public void RequestedDifficultyModifierIsAtLeastHalfAndOneWithoutData(int difficulty, float expected)
    {
        Level(difficulty);
        MissionScene(new[] { Condition(ConditionType.TimeLimit, d => d.TimeLimit = 60) });
        Runner.Build(() => new GameObject("Account").AddComponent<Account>());
        Runner.Step();

        // The data's -0.8 is raised to the 0.5 floor at difficulty 0. Difficulty 2 has no entry
        // and gets 1.
        Assert.Equal(expected, EventManager.RequestDifficulty());
        Assert.Equal(difficulty == 0, Logged("Current mission modifier is: 0.5"));
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(2, 3)]
    public void DestroyTargetsNeedsAQuarterMoreKillsPerDifficultyStep(int difficulty, int kills)
    {
        Level(difficulty);
        var targets = Destructibles<MissionDestructibles>(2, 1, 1);
        var radar = new List<Transform>();
        EventManager.GenericDelegate<Transform> register = radar.Add;
        EventManager.OnRegisterTargetEnemy += register;
        MissionScene(new[] { Condition(ConditionType.DestroyTargets, d => { d.Destructibles = new[] { targets }; d.RequiredTargets = 2; }) });
        Runner.Step();
        EventManager.OnRegisterTargetEnemy -= register;

        // Every target in the group goes on the radar in order, 2 easy, 1 normal and 1 hard,
        // whatever the difficulty.
        Assert.Equal(targets.DestructibleItems, radar);
        for (int i = 0; i < kills; i++)
        {
            Assert.Equal(0, completed);
            EventManager.EnemyKilled(targets.DestructibleItems[i]);
        }
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DestroyTargetsCountsEachGroupAgainstItsOwnQuota()
    {
        Level(0);
        var tanks = Destructibles<MissionDestructibles>(2);
        var guns = Destructibles<MissionDestructibles>(1);
        MissionScene(new[] { Condition(ConditionType.DestroyTargets, d =>
        {
            d.Destructibles = new[] { tanks, guns };
            d.UseSeperateRequiredTargets = true;
            d.GroupRequiredTargets = new uint[] { 1, 1 };
        }) });
        Runner.Step();

        EventManager.EnemyKilled(tanks.DestructibleItems[0]);
        // Extra kills in one group don't make up for another group's quota.
        EventManager.EnemyKilled(tanks.DestructibleItems[1]);
        Assert.Equal(0, completed);
        EventManager.EnemyKilled(guns.DestructibleItems[0]);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void DrivingIntoTheDestinationCompletesReachDestination()
    {
        Level(0);
        Transform destination = null, player = null;
        Runner.Build(() =>
        {
            destination = new GameObject("Destination").transform;
            destination.position = new Vector3(100, 0, 0);
            player = Body("Player", Vector3.zero).transform;
        });
        var blips = new List<Transform>();
        EventManager.GenericDelegate<Transform> register = blips.Add, unregister = t => blips.Remove(t);
        EventManager.OnRegisterDestination += register;
        EventManager.OnUnregisterDestination += unregister;
        MissionScene(new[] { Condition(ConditionType.ReachDestination, d => d.Destination = destination) });

        Runner.RunSeconds(1);
        Assert.Equal(new[] { destination }, blips);
        Assert.Equal(0, completed);
        // 20 units short of the destination counts as arrived. Its blip must be removed when the
        // objective completes.
        player.position = new Vector3(80, 0, 0);
        Runner.RunSeconds(0.5f);
        EventManager.OnRegisterDestination -= register;
        EventManager.OnUnregisterDestination -= unregister;

        Assert.Equal(1, completed);
        Assert.Empty(blips);
    }

    [Fact]
    public void ProtectConvoyFailsWhenFewerThanRequiredAreAlive()
    {
        Level(0);
        var convoy = Destructibles<ConvoyObjective>(3);
        MissionScene(new[] { Condition(ConditionType.ProtectTargets, d => { d.Destructibles = new[] { convoy }; d.RequiredTargets = 2; }) });
        Runner.Step();

        // 3 trucks with 2 required: losing one leaves enough, and losing a second fails the
        // objective.
        EventManager.AllyKilled(convoy.DestructibleItems[0]);
        Assert.Equal(0, failed);
        EventManager.AllyKilled(convoy.DestructibleItems[1]);
        Assert.Equal((0, 1), (completed, failed));
    }

    [Theory]
    [InlineData(ConditionType.ProtectTargets, 1, 0)]
    [InlineData(ConditionType.DestroyTargets, 0, 1)]
    public void ConvoyReachingItsWaypointWinsAnEscortAndLosesAnAttack(ConditionType type, int win, int loss)
    {
        Level(0);
        var convoy = Destructibles<ConvoyObjective>(3, more: root =>
        {
            var waypoint = new GameObject("Waypoint");
            waypoint.transform.position = new Vector3(50, 0, 0);
            waypoint.AddComponent<SphereCollider>().radius = 5;
            waypoint.AddComponent<TriggerObject>();
            waypoint.transform.SetParent(root);
        });
        MissionScene(new[] { Condition(type, d => { d.Destructibles = new[] { convoy }; d.RequiredTargets = 2; }) });
        foreach (var truck in convoy.DestructibleItems)
        {
            truck.gameObject.AddComponent<BoxCollider>();
            truck.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }
        Runner.RunSeconds(0.5f);

        // Two trucks, the required number, move into the waypoint's 5-unit trigger. An escort wins
        // there, while an attack on the convoy is lost.
        convoy.DestructibleItems[0].position = convoy.DestructibleItems[1].position = new Vector3(50, 0, 0);
        Runner.RunSeconds(0.5f);

        Assert.Equal((win, loss), (completed, failed));
    }

    [Theory]
    [InlineData(true, 1, 0)]
    [InlineData(false, 0, 1)]
    public void TimeLimitEndsTheObjectiveOnceAtZeroAsSet(bool successOnZero, int win, int loss)
    {
        Level(0);
        MissionScene(new[] { Condition(ConditionType.TimeLimit, d => { d.TimeLimit = 3; d.SuccessOnZero = successOnZero; }) });

        // At 2.9 of 3 seconds nothing has ended. By 4.9 the objective has ended exactly once.
        Runner.RunSeconds(2.9f);
        Assert.Equal((0, 0), (completed, failed));
        Runner.RunSeconds(2);

        Assert.Equal((win, loss), (completed, failed));
    }

    /// The defence object as a mission scene holds it, inactive until its objective enables it.
    static GameObject Defence()
    {
        GameObject defence = null;
        Runner.Build(() =>
        {
            var tank = Runner.NewPrefab("EnemyTank");
            tank.AddComponent<Rigidbody>();
            tank.AddComponent<BRIDAVEX.VehicleController>();
            tank.AddComponent<UnityEngine.AI.NavMeshAgent>();
            tank.AddComponent<EnemyTankAI>().enabled = false;
            tank.AddComponent<SetAI>().assignAiType = false;
            tank.AddComponent<SetVehicleStats>();
            defence = new GameObject("DefendTerritory");
            defence.SetActive(false);
            var objective = defence.AddComponent<DefendTerritoryObjective>();
            objective.EnemyTankPrefab = tank;
            Transform Child(string name, Vector3 at)
            {
                var parent = new GameObject(name + "s").transform;
                var child = new GameObject(name).transform;
                child.position = at;
                child.SetParent(parent);
                return parent;
            }
            objective.SpawnLocationsParent = Child("Spawn", new Vector3(200, 0, 0));
            objective.EnemyTargetPositionsParent = Child("Target", Vector3.zero);
            objective.TerritoryTriggersParent = Child("Territory", Vector3.zero);
            objective.TerritoryTriggersParent.GetChild(0).gameObject.AddComponent<SphereCollider>().radius = 10;
            // EnemySpawnType is a private nested type with a non-public constructor, so the array
            // is built by reflection.
            var spawnType = typeof(DefendTerritoryObjective).GetNestedType("EnemySpawnType", BindingFlags.NonPublic);
            var spawns = Array.CreateInstance(spawnType, 1);
            spawns.SetValue(Activator.CreateInstance(spawnType, true), 0);
            Set(objective, "EnemySpawns", spawns);
        });
        return defence;
    }

    /// <summary>
    /// The first spawn comes after 14 seconds at difficulty 0 and after 6 seconds at difficulty 2.
    /// </summary>
    [Theory]
    [InlineData(0, 14)]
    [InlineData(2, 6)]
    public void DefendTerritorySpawnsWavesAndFailsWhenTheGroundIsHeldTooLong(int difficulty, int spawnRate)
    {
        Level(difficulty);
        var defence = Defence();
        MissionScene(new[] { Condition(ConditionType.EnableGameObjects, d => d.EnableGameObjects = new[] { defence }) });
        var timer = new List<float>();
        EventManager.GenericTripleDelegate<float, float, string> show = (limit, left, text) => timer.Add(left);
        EventManager.OnSetObjectiveTimeLimit += show;

        Runner.RunSeconds(spawnRate - 1);
        Assert.Empty(Object.FindObjectsOfType<SetAI>());
        Runner.RunSeconds(2);
        Assert.Single(Object.FindObjectsOfType<SetAI>());
        // An invader inside the 10-unit territory at the origin starts the hold timer. It starts
        // at 15 seconds, and the objective fails within the 16 seconds allowed after that.
        Runner.Build(() => Body("Invader", Vector3.zero));
        Runner.RunSeconds(14);
        Assert.Equal((0, 0), (completed, failed));
        Runner.RunSeconds(2);
        EventManager.OnSetObjectiveTimeLimit -= show;

        Assert.Equal((0, 1), (completed, failed));
        Assert.InRange(timer[0], 14.9f, 15f);
    }

    [Fact]
    public void DefenceSucceedsOnceTheNextObjectiveStartsAndTheLastSpawnFalls()
    {
        Level(0);
        var defence = Defence();
        MissionScene(
            new[] { Condition(ConditionType.EnableGameObjects, d => d.EnableGameObjects = new[] { defence }),
                    Condition(ConditionType.TimeLimit, d => { d.TimeLimit = 20; d.SuccessOnZero = true; }) },
            new[] { Condition(ConditionType.EnableGameObjects, d => d.EnableGameObjects = new[] { defence }) });

        // After 40 seconds the first objective's 20-second limit has passed, and a single spawned
        // tank exists. The mission completes only once that tank is killed.
        Runner.RunSeconds(40);
        var spawned = Object.FindObjectOfType<SetAI>();
        Assert.Single(Object.FindObjectsOfType<SetAI>());
        Assert.Equal(0, completed);
        EventManager.EnemyKilled(spawned.transform);

        Assert.Equal(1, completed);
    }
}
