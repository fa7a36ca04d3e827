/*
 * Death variant whose DoDeath calls Complete at once, with no other effect.
 */
using UnityEngine;

public class GroundDeath : Death {
    public string DestroyedBuildingPrefab;
    protected override void DoDeath() {
        Complete();
    }
}
