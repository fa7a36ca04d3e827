/*
 * Makes a pop effect: Bounce grows the scale by 0.05 on each axis, and Update eases it back to the
 * scale saved in Awake.
 */
using UnityEngine;

public class Bouncing : MonoBehaviour {

    [SerializeField]
    private float maxBounce;
    [SerializeField]
    private float rescaleSpeed;

    private Vector3 _savedScale;

    public bool tmpbool;

    void Awake()
    {
        _savedScale = transform.localScale;
    }

    void Update () 
    {
        if (transform.localScale != _savedScale)
        {
            // Each frame closes a fraction of the remaining gap, so the scale nears the saved one
            // over several frames.
            transform.localScale = Vector3.Lerp(transform.localScale, _savedScale, rescaleSpeed * Time.deltaTime);
        }

        // Setting tmpbool gives one Bounce, after which it clears itself.
        if (tmpbool)
        {
            Bounce();
            tmpbool = false;
        }
    }
	
    public void Bounce()
    {
        transform.localScale += new Vector3(.05f, .05f, .05f);
    }
}
