/*
 * Tweens the uniform scale to ScaleFactor or back to 1 over Speed seconds with the chosen easing.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeVel.MoreGames
{
    public class TweenScale : MonoBehaviour
    {
        public float Speed = 1f;
        public float ScaleFactor = 0.8f;
        private Tween tween;
        public Ease Easing;

        public void ScaleBack()
        {
            // A running tween is killed first so the two never fight; the new tween starts from
            // the current scale, e.g. partway through a shrink.
            if (tween != null && tween.IsPlaying())
                tween.Kill();

            tween = transform.DOScale(1f, Speed).SetEase(this.Easing);
        }

        public void Scale()
        {
            if (tween != null && tween.IsPlaying())
                tween.Kill();

            tween = transform.DOScale(ScaleFactor, Speed).SetEase(this.Easing);
        }
    }
}
