/*
 * Adds destruction effects to Health through protected virtual helpers. On enable it fades the
 * child renderers' colour to transparent. The helpers disable control components and physics,
 * knock guns askew, and place an explosion on the ground below. They also swap the renderers to a
 * copy of a dissolve material and tween its _Dissolve before destroying the object. OnDestroy
 * releases the copied material and the explosion object.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DestroyFxHealth : Health
{

    public Material DestroyMaterial;
    protected Material _NewDestroyMaterial;
    public GameObject ExplosionParticlePrefab;
    public LayerMask ExplosionLayerMask;
    protected ParticleSystem explosionParticle;
    public AudioSource AudioSource;
    public UnityEvent destroyed;
    protected Tween _tween;

    protected virtual void OnEnable()
    {
        MeshRenderer[] childRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in childRenderers)
        {
            // Reading m.material gives the renderer its own material instance, so the
            // sharedMaterial colour set next changes that instance.
            if(m != null && m.material != null)
                m.sharedMaterial.SetColor("_Color", new Color(1, 1, 1, 0f));
        }
    }

    protected virtual void PlayDeathShaderFx(float duration = 8f, float endValue = 1f)
    {
        // Requires a CharacterShip on this object. TrackMovement is optional.
        GetComponent<CharacterShip>().enabled = false;
        TrackMovement track = GetComponent<TrackMovement>();
        if (track != null)
        {
            track.enabled = false;
        }

        if (AudioSource != null)
            AudioSource.PlayOneShot(DestroySound);

        if (DestroyMaterial != null)
        {
            // Works on a copy so the dissolve tween never alters the DestroyMaterial asset;
            // OnDestroy destroys the copy.
            _NewDestroyMaterial = new Material(DestroyMaterial);
            SetDestroyedMaterial();
            // A random texture offset makes each dissolve pattern look different.
            _NewDestroyMaterial.SetTextureOffset("_MainTex", new Vector2(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));
            // Tweens _Dissolve to endValue after a 0.6 second delay. With the defaults the object
            // is destroyed about 8.6 seconds after this call.
            _NewDestroyMaterial.DOFloat(endValue, "_Dissolve", duration).SetDelay(0.6f)
                .OnComplete(delegate
                {
                    Destroy(gameObject);
                });
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void PlayExplosionParticle()
    {
        // Spawned unparented at the origin, and only moved if the ground raycast hits.
        GameObject particle = (GameObject)Instantiate(ExplosionParticlePrefab);
        particle.transform.localPosition = Vector3.zero;

        explosionParticle = particle.GetComponent<ParticleSystem>();
        if (explosionParticle != null)
        {
            RaycastHit rh;
            // Casts from 5 units above the object straight down for 20 units, so ground up to 15
            // units below is found.
            if (Physics.Raycast(transform.position + new Vector3(0, 5, 0), Vector3.down, out rh, 20, ExplosionLayerMask))
            {
                particle.transform.position = rh.point + (rh.normal * .1f);
                // Raises the particle 0.1 off the surface and turns its up axis to the hit normal.
                particle.transform.rotation = (Quaternion.LookRotation(rh.normal) * Quaternion.Euler(90, 0, 0));
            }

            explosionParticle.gameObject.SetActive(true);
            explosionParticle.Play();
        }
    }

    protected virtual void DisableAllPhysics()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }

        UnityEngine.AI.NavMeshAgent agent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = false;
        }

        // Disables colliders on children as well, so the wreck no longer takes hits or blocks
        // movement.
        Collider[] cols = GetComponentsInChildren<Collider>();
        if (cols != null)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].enabled = false;
            }
        }
    }

    protected virtual void DamageTheModel()
    {
        // Only Fireable components on this object, not on its children, are disabled.
        Fireable[] fireables = GetComponents<Fireable>();
        if (fireables != null)
        {
            for (int i = 0; i < fireables.Length; i++)
            {
                fireables[i].enabled = false;
                Fireable fire = fireables[i];
                for (int j = 0; j < fire.Guns.Count; j++)
                {
                    Gun gun = fire.Guns[j];
                    if (gun != null)
                    {
                        gun.enabled = false;
                        // Random turn and offset, with height between 1.4 and 1.6, so the turret
                        // looks dislodged.
                        gun.transform.localEulerAngles += new Vector3(0, 0, UnityEngine.Random.Range(-13, 13));
                        gun.transform.localPosition = new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(1.4f, 1.6f), UnityEngine.Random.Range(-0.1f, 0.1f));
                        if (gun.Barrel != null)
                        {
                            gun.Barrel.transform.localEulerAngles += new Vector3(UnityEngine.Random.Range(9, 20), UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10));
                        }
                    }
                }
            }
        }
    }

    protected virtual void SetDestroyedMaterial()
    {
        MeshRenderer[] childRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in childRenderers)
        {
            // Renderers tagged FakeShadow are hidden instead of dissolved.
            if (m.tag != "FakeShadow")
            {
                m.sharedMaterial = _NewDestroyMaterial;
            }
            else
            {
                m.gameObject.SetActive(false);
            }
        }
    }

    protected virtual void OnDestroy()
    {
        if (_NewDestroyMaterial != null)
        {
            // DestroyImmediate is used in the editor and Destroy at runtime.
            if (Application.isEditor)
            {
                DestroyImmediate(_NewDestroyMaterial);
            }
            else
            {
                Destroy(_NewDestroyMaterial);
            }
        }

        if (explosionParticle != null)
        {
            Destroy(explosionParticle.gameObject);
        }
    }
}
