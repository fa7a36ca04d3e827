/*
 * Animates one gem pickup in the hub: the gem pops in with a bounce, jumps toward a target
 * transform and hides when it arrives. Awake records the root scale and position so that ResetGem
 * can restore them. IsPlaying reports whether the jump is still running, so callers can wait for
 * it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Hub
{
    public class GemItemUI : MonoBehaviour
    {
        [Header("Gem settings")]
        public Image GemImage;
        public int Value = 0;

        [Header("Audio")]
        public AudioClip BlinkSound;

        protected Tween _scaleTween;
        protected Tween _jumpTween;

        protected Vector3 _defaultScale;
        protected Vector3 _defaultPosition;

        protected virtual void Awake()
        {
            _defaultScale = transform.localScale;
            _defaultPosition = transform.position;
        }

        public virtual void ResetGem()
        {
            SetActive(true);

            transform.localScale = _defaultScale;

            transform.position = _defaultPosition;

            if (_scaleTween != null)
                _scaleTween.Kill();

            if (_jumpTween != null)
                _jumpTween.Kill();
        }

        public bool IsPlaying()
        {
            return _jumpTween != null && _jumpTween.IsPlaying();
        }

        public virtual Tween DoJumpFx(Transform endPos, float duration)
        {
            // The start point is captured once, but the target's position is read every frame, so
            // the gem still reaches a moving target.
            var startPos = GemImage.transform.position;

            if (_jumpTween != null)
                _jumpTween.Kill();

            // AudioManager.Instance must exist when the jump starts.
            AudioManager.Instance.PlayOneShot(BlinkSound, 1f, SoundType.UI, 1f);

            // SetUpdate(true) keeps the jump running while Time.timeScale is zero.
            _jumpTween = DOVirtual.Float(0f, 1f, duration, (t) =>
            {
                Vector3 pos = startPos;

                // x and z move linearly; only y is taken from Math3D.CubicInterpolate.
                pos.x = Mathf.Lerp(startPos.x, endPos.position.x, t);

                Vector3 middlePos = Math3D.CubicInterpolate(startPos, startPos, endPos.position, endPos.position, t);

                pos.y = middlePos.y;

                pos.z = Mathf.Lerp(startPos.z, endPos.position.z, t);

                GemImage.transform.position = pos;
            }).SetUpdate(true);

            _jumpTween.OnComplete(() =>
            {
                // Hiding on arrival also stops any running scale tween, through SetActive.
                SetActive(false);
            });

            return _jumpTween;
        }

        public virtual void SetActive(bool value, float delay = 0f)
        {
            if (GemImage == null)
                return;

            if (_scaleTween != null)
                _scaleTween.Kill();

            GemImage.enabled = value;

            if (value)
            {
                // Showing starts from zero scale and bounces up to the recorded default scale over
                // one second, after the given delay; hiding only disables the image.
                GemImage.transform.localScale = Vector3.zero;

                _scaleTween = GemImage.transform.DOScale(_defaultScale, 1.0f);

                _scaleTween.SetEase(Ease.OutBounce).SetUpdate(true).SetDelay(delay);
            }
        }
    }
}
