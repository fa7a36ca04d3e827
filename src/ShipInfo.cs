/*
 * On start, sends the largest half-extent of the MeshRenderer's world bounds to the root Ship as
 * its size; for example, extents (3, 1, 8) give 8. Ship then registers that size with
 * EventManager.
 */
using UnityEngine;

public class ShipInfo : MonoBehaviour
{
    public float TrackScrollSpeed = 5;
    public float TrackRotationSpeed = 350;
    public MeshRenderer MeshRenderer;
    public TrackEffectsData TrackEffects;
    public MeshRenderer[] Tracks;

    void Start()
    {
        Ship rootShip = transform.root.GetComponent<Ship>();
        if (rootShip != null)
        {
            rootShip.SetShipSize(Mathf.Max(new float[] { MeshRenderer.bounds.extents.x, MeshRenderer.bounds.extents.y, MeshRenderer.bounds.extents.z }));
        }
    }

    [System.Serializable]
    public class TrackEffectsData
    {
        public float TrackWidth;
        public float TrackOffsetX;
        public float TrackOffsetZ;
    }
}
