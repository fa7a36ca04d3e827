/*
 * Rotates the selected guns of the root CharacterShip to a rotation given as Euler angles.
 * SetGunRotation is called on each EnemyFireable whose SlotType matches, or on every one when
 * AllGuns is set. The task succeeds only when none of those calls returns false; otherwise it
 * stays Running and the rotation is applied again next tick. It fails if OnAwake found no
 * CharacterShip.
 */
using UnityEngine;


namespace BehaviorDesigner.Runtime.Tasks.Movement {
    [TaskCategory("Tank Action")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class TankGunRotate : Action
    {
        public SharedVector3 Rotation;

        public SharedGameObject player;

        public bool AllGuns;
        public SlotType SlotType;
        public bool LocalRotation=true;
        protected CharacterShip _characterShip;
        protected BehaviorHelper _behaviorHelper;

        public override void OnAwake()
        {
            _behaviorHelper = GetComponent<BehaviorHelper>();
            if (_behaviorHelper != null)
            {
                // The ship is looked up on the helper's RootGameObject, not on the object running
                // this task.
                _characterShip = _behaviorHelper.RootGameObject.GetComponent<CharacterShip>();
            }
            else Debug.LogError("There is no BehaviorHelper in the behavior tree");
        }

        public override TaskStatus OnUpdate()
        {
            if (_characterShip == null) return TaskStatus.Failure;

            //select gun
            bool result=true;
            // result starts true, so if no EnemyFireable matches, the task succeeds immediately.
            foreach (Fireable fireable in _characterShip.Fireables)
            {
                if (fireable.SlotType == SlotType || AllGuns)
                {
                    if (fireable != null && fireable is EnemyFireable)
                    {
                        var script = (EnemyFireable)fireable;

                        // Quaternion.Euler turns Rotation into a quaternion; for example (0,90,0)
                        // is a 90-degree turn about Y. A single false return keeps the whole task
                        // Running.
                        if (script.SetGunRotation(Quaternion.Euler(Rotation.Value), LocalRotation) == false) {
                            result = false;
                        }
                    }
                }
            }
            if (result) return TaskStatus.Success;
            else return TaskStatus.Running;
        }
    }
}
