/*
 * Chooses a GameObject on every tick and passes it to the attached BehaviorEventListener's
 * ShipAttack; the task always returns Running. With useTags off, the fixed target is used.
 * Otherwise candidates come from an OverlapSphere on objectLayerMask, or from every object with
 * targetTag, and are kept in a list that is rebuilt only once it empties. The nearest candidate
 * that lies inside the distance band and passes MovementUtility.WithinSight is selected and also
 * written to returnedObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement {

    [TaskCategory("Action")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
    public class TankAttack : Action {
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

        public SharedFloat minimalAttackDistance;
        public SharedFloat maximalAttackDistance;

        private GameObject Turret;

        private List<GameObject> objects= new List<GameObject>();
        private List<float> objectdistance= new List<float>();
        private BehaviorEventListener listener;
        private float lastDistance;
        private GameObject attackTarget;
        /// <summary>
        /// A bit mask with only the Ignore Raycast layer set; it is handed to the sight check in
        /// choseTarget.
        /// </summary>
        private LayerMask ignoreLayerMask = 1 << LayerMask.NameToLayer("Ignore Raycast");

        public override void OnAwake() {
            listener = GetComponent<BehaviorEventListener>();
            if (listener == null) {
                Debug.LogError("There is no BehaviorEventListener attached to the BehaviorAgent");
            }

            // useTagsAndTarget implies the list-based search, so useTags is enabled before the
            // first lookup.
            if (useTagsAndTarget.Value) {
                useTags.Value = true;
            }

            if (useTags.Value || useTagsAndTarget.Value) {
                FindShipsWithTags();
                choseTarget();
                // Leaving useTags on makes every later OnUpdate use the candidate list.
                useTags.Value = true;
            }
        }

        public override TaskStatus OnUpdate() {
            if (useTags.Value == false) {
                if (listener != null && target.Value != null)
                {
                    listener.ShipAttack(target.Value);
                }
            }
            else {
                returnedObject.Value = null;
                // The list is refilled only when empty, so new objects are not picked up while any
                // earlier candidate survives.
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

        /// <summary>
        /// finds ship and adds to a list so you can chose which one to attack
        /// </summary>
        public void FindShipsWithTags()
        {
            //add target to list
            if (useTagsAndTarget.Value && objects.Count == 0) {
                // target goes in first and only into an empty list; if it is null, choseTarget
                // removes it.
                objects.Add(target.Value);
            }

            //hit all objects so you can filter them
            if (string.IsNullOrEmpty(targetTag.Value))
            {
                // Collects every collider within magnitude on objectLayerMask, adding one entry
                // per collider.
                Collider[] colliders = Physics.OverlapSphere(transform.position, magnitude.Value, objectLayerMask.value);
                for (int i = 0; i < colliders.Length; i++)
                {
                    objects.Add(colliders[i].gameObject);
                }

            }
            //hit all object with tag
            else {
                // With a tag set, radius and layer mask are ignored, and every active object with
                // that tag becomes a candidate.
                GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag(targetTag.Value);
                for (int i = 0; i < objectsWithTag.Length; i++)
                {
                    objects.Add(objectsWithTag[i]);
                }
            }

        }

        /// <summary>
        /// Returns the selected candidate, or the previous attackTarget if the list is empty after
        /// destroyed objects are removed.
        /// </summary>
        public GameObject choseTarget() {

            // Destroyed objects compare equal to null, so they are removed here before their
            // transforms are read.
            objects.RemoveAll(o => o == null);

            //distance
            lastDistance = 0;
            objectdistance = new List<float>();
            for (int i = 0; i < objects.Count; i++)
            {
                objectdistance.Add(Vector3.SqrMagnitude(transform.position - objects[i].transform.position));
            }

            //distance < max distance
            for (int i = 0; i < objects.Count; i++)
            {
                // The first candidate is taken without the range or sight tests, so it stays the
                // answer unless a later one qualifies.
                if (i == 0)
                {
                    lastDistance = objectdistance[i];
                    attackTarget = objects[i];
                }
                // The bounds are compared against squared distance and are exclusive. Example:
                // with minimalAttackDistance 4 and maximalAttackDistance 100, a later object
                // qualifies only between 2 and 10 units away and nearer than the current choice.
                if (objectdistance[i] < lastDistance && objectdistance[i] > minimalAttackDistance.Value && objectdistance[i] < maximalAttackDistance.Value)
                {
                    // The sight check runs with a 360-degree angle and zero offsets; only a
                    // non-null result lets this candidate replace the current one.
                    if (MovementUtility.WithinSight(transform, Vector3.zero, 360, maximalAttackDistance.Value, objects[i], Vector3.zero, ignoreLayerMask) != null ) {
                        lastDistance = objectdistance[i];
                        attackTarget = objects[i];
                    }
                }
            }

            return attackTarget;
        }
    }
}
