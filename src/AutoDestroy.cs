using UnityEngine;

[System.Serializable]
public class AutoDestroy : MonoBehaviour {

    public ParticleSystem tmpPtclObj;

    // Use this for initialization
    public void Awake () {
        tmpPtclObj= (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));

    }

    // Update is called once per frame
    public void Update () {
        // Destroys the whole object once its particles have finished.
        if (tmpPtclObj.isStopped == true) {
            Destroy(gameObject);
        }
	}

	public void Main()
    {}
}
