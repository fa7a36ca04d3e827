/*
 * Fades every listed Graphic to StartColor after StartFadeDelay, and when a start fade ends, fades
 * the Graphics on to EndColor after EndFadeDelay, then deactivates this GameObject. All DOTween
 * tweens share one list so OnDisable can kill any still running. The first end fade to finish
 * deactivates the object, and that kill stops the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace WelbeVel.Effects
{
	public class FadeInFadeOutImage : MonoBehaviour {

		public Graphic[] Graphics;  
		public Ease StartEase;
		public Ease EndEase;

		public Color StartColor = Color.white;
		public Color EndColor = Color.white;

		public float StartFadeDuration = 1;
		public float EndFadeDuration = 1;

		public float StartFade = 0;
		public float EndFade = 1;

		public float StartFadeDelay = 0;
		public float EndFadeDelay = 5;

		/// <summary>Catches all tweens made on OnEnable so we can kill them.</summary>
		protected List<Tween> tweens = new List<Tween>();

		#region Protected Methods

		protected virtual void OnEnable()
		{
			// Old entries were already killed by OnDisable, so only this cycle's tweens are
			// tracked.
			tweens.Clear();

			for (int i = 0; i < Graphics.Length; i++)
			{
				// DOColor tweens from the Graphic's current color, so StartColor is the target;
				// with the default white it fades to opaque white over one second.
				Tween tween = Graphics[i].DOColor(StartColor, StartFadeDuration);
				tween.SetEase(StartEase);
				tween.SetDelay(StartFadeDelay);
				tween.OnComplete(OnStartFadeComplete);
				tweens.Add(tween);
			}
		}

		protected virtual void OnStartFadeComplete()
		{
			// Runs once for each start tween that completes, and each run tweens every Graphic.
			for (int i = 0; i < Graphics.Length; i++)
			{
				Tween tween = Graphics [i].DOColor (EndColor, EndFadeDuration);
				tween.SetEase(EndEase);
				tween.SetDelay(EndFadeDelay);
				// Deactivating calls OnDisable, which kills the tweens left in the list.
				tween.OnComplete(() => { gameObject.SetActive(false); });
				tweens.Add(tween);
			}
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
