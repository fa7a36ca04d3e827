/*
 * Yaws the object about its local Y axis at speed degrees per second, positive while D is held and
 * negative while A is held, with no angle limit; holding both cancels out.
 */
using UnityEngine;

[System.Serializable]
public class MoveTurret:MonoBehaviour
{
    public float speed = 30;

    public void Update()
    {
        if (Input.GetKey(KeyCode.D))
        {
            transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
        }
        if (Input.GetKey(KeyCode.A))
        {
            transform.Rotate(new Vector3(0, -speed * Time.deltaTime, 0));
        }
    }

    public void Main()
    {
        
    }
}
