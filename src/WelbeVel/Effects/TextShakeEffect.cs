/*
 * Jitters each assigned Text around the local position it had in Awake, with a new random offset
 * every frame. It can also set one string on all of them. Null entries are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Effects
{
	public class TextShakeEffect : MonoBehaviour {

		public Text[] TextObjects;

		protected Vector3[] TextPositions;
		public float MaxScakeX = 1;
		public float MaxScakeY = 1;

		protected virtual void Awake()
		{
			TextPositions = new Vector3[TextObjects.Length];
			for (int i = 0; i < TextObjects.Length; i++)
			{
				var TextObject = TextObjects [i];
				if (TextObject != null)
				{
					TextPositions [i] = TextObject.transform.localPosition;
				}
			}
		}

		public virtual void SetTextValue(string value)
		{
			foreach (var TextObject in TextObjects)
			{
				if (TextObject != null)
				{
					TextObject.text = value;
				}
			}
		}

		protected virtual void Update()
		{
			for (var TextIt = 0; TextIt < TextObjects.Length ; ++TextIt) {
				var TextObject = TextObjects [TextIt];

				if (TextObject != null) {
					// Float Random.Range is inclusive, so each axis moves 0 to MaxScakeX or
					// MaxScakeY, positive only. Offsets add to the stored base, so the text never
					// drifts.
					TextObject.transform.localPosition = TextPositions [TextIt] + new Vector3 (UnityEngine.Random.Range (0, MaxScakeX), UnityEngine.Random.Range (0, MaxScakeY), 0);
				}
			}
		}
	}
}
