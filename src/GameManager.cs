/*
 * Keeps registries of allies, enemies and navigation agents that are fed by EventManager events.
 * After each change, it republishes each list to a Behavior Designer global variable so behavior
 * trees can read them. Allies become the "Targets" list, and tank AIs get increasing nav-agent
 * priorities. It also answers requests for a random living enemy and spawns a destruction effect
 * when an enemy is killed.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;


public class GameManager : MonoBehaviour
{
    int allyCounter = 1;
    int priorityCounter = 11;

    List<GameObject> enemyTargetsList = new List<GameObject>();
    List<GameObject> enemysList = new List<GameObject>();
    List<GameObject> navAgentList = new List<GameObject>();

    public GameObject EnemyDestroyedEffect;

    private void OnEnable()
    {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
        EventManager.OnRegisterNavAgent += EventManager_OnRegisterNavAgent;
        EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnAgentKilled += EventManager_OnAgentKilled;

        EventManager.OnRequestRandomEnemy += OnRequestRandomEnemy;

        // The initializer value of 11 only holds until here, so enemy priorities start at 1, just
        // like ally priorities.
        priorityCounter = 1;
    }

    /// <summary>
    /// This function used by enemy cannon 
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    Transform OnRequestRandomEnemy(Transform item)
    {
        // First confirms that at least one living enemy exists, then tries a single random index.
        // If that entry is null or dead, the method returns null even though others are alive.
        // With three enemies and one alive, a pick succeeds one time in three. Every non-null
        // entry is expected to carry a Health component.
        if (enemysList != null)
        {
            if (enemysList.Count > 0)
            {
                bool flag = false;

                for (int i = 0; i < enemysList.Count; i++)
                {
                    if (enemysList[i] != null)
                        if (enemysList[i].GetComponent<Health>().IsAlive())
                        {
                            flag = true;
                            break;
                        }
                }

                if (flag)
                {
                    int RandomEnemy = Random.Range(0, enemysList.Count);
                    if (enemysList[RandomEnemy] != null)
                        if (enemysList[RandomEnemy].GetComponent<Health>().IsAlive())
                        {
                            return enemysList[RandomEnemy].transform;
                        }
                }
            }
        }

        return null;
    }

    private void OnDisable()
    {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
        EventManager.OnRegisterNavAgent -= EventManager_OnRegisterNavAgent;
        EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnAgentKilled -= EventManager_OnAgentKilled;

        EventManager.OnRequestRandomEnemy -= OnRequestRandomEnemy;
    }

    private void Start()
    {
        // Init acceleration
        EventManager.SetXAcceleration(Input.acceleration.x);
        // Sends the device's current accelerometer X and Y once at start, before any change
        // events.
        EventManager.SetYAcceleration(Input.acceleration.y);
    }

    void EventManager_OnRegisterPlayer(Transform item)
    {
    }

    void EventManager_OnRegisterAlly(Transform item)
    {
        // Allies are the targets for enemy AI. The list ignores duplicates, but it is republished
        // to "Targets" on every call.
        AddEnemyTarget(item.gameObject);    // Add allys to AI Target

        EnemyTankAI TankAi = item.GetComponent<EnemyTankAI>();
        if (TankAi != null)
        {
            TankAi.SetNavAgentPriority(allyCounter);
            allyCounter += 1;
        }
    }

    void AddEnemyTarget(GameObject item)
    {
        if (!enemyTargetsList.Contains(item))
        {
            enemyTargetsList.Add(item);
        }

        GlobalVariables.Instance.SetVariable("Targets", (SharedGameObjectList)enemyTargetsList);
    }

    void EventManager_OnRegisterEnemy(Transform item)
    {
        EnemyTankAI TankAi = item.GetComponent<EnemyTankAI>();
        if (TankAi != null)
        {
            // The counter advances before the duplicate check, so a re-registered enemy gets a new
            // priority even though it is not added to the list again.
            TankAi.SetNavAgentPriority(priorityCounter);
            priorityCounter += 1;
        }

        if (!enemysList.Contains(item.gameObject))
        {
            enemysList.Add(item.gameObject);
        }

        GlobalVariables.Instance.SetVariable("Enemy", (SharedGameObjectList)enemysList);
    }

    void EventManager_OnEnemyKilled(Transform item)
    {
        // Killed enemies are not removed from enemysList, so random picks rely on the Health check
        // to skip them.
        GameObject Effects = EventManager.RequestSpawnProjectile(EnemyDestroyedEffect);
        Effects.transform.position = item.transform.position;
    }

    void EventManager_OnRegisterNavAgent(Transform item)
    {
        if (!navAgentList.Contains(item.gameObject))
        {
            navAgentList.Add(item.gameObject);
        }

        GlobalVariables.Instance.SetVariable("Agents", (SharedGameObjectList)navAgentList);
    }

    void EventManager_OnAgentKilled(Transform item)
    {
        // Only the root object is removed. If an agent was registered through a child object,
        // nothing is removed, and a missing item is a no-op.
        navAgentList.Remove(item.root.gameObject);

        GlobalVariables.Instance.SetVariable("Agents", (SharedGameObjectList)navAgentList);
    }
}
