using UnityEngine;

/// <summary>
/// Relays trigger enter and exit to OnCollision with the other collider, passing true on enter and
/// false on exit.
/// </summary>
public class BoxCollisionEvents : MonoBehaviour
{
    public CollisionEvents OnCollision;
    private void OnTriggerEnter(Collider other)
    {
        if (OnCollision != null)
        {
            OnCollision.Invoke(other, true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (OnCollision != null)
        {
            OnCollision.Invoke(other, false);
        }
    }
}
