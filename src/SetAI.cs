/*
 * Picks a Behavior Designer external tree for this unit from the AI list, indexed by the aiType
 * enum, and fills that tree's variables from inspector fields. With ExecuteInEditMode, Update
 * keeps reassigning the tree outside play mode so the choice shows in the editor. In play mode,
 * Start assigns the tree once, and SetVariables then sends the speed, the target tag and the data
 * for the chosen type. The hidden Shared fields hold each value, and their Value is passed by name
 * to the BehaviorTree found on this object or its children.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;


[System.Serializable]
[ExecuteInEditMode]
public class SetAI : MonoBehaviour
{
    public bool assignAiType = true;
    public AIType aiType;
    BehaviorTree behavoirTree;
    ExternalBehaviorTree aiTree;
    public float Speed = 20;
    public bool SetSpeed = false;
    public bool SetTargetTag = false;
    public string TargetTag;


    //Patrol
    [HideInInspector] public SharedGameObjectList _PatrolWayPoints;
    public List<GameObject> PatrolWayPoints = new List<GameObject>();


    //Convoy
    [HideInInspector] public SharedGameObjectList _ConvoyRoute;
    [HideInInspector] public SharedGameObject _ConvoyWayPoint;
    [HideInInspector] public SharedGameObject _ConvoyToDefend;
    [HideInInspector] public SharedBool _ConvoyIsAlone;
    [HideInInspector] public SharedBool _ConvoyRouteToTarget;

    public GameObject ConvoyWayPoint;
    public GameObject ConvoyToDefend;
    public bool ConvoyIsAlone = true;
    public bool ConvoyRouteToTarget = false;

    public List<GameObject> ConvoyRoute = new List<GameObject>();

    //invader
    [HideInInspector] public SharedBool _InvaderGetPosFromGlobalVar;
    [HideInInspector] public SharedTransform _InvaderAttackPosition;
    [HideInInspector] public SharedString _TargetTag;
    [HideInInspector] public SharedFloat _Speed;

    public bool GetPosFromGlobalVar = false;
    public Transform InvaderAttackPosition;


    public List<ExternalBehaviorTree> AI = new List<ExternalBehaviorTree>();


    void Start()
    {
        // The tree is assigned here only in play mode; outside play mode, Update does it.
        if (Application.isPlaying && assignAiType)
        {
            //Get variable from enum and assign the correct AI tree                                                   
            aiTree = AI[(int)aiType];

            //Apply the AI tree into the unit
            behavoirTree = GetComponentInChildren<BehaviorTree>();
            // The first BehaviorTree found on this object or its children gets the tree chosen by
            // casting aiType to an index, so the AI list must follow the enum order; for example,
            // an enum value of 2 takes AI[2].
            behavoirTree.ExternalBehavior = aiTree;

            SetVariables();
        }
    }

    void Update()
    {
        // Outside play mode this runs whenever the editor updates the object, so changing aiType
        // in the inspector swaps the tree at once; no variables are sent here.
        if (!Application.isPlaying && assignAiType)
        {
            //Get variable from enum and assign the correct AI tree                                                   
            aiTree = AI[(int)aiType];

            //Apply the AI tree into the unit
            behavoirTree = GetComponentInChildren<BehaviorTree>();
            behavoirTree.ExternalBehavior = aiTree;
        }

    }


    void SetVariables()
    {

        SetName();

        if (SetSpeed)
        {
            // Names passed to SetVariableValue must match the variable names declared in the
            // external tree.
            _Speed.Value = Speed;
            behavoirTree.SetVariableValue("Speed", _Speed.Value);
        }
        if (SetTargetTag)
        {
            _TargetTag.Value = TargetTag;
            behavoirTree.SetVariableValue("TargetTag", _TargetTag.Value);
        }

        // Only the data for the current aiType is sent; Defender and any other value send nothing
        // beyond the optional speed and tag.
        switch (aiType)
        {
            case AIType.Patrol:
                // Clearing first stops old entries in the shared list from being sent along with
                // the inspector waypoints.
                _PatrolWayPoints.Value.Clear();

                for (int i = 0; i < PatrolWayPoints.Count; i++)
                {
                    _PatrolWayPoints.Value.Add(PatrolWayPoints[i]);
                }

                behavoirTree.SetVariableValue("Patrol", _PatrolWayPoints.Value);
                break;

            case AIType.Convoy:

                if (ConvoyWayPoint != null)
                {
                    _ConvoyWayPoint.Value = ConvoyWayPoint;
                    behavoirTree.SetVariableValue("WayPoint", _ConvoyWayPoint.Value);
                }
                _ConvoyIsAlone.Value = ConvoyIsAlone;
                behavoirTree.SetVariableValue("IsAlone", _ConvoyIsAlone.Value);

                // This replaces the shared variable through an implicit conversion instead of
                // setting Value on the existing one.
                _ConvoyRouteToTarget = ConvoyRouteToTarget;
                behavoirTree.SetVariableValue("UseRouteToTarget", _ConvoyRouteToTarget.Value);

                // A route with zero or one entry leaves RouteToTarget unchanged.
                if (ConvoyRoute.Count > 1)
                {
                    _ConvoyRoute.Value.Clear();

                    for (int i = 0; i < ConvoyRoute.Count; i++)
                    {
                        _ConvoyRoute.Value.Add(ConvoyRoute[i]);
                    }

                    behavoirTree.SetVariableValue("RouteToTarget", _ConvoyRoute.Value);
                }

                break;

            case AIType.ConvoyDefence:

                if (ConvoyWayPoint != null)
                {
                    _ConvoyWayPoint.Value = ConvoyWayPoint;
                    behavoirTree.SetVariableValue("WayPoint", _ConvoyWayPoint.Value);
                }
                if (ConvoyToDefend != null)
                {
                    _ConvoyToDefend.Value = ConvoyToDefend;
                    behavoirTree.SetVariableValue("Convoy", _ConvoyToDefend.Value);
                }

                // Each ConvoyDefence unit finds the Player-tagged object when it starts, converts
                // it to a shared variable and passes that variable's Value.
                SharedGameObject convoyDefenderPlayerSharedVariable = GameObject.FindWithTag("Player");
                behavoirTree.SetVariableValue("Player", convoyDefenderPlayerSharedVariable.Value);

                // Only ConvoyDefence units register themselves with EventManager as nav agents.
                EventManager.RegisterNavAgent(this.transform);
                break;

            case AIType.Invader:
                //bool
                _InvaderGetPosFromGlobalVar.Value = GetPosFromGlobalVar;
                behavoirTree.SetVariableValue("GetPosFromGlobalVar", _InvaderGetPosFromGlobalVar.Value);


                // When GetPosFromGlobalVar is true, AttackTarget is not set here and the tree gets
                // only the flag.
                if (!GetPosFromGlobalVar)
                {
                    //transform
                    _InvaderAttackPosition = (SharedTransform)InvaderAttackPosition;
                    behavoirTree.SetVariableValue("AttackTarget", _InvaderAttackPosition.Value);
                }

                break;

            case AIType.Defender:
                break;

            default:
                break;

        }

    }

    /// <summary>
    /// Appends the aiType name to the object's name after a space; for example, an object named
    /// Unit with Patrol becomes "Unit Patrol".
    /// </summary>
    void SetName()
    {
        string name = this.transform.name;
        string aiName = aiType.ToString();

        if (aiName.Contains("Tank"))
        {
            aiName.Replace("Tank", string.Empty);
        }
        if (aiName.Contains("AI"))
        {
            aiName.Replace("AI", string.Empty);
        }

        this.transform.name = name + " " + aiName;
    }


}
