/*
 * While enabled, writes the registered player's GameObject into the BehaviorTree shared variable
 * FollowTarget.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject;
using UnityEngine;

public class GetPlayerTestScript : MonoBehaviour {

    public BehaviorTree BehaviorTree;

    private void OnEnable() {
        EventManager.OnRegisterPlayer += RegisterPlayer;
    }

    private void OnDisable() {
        EventManager.OnRegisterPlayer -= RegisterPlayer;
    }

    /// <summary>
    /// BehaviorTree must be assigned, and the transform must carry a Player, or this throws.
    /// </summary>
    private void RegisterPlayer(Transform trans) {
        var target = new SharedGameObject();
        target.Value = trans.GetComponent<Player>().gameObject;
        BehaviorTree.SetVariable("FollowTarget", target);
    }
}
