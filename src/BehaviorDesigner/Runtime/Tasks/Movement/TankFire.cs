using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement {
    [TaskCategory("Tank Action")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class TankFire :Action
    {
        public bool AllGuns;
        public bool UseSpread;
        public SlotType SlotType;
        public SharedGameObject Target;

        protected CharacterShip _characterShip;
        protected BehaviorHelper _behaviorHelper;

        public override void OnAwake()
        {
            _behaviorHelper = GetComponent<BehaviorHelper>();
            if (_behaviorHelper != null) {
                _characterShip = _behaviorHelper.RootGameObject.GetComponent<CharacterShip>();
            }
            else Debug.LogError("There is no BehaviorHelper in the behavior tree");
        }

        public override TaskStatus OnUpdate()
        {
            // Fails without a ship or a target, so the tree can fall back.
            if (_characterShip == null ||Target.Value == null) return TaskStatus.Failure;            

            //select gun 
            bool matched = false;
            foreach (Fireable fireable in _characterShip.Fireables)
            {
                // The first fireable that matches the slot ends the tick with Success; when AllGuns
                // is set, every fireable fires and the tick ends with Success. A match that
                // is not an EnemyFireable still counts as Success without firing.
                if (fireable.SlotType == SlotType || AllGuns) {
                    if (fireable != null && fireable is EnemyFireable) {


                        var script = (EnemyFireable)fireable;
                        var transform = Target.Value.transform;

                        var box = transform.GetComponent<ZenmerexGame.BoundsBox.BoundsBox>();

                        // Aims at the BoundsBox point closest to the target's own position, or at
                        // that position when there is no BoundsBox.
                        var closesPoint = box != null ? box.ClosestPoint(transform.position) : transform.position;

                        script.Attack(closesPoint, Target.Value.transform,!UseSpread);
                    }

                    matched = true;
                    if (!AllGuns) return TaskStatus.Success;
                }
            }

            // Running is returned only when no fireable matches.
            return matched ? TaskStatus.Success : TaskStatus.Running;
        }
    }
}
