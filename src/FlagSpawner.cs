/*
 * Spawns a flag prefab under this object, gives its pole the parent model's material, and can
 * freeze the flag's rigidbodies.
 */
using UnityEngine;

public class FlagSpawner : MonoBehaviour
{
    public GameObject FlagPrefab;
    public Texture2D DefaultFlag;
    public Cloth flag
    {
        get;
        protected set;
    }

    public void SpawnFlag()
    {
        GameObject f = Instantiate(FlagPrefab, transform);

        if (f != null)
        {
            f.transform.position = transform.position;
            f.transform.rotation = transform.rotation;

            // Takes the first Cloth found under this object, which includes the new flag.
            flag = GetComponentInChildren<Cloth>();

            // Needs a parent; the first MeshRenderer under it supplies the material for every
            // skinned renderer named "Flag_Pole".
            MeshRenderer renderer = transform.parent.GetComponentInChildren<MeshRenderer>();

            if (renderer != null)
            {
                SkinnedMeshRenderer[] meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

                for (int i = 0; i < meshRenderers.Length; i++)
                {
                    if(meshRenderers[i].name == "Flag_Pole")
                    {
                        meshRenderers[i].material = renderer.material;
                    }
                }
            }

            Flag flagSprite = f.GetComponentInChildren<Flag>();
            if (flagSprite != null)
            {
                flagSprite.Default = DefaultFlag;
            }
        }
    }

    public void DisableFlagPhysics()
    {
        Rigidbody[] rBodies = GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < rBodies.Length; i++)
        {
            // Kinematic bodies stop responding to forces and gravity.
            rBodies[i].isKinematic = true;
        }
    }
}
