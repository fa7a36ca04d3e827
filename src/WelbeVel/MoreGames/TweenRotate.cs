/*
 * Spins a RectTransform about Z endlessly while enabled, one full turn every Speed seconds, with
 * clockwise given as a negative angle.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeVel.MoreGames
{
    public class TweenRotate : MonoBehaviour
    {
        public float Speed;
        public TweenRotationDirection direction;
        private Tween tween;

        private void OnEnable()
        {
            // Incremental loops add another full turn each cycle, and SetUpdate(true) keeps it
            // spinning even when Time.timeScale is zero.
            tween = (transform as RectTransform).DORotate(new Vector3(0, 0, (direction == TweenRotationDirection.CW) ? -360 : 360),Speed, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);
        }

        private void OnDisable()
        {
            tween?.Kill();
            tween = null;
        }
    }
}
