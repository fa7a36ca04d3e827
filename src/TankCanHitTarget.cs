/*
 * Behavior tree action that reports whether the agent's guns can hit a shared target. OnAwake
 * finds the ship through the BehaviorHelper's root object, and OnUpdate asks the ship's enemy
 * weapons whether they can hit the target and returns the task status from the answer.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Tank Action")]
[TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
public class TankCanHitTarget : Action
{
    public bool AllGuns;
    public SlotType SlotType;
    public LayerMask LayerMask;
    public SharedGameObject Target;
    public bool CanFail = true;

    protected CharacterShip _characterShip;
    protected BehaviorHelper _behaviorHelper;

    public override void OnAwake()
    {
        _behaviorHelper = GetComponent<BehaviorHelper>();
        if (_behaviorHelper != null)
        {
            _characterShip = _behaviorHelper.RootGameObject.GetComponent<CharacterShip>();
        }
        else
        {
            Debug.LogError("There is no BehaviorHelper in the behavior tree");
        }
    }

    public override TaskStatus OnUpdate()
    {
        // Fails if OnAwake found no helper or ship, or if no target is set.
        if (_characterShip == null || Target.Value == null)
        {
            return TaskStatus.Failure;
        }
        foreach (Fireable f in _characterShip.Fireables)
        {
            // With CanFail true, the first matching enemy weapon decides the result. With CanFail
            // false, a weapon that cannot hit is skipped, and the task stays Running when no
            // weapon can hit.
            if (f.SlotType == SlotType || AllGuns)
            {
                if (f != null && f is EnemyFireable)
                {
                    EnemyFireable enF = (f as EnemyFireable);
                    if (enF.CanHitTarget(Target.Value.transform, LayerMask))
                    {
                        return TaskStatus.Success;
                    }
                    else if (CanFail)
                    {
                        return TaskStatus.Failure;
                    }
                }
            }
        }
        return TaskStatus.Running;
    }
}
