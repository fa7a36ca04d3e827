/*
 * Calls LockOnTarget with Target's transform on each matching EnemyFireable of the root
 * CharacterShip, on every tick. The task fails when there is no ship or no Target. It succeeds
 * when no matching gun returns false and TargetInSight is true; otherwise it returns Running so
 * locking is retried.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement {
    [TaskCategory("Tank Action")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class TankLockOnTarget : Action
    {
        [Tooltip("Works in combination with CanSeeObject (attach the same bool to both)")]
        public SharedBool TargetInSight;

        public SharedGameObject Target;

        public bool AllGuns;
        public SlotType SlotType;

        protected CharacterShip _characterShip;
        protected BehaviorHelper _behaviorHelper;

        public override void OnAwake()
        {
            _behaviorHelper = GetComponent<BehaviorHelper>();
            if (_behaviorHelper != null)
            {
                _characterShip = _behaviorHelper.RootGameObject.GetComponent<CharacterShip>();
            }
            else Debug.LogError("There is no BehaviorHelper in the behavior tree");

            // An unbound TargetInSight is set true once, so the sight condition cannot hold back
            // success.
            if (TargetInSight.IsShared==false) {
                TargetInSight.Value = true;
                Debug.Log("shooting limit not set, object can shoot as far as it can");
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (_characterShip == null||Target.Value==null) {
                return TaskStatus.Failure;
            }

            // Starts true, so with no matching EnemyFireable the result depends only on
            // TargetInSight.
            bool result=true;
            foreach (Fireable fireable in _characterShip.Fireables)
            {
                if (fireable.SlotType == SlotType || AllGuns)
                {

                    if (fireable != null && fireable is EnemyFireable) {

                        if (((EnemyFireable)fireable).LockOnTarget(Target.Value.transform) == false) {
                            result = false;
                        }
                    }
                }
            }

            // Both conditions are needed. Example: every gun locked but TargetInSight false still
            // gives Running.
            if (result && TargetInSight.Value == true) return TaskStatus.Success;
            else return TaskStatus.Running;
        }

    }
}
