/*
 * Moves a projectile forward each frame, spawns ExploPtcl and destroys itself once it has
 * travelled range units or enters any trigger.
 */
using UnityEngine;

[System.Serializable]
public class Ball : MonoBehaviour {

    public float speed;
    public float range;

    float dist;
    public GameObject ExploPtcl;


	public Ball()
	{
		speed = 200.0f;
		range = 400.0f;
	}


    // Update is called once per frame
    public void Update () {
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        // dist adds up the same distance moved above, so at speed 200 the range of 400 is reached
        // after two seconds.
        dist += Time.deltaTime * speed;
        if (dist >= range)
        {
            Instantiate(ExploPtcl, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        Instantiate(ExploPtcl, transform.position, transform.rotation);
        Destroy(gameObject);
    }

	public void Main()
    {}
}
