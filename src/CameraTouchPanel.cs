/*
 * Converts pointer drags on a UI panel into a yaw rotation: drags add scaled pointer movement to
 * force, and each GetRotation call decays force and turns the stored rotation about Y by force.x,
 * negated when Invert is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraTouchPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public bool Invert = false;
    public Vector2 force;
    public float drag = 50;
    public float multiplier = 10;

    protected Quaternion rotation;

    void Awake()
    {
        rotation = Quaternion.identity;
    }

    public void OnDrag(PointerEventData eventData)
    {
        force += eventData.delta * Time.deltaTime * multiplier;
    }

    public void OnPointerDown(PointerEventData eventData) { }

    public void OnPointerUp(PointerEventData eventData) { }

    public Quaternion GetRotation()
    {
        // The decay uses frame time: with drag 50 and a 0.02 s frame the factor is 1, so force
        // drops to zero.
        force -= force * (drag * Time.deltaTime);
        var step = !Invert ? force.x : -force.x;
        var euler = rotation.eulerAngles;
        rotation = Quaternion.Euler(0, step + euler.y, 0);

        return rotation;
    }
}
