/*
 * Destroys its GameObject once more than Deadline seconds of frame time have accumulated.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour {
		public float Deadline = 5.0f;
		private float counter = 0f;

		void Update () {
			counter += Time.deltaTime;
			if(counter > Deadline){
				GameObject.Destroy(gameObject);
			}
		}
}
