/*
 * Turns pointer drags on a UI panel into decaying X and Y acceleration values, sent through
 * EventManager every frame, and raises OnTouch and OnRelease on press and release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TouchPanel : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IDragHandler {

	private Vector2 origin;
	private Vector2 force;
	public float Drag = 0.98f;
	public float Multiplier =1f;

	public UnityEvent OnTouch;
	public UnityEvent OnRelease;

	public void OnDrag(PointerEventData eventData)
	{
		// This stuff smooths out the drag values.
		force += eventData.delta * Time.deltaTime * Multiplier;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		origin = (eventData.position);
		if(OnTouch != null)
		{
			OnTouch.Invoke();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(OnRelease != null)
		{
			OnRelease.Invoke();
		}
	}

	void Update()
	{

		// Smooth out the drag values (inertia)
        force *= Drag;
        // Force shrinks by Drag every frame, so with 0.98 an impulse falls to about 0.30 of itself
        // after 60 frames. The decay therefore depends on frame rate.
        EventManager.UpdateXAcceleration(force.x);
        EventManager.UpdateYAcceleration(force.y);
    }
}
