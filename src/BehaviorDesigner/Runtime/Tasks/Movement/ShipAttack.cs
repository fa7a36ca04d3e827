/*
 * Chooses a GameObject on every tick and hands it to the attached BehaviorEventListener's
 * ShipAttack; the task never finishes and always returns Running. With useTags off, the fixed
 * target is passed straight through. Otherwise a candidate list is built, either from an
 * OverlapSphere on objectLayerMask when targetTag is empty or from every object with targetTag.
 * The nearest candidate by squared distance is then picked and also written to returnedObject for
 * other tasks. The list persists across ticks and is rebuilt only after it becomes empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement {
    [TaskCategory("Action")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class ShipAttack : Action {
        public SharedFloat magnitude = 5;
        [Tooltip("if you want to object to attack multiple enemy set this to true")]
        public SharedBool useTags = false;
        public LayerMask objectLayerMask;
        public SharedBool useTagsAndTarget;

        [Tooltip("tag of the object you want to attack")]
        public SharedString targetTag;

        [Tooltip("object you want to attack")]
        public SharedGameObject target;
        public SharedGameObject returnedObject;

        protected List<GameObject> objects = new List<GameObject>();
        protected List<float> objectdistance = new List<float>();
        protected BehaviorEventListener listener;
        protected float lastDistance;
        protected GameObject attackTarget;

        public override void OnAwake() {
            listener = GetComponent<BehaviorEventListener>();
            if (listener == null)
            {
                Debug.LogError("There is no BehaviorEventListener attached to the BehaviorAgent");
            }

            // useTagsAndTarget implies the list-based search, so useTags is switched on before the
            // first lookup.
            if (useTagsAndTarget.Value) {
                Debug.Log("11");
                useTags.Value = true;
            }

            if (useTags.Value || useTagsAndTarget.Value)
            {
                FindShipsWithTags();
                choseTarget();
                // Forcing useTags on here makes OnUpdate take the list branch on every later tick.
                useTags.Value = true;
            }
        }

        public override TaskStatus OnUpdate() {
            if (useTags.Value == false)
            {
                if (listener != null && target.Value != null)
                {
                    listener.ShipAttack(target.Value);
                }
            }
            else {
                returnedObject.Value = null;
                // The list is refilled only when empty, so objects that appear later are not
                // considered while any earlier candidate still exists.
                if (objects.Count == 0) {
                    FindShipsWithTags();
                }

                returnedObject.Value = choseTarget();
                if (returnedObject.Value != null)
                {
                    listener.ShipAttack(returnedObject.Value);
                }
            }
            return TaskStatus.Running;
        }

        public void FindShipsWithTags()
        {
            //add target to list
            if (useTagsAndTarget.Value && objects.Count == 0)
            {
                // target is added only into an empty list, so it sits first among the candidates;
                // a null target is removed later by choseTarget.
                objects.Add(target.Value);
            }

            //hit all objects so you can filter them
            if (string.IsNullOrEmpty(targetTag.Value))
            {
                // The sphere is centred on this object with radius magnitude; an object with
                // several colliders is added once per collider.
                Collider[] colliders = Physics.OverlapSphere(transform.position, magnitude.Value, objectLayerMask.value);
                for (int i = 0; i < colliders.Length; i++)
                {
                    objects.Add(colliders[i].gameObject);
                }

            }
            //hit all object with tag
            else
            {
                // When a tag is set, radius and layer mask are ignored and every active object
                // with that tag becomes a candidate.
                GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag(targetTag.Value);
                for (int i = 0; i < objectsWithTag.Length; i++)
                {
                    objects.Add(objectsWithTag[i]);
                }
            }

        }

        /// <summary>
        /// Returns the candidate with the smallest squared distance, and ties keep the earlier
        /// entry because the comparison is strict. Example: squared distances 25, 9, 16 select the
        /// second object. With an empty list nothing is assigned, and the previous attackTarget is
        /// returned.
        /// </summary>
        public GameObject choseTarget() {
            //distance
            lastDistance = 0;
            objectdistance = new List<float>();
            // Destroyed objects compare equal to null in Unity, so they are dropped here before
            // their transforms are read.
            objects.RemoveAll(o => o == null);
            for (int i = 0; i < objects.Count; i++)
            {
                // Squared distance skips the square root but keeps the same ordering.
                objectdistance.Add(Vector3.SqrMagnitude(transform.position - objects[i].transform.position));
            }

            for (int i = 0; i < objects.Count; i++)
            {
                if (i == 0) {
                    lastDistance = objectdistance[i];
                    attackTarget = objects[i];
                }
                if (objectdistance[i] < lastDistance)
                {
                    lastDistance = objectdistance[i];
                    attackTarget = objects[i];
                }
            }

            return attackTarget;
        }
    }
}
