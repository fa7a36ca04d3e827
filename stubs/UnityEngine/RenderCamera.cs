// Stand-in for UnityEngine's Camera: a pinhole perspective projection from fieldOfView and the camera transform onto the Screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float[] layerCullDistances { get; set; } = new float[32];

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => (float)Screen.width / Screen.height;

        // Camera-space point at depth 1 that a screen position looks through.
        Vector3 ScreenDirection(Vector3 s) => new Vector3(
            (s.x / Screen.width - 0.5f) * 2f * TanHalfFov * Aspect, (s.y / Screen.height - 0.5f) * 2f * TanHalfFov, 1f);

        // x, y in 0..1 across the view, z the depth in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = TanHalfFov * c.z;
            return new Vector3(0.5f + c.x / (h * Aspect) * 0.5f, 0.5f + c.y / h * 0.5f, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation * (ScreenDirection(s) * s.z);

        public Ray ScreenPointToRay(Vector3 s) => new Ray(transform.position, transform.rotation * ScreenDirection(s));
    }
}
