// Stand-in for the BoundsBox component (ZenmerexGame): a local box that gives the closest point to a world point.
using UnityEngine;

namespace ZenmerexGame.BoundsBox
{
    public class BoundsBox : MonoBehaviour
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Vector3 ClosestPoint(Vector3 worldPoint)
        {
            Vector3 p = transform.InverseTransformPoint(worldPoint), min = center - size / 2, max = center + size / 2;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z)));
        }
    }
}
