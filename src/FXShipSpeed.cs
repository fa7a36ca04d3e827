/*
 * Plays a particle effect on this object or a parent while the parent Ship's CurrentSpeed exceeds
 * Treshold, and stops it below.
 */
using UnityEngine;

public class FXShipSpeed : MonoBehaviour
{
    public float Treshold = 20.0f;

    Ship ship;
    ParticleSystem ps;
    private void Awake()
    {
        ship = GetComponentInParent<Ship>();
        ps = GetComponentInParent<ParticleSystem>();
    }

    void Update()
    {
        if (ship != null && ps != null)
        {
            // A speed exactly equal to Treshold matches neither branch, so the effect keeps its
            // state.
            if (ship.CurrentSpeed > Treshold)
            {
                if (!ps.isPlaying)
                    ps.Play();
            }
            else if (ship.CurrentSpeed < Treshold)
            {
                if (ps.isPlaying)
                    ps.Stop();
            }
        }
    }
}
