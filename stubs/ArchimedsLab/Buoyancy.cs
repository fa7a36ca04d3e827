// Stand-in for ArchimedsLab buoyancy: hull triangles cut at a flat sea, with pressure and drag forces on the Rigidbody.
using System;
using UnityEngine;

namespace ArchimedsLab
{
    public struct tri
    {
        public Vector3 a, b, c;

        public tri(Vector3 a, Vector3 b, Vector3 c) { this.a = a; this.b = b; this.c = c; }
    }

    public class GameEntity : MonoBehaviour
    {
        protected Rigidbody rb;
        protected Vector3 speed;

        protected virtual void Awake() { rb = GetComponent<Rigidbody>(); }

        protected virtual void FixedUpdate() { speed = rb.velocity; }
    }

    public static class WaterSurface
    {
        public static float flatWater(Vector3 position) => 0f;
    }

    public static class WaterCutter
    {
        public static void CookCache(Mesh mesh, ref tri[] local, ref tri[] world, ref tri[] wet, ref tri[] dry)
        {
            Vector3[] v = mesh.vertices;
            int[] t = mesh.triangles;
            local = new tri[t.Length / 3];
            for (int i = 0; i < local.Length; i++) local[i] = new tri(v[t[3 * i]], v[t[3 * i + 1]], v[t[3 * i + 2]]);
            world = new tri[local.Length];
            wet = new tri[local.Length * 2];
            dry = new tri[local.Length * 2];
        }

        public static void CookMesh(Vector3 position, Quaternion rotation, ref tri[] local, ref tri[] world)
        {
            for (int i = 0; i < local.Length; i++)
                world[i] = new tri(position + rotation * local[i].a, position + rotation * local[i].b, position + rotation * local[i].c);
        }

        public static void SplitMesh(tri[] world, ref tri[] wet, ref tri[] dry, out uint nbrWet, out uint nbrDry, Func<Vector3, float> water)
        {
            nbrWet = nbrDry = 0;
            foreach (tri t in world)
            {
                Vector3[] p = { t.a, t.b, t.c };
                float[] h = { p[0].y - water(p[0]), p[1].y - water(p[1]), p[2].y - water(p[2]) };
                int below = (h[0] < 0 ? 1 : 0) + (h[1] < 0 ? 1 : 0) + (h[2] < 0 ? 1 : 0);
                if (below == 3) { wet[nbrWet++] = t; continue; }
                if (below == 0) { dry[nbrDry++] = t; continue; }
                int k = 0;
                while ((h[k] < 0) == (h[(k + 1) % 3] < 0) || (h[k] < 0) == (h[(k + 2) % 3] < 0)) k++;
                int k1 = (k + 1) % 3, k2 = (k + 2) % 3;
                Vector3 i1 = p[k] + (p[k1] - p[k]) * (h[k] / (h[k] - h[k1]));
                Vector3 i2 = p[k] + (p[k2] - p[k]) * (h[k] / (h[k] - h[k2]));
                tri lone = new tri(p[k], i1, i2), q1 = new tri(i1, p[k1], p[k2]), q2 = new tri(i1, p[k2], i2);
                if (h[k] < 0) { wet[nbrWet++] = lone; dry[nbrDry++] = q1; dry[nbrDry++] = q2; }
                else { dry[nbrDry++] = lone; wet[nbrWet++] = q1; wet[nbrWet++] = q2; }
            }
        }
    }

    public static class Archimeds
    {
        const float Density = 1000f, Gravity = 9.81f, Damping = 2f;

        public static void ComputeAllForces(tri[] wet, tri[] dry, uint nbrWet, uint nbrDry, Vector3 speed, Rigidbody rb)
        {
            float wetArea = 0, dryArea = 0;
            for (int i = 0; i < nbrWet; i++)
            {
                tri t = wet[i];
                Vector3 cross = Vector3.Cross(t.b - t.a, t.c - t.a), center = (t.a + t.b + t.c) / 3;
                float depth = Math.Max(-(center.y - WaterSurface.flatWater(center)), 0);
                rb.AddForceAtPosition(-cross * (0.5f * Density * Gravity * depth), center);
                wetArea += cross.magnitude / 2;
            }
            for (int i = 0; i < nbrDry; i++) dryArea += Vector3.Cross(dry[i].b - dry[i].a, dry[i].c - dry[i].a).magnitude / 2;
            if (wetArea > 0) rb.AddForce(-speed * (rb.mass * Damping * wetArea / (wetArea + dryArea)));
        }
    }
}
