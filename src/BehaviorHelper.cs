/*
 * Finds the BehaviorTree on this object and sets its "Self" variable to RootGameObject, which
 * falls back to this object when left unassigned.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class BehaviorHelper : MonoBehaviour {

    protected BehaviorTree _BehaviorTree = null;

    public GameObject RootGameObject = null;

    protected virtual void Awake()
    {
        _BehaviorTree = this.GetComponent<BehaviorTree>();

        if (RootGameObject == null)
        {
            RootGameObject = this.gameObject;
        }

        // Awake fills in RootGameObject before this, so the tree never gets a null Self from an
        // unset field.
        SharedGameObject self = new SharedGameObject();
        self.Value = RootGameObject;
        _BehaviorTree.SetVariable("Self", self);
    }

    protected virtual void RegisterPlayer(Transform trans)
    {
        SharedGameObject self = new SharedGameObject();
        self.Value = RootGameObject;
        _BehaviorTree.SetVariable("Self", self);
    }
}
