/*
 * Keeps this object under a target transform on the ground plane by copying the target's x and z
 * each frame and holding y at zero. The target can be set in the inspector or supplied by the
 * player-registration event, and that event also snaps the position at once.
 */
using UnityEngine;

public class WaterFallowSmooth : MonoBehaviour
{
    public         Transform        Target;
    public         float            SmoothTime;
    private        Vector3          velocity = Vector3.zero;

    private void OnEnable()
    {
        EventManager.OnRegisterPlayer   += EventManager_OnRegisterPlayer;
    }

    private void OnDisable()
    {
        EventManager.OnRegisterPlayer   -= EventManager_OnRegisterPlayer;

    }

    private void EventManager_OnRegisterPlayer(Transform item)
    {
        Target                          = item;

        Vector3 pos                     = item.position;
        pos.y                           = 0;

        transform.position              = pos;
    }

    // Use this for initialization
	void Start ()
    {
        // Start copies the full position, y included; the first Update then flattens y to zero.
        if(Target!=null)
        transform.position = Target.position;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if(Target!=null)
        {
            Vector3 pos                 = Target.position;
            pos.y                       =   0;

            transform.position          = pos;
       }
	}
}
