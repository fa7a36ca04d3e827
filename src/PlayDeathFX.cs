/*
 * Hides its fire particle systems at start, then shows and plays each of them when the Health
 * component on the root object raises OnDeath; ResetFX hides and stops them again.
 */
using UnityEngine;

public class PlayDeathFX : MonoBehaviour {

    public ParticleSystem[] fire;

	// Use this for initialization
	void Start ()
    {
        Health healthScript = transform.root.GetComponent<Health>();

        if (healthScript != null)
        {
            healthScript.OnDeath += PlayDeathFX_onDeath;
        }

        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
        }
	}

    void OnDestroy()
    {
        // Unsubscribes from the same root Health so its event keeps no reference to this destroyed
        // component.
        Health healthScript = transform.root.GetComponent<Health>();

        if (healthScript != null)
        {
            healthScript.OnDeath -= PlayDeathFX_onDeath;
        }
    }

    public void ResetFX()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
            fire[i].Stop();
        }
    }

    void PlayDeathFX_onDeath()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(true);
            fire[i].Play();
        }
    }
}
