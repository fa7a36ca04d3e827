/*
 * Snaps Object to a uniform ResetScale on enable and tweens it to StartScale. Then, after
 * EndScaleDelay, it tweens it to EndScale and, when disableOnComplete is set, deactivates this
 * GameObject. Tweens sit in one list so OnDisable can kill any still running, which stops the
 * chain if the object is turned off midway.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace WelbeVel.Effects
{
	public class ScaleInScaleOutObject : MonoBehaviour {

		public Transform Object;
		public Ease StartEase;
		public Ease EndEase;

		public float StartScaleDuration = 1;
		public float EndDuration = 1;

		public float ResetScale = 0;
		public float StartScale = 1;
		public float EndScale = 1;

		public float StartScaleDelay = 0;
		public float EndScaleDelay = 5;

		public bool disableOnComplete = true;

		/// <summary>Catches all tweens made on OnEnable so we can kill them.</summary>
		protected List<Tween> tweens = new List<Tween>();

		#region Protected Methods

		protected virtual void OnEnable()
		{
			tweens.Clear();

			// Example: ResetScale 0 and StartScale 1 grow the object from nothing to full size
			// over StartScaleDuration.
			Object.transform.localScale = Vector3.one * ResetScale;
			Tween tween = Object.DOScale(StartScale, StartScaleDuration);
			tween.SetEase(StartEase);
			tween.SetDelay(StartScaleDelay);
			tween.OnComplete(OnStartScaleComplete);
			tweens.Add(tween);

		}

		protected virtual void OnStartScaleComplete()
		{
			Tween tween = Object.DOScale(EndScale, StartScaleDuration);
			tween.SetEase(EndEase);
			tween.SetDelay(EndScaleDelay);
			if(disableOnComplete)
				tween.OnComplete(() => { gameObject.SetActive(false); });
			tweens.Add(tween);
		}

		protected virtual void OnDisable()
		{
			// Kill all tweens
			foreach (Tween tween in tweens)
			{
				if (tween == null)
					continue;

				tween.Kill();
			}
		}

		#endregion
	}
}
