/*
 * Pitches the object about its local X axis at speed degrees per second while W or S is held.
 * curRotation tracks the opposite sign of the applied rotation, and W stops once it reaches -5 and
 * S once it reaches 45. The check comes before each step, so one frame can overshoot slightly.
 */
using UnityEngine;

[System.Serializable]
public class MoveGun:MonoBehaviour
{
    public float speed =15;
    public float curRotation = 0;
    public void Update()
    {
        if (Input.GetKey(KeyCode.W))
        {
            if(curRotation <= -5)
            {

            }
            else
            {
                transform.Rotate(new Vector3(speed * Time.deltaTime,0,0));
                curRotation -= speed * Time.deltaTime;
            }
        }
        if (Input.GetKey(KeyCode.S))
        {
            if (curRotation >= 45)
            {

            }
            else
            {
                transform.Rotate(new Vector3(-speed * Time.deltaTime, 0, 0));
                curRotation += speed * Time.deltaTime;
            }
        }
    }

    public void Main()
    {
    }
}
