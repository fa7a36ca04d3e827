using ArchimedsLab;
using UnityEngine; // using for Mesh Filter

[RequireComponent(typeof(MeshFilter))]
public class FloatingGameEntityFlat : GameEntity
{
    public Mesh buoyancyMesh;

    tri[] _triangles;           // stored in local space
    tri[] worldBuffer;          // one buffer for operations
    tri[] wetTris;              // submerged mesh part
    tri[] dryTris;              // dry mesh part
    uint nbrWet;
    uint nbrDry;

    protected override void Awake()
    {
        base.Awake();
        // Falls back to the MeshFilter mesh when no buoyancy mesh is assigned; RequireComponent
        // guarantees that component exists. Builds the triangle caches FixedUpdate reuses every
        // step.
        WaterCutter.CookCache(buoyancyMesh != null ? buoyancyMesh : GetComponent<MeshFilter>().mesh, ref _triangles, ref worldBuffer, ref wetTris, ref dryTris);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // A sleeping body gets no buoyancy forces, so a ship at rest does no mesh work until
        // something wakes it.
        if (!rb.IsSleeping())
        {
            // Update worldBuffer with current transform
            WaterCutter.CookMesh(transform.position, transform.rotation, ref _triangles, ref worldBuffer);
            // Construct the wet & dry part of worldBuffer
            WaterCutter.SplitMesh(worldBuffer, ref wetTris, ref dryTris, out nbrWet, out nbrDry, WaterSurface.flatWater);
            // Apply forces
            Archimeds.ComputeAllForces(wetTris, dryTris, nbrWet, nbrDry, speed, rb);
        }
    }
}
