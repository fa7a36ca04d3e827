/*
 * Drops a burst of Bomb instances from this object's position, one every Frequency seconds, then
 * blocks use for ReloadTime seconds. Use starts FireAway only while it is neither firing nor
 * reloading, and FireAway starts Reload when the burst ends.
 */
using UnityEngine;
using System.Collections;

public class BombDrop : MonoBehaviour, IFireLoad
{

    public GameObject Bomb;

    public int Amount = 5;
    public float Frequency = 0.5f;
    public float ReloadTime = 5f;

    protected bool reloading = false;
    protected bool isFiring = false;
    public bool IsReloading { get { return reloading; } }
    public bool IsFiring { get { return isFiring; } }

    protected virtual void Awake()
    {}

    public void Use(Transform target)
    {
        if (!isFiring && !IsReloading)
        {
            StartCoroutine(FireAway(target));
        }
    }

    protected virtual IEnumerator FireAway(Transform target)
    {
        isFiring = true;

        // The count runs from Amount down to 0 inclusive, so Amount 5 drops six bombs.
        for (int i = Amount; i > -1; i--)
        {
            GameObject instance = (GameObject)Instantiate(Bomb, transform.position, Quaternion.identity);

            var idm = instance.GetComponent<IDirectionMover>();

            if (idm != null)
            {
                // Only instances with an IDirectionMover get a direction, ten times this object's
                // forward vector.
                idm.Direction = transform.forward * 10f;
            }

            yield return new WaitForSeconds(Frequency);
        }

        // With the defaults the burst lasts six waits of 0.5, three seconds, before reloading
        // begins.
        isFiring = false;
        StartCoroutine(Reload());
        
    }
        
    protected IEnumerator Reload()
    {
        reloading = true;
        yield return new WaitForSeconds(ReloadTime);
        reloading = false;        
    }

}
