/*
 * Makes a button's target pulse in scale around its starting scale while idle. Ini records the
 * starting scale. Each Update sets the goal to that scale plus a cosine of unscaled time times an
 * amplitude, which is SelectedScale while the button is selected and NormalScale otherwise, and
 * eases Target.localScale toward the goal. Pointer enter or pointer down freezes the pulse and
 * resets the easing, and only pointer exit resumes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class YoyoScale : ButtonBehaviour
    {
        public Vector3 NormalScale = new Vector3(0.3f, 0.3f, 0.3f);
        public Vector3 SelectedScale = new Vector3(0.1f, 0.1f, 0.1f);

        public float speed = 1;

        public float fadeInSpeed = 0.1f;
        /// <summary>
        /// Starts at 1 so the pulse follows at once. After a freeze it rises at fadeInSpeed per
        /// second, taking 10 seconds at 0.1 to reach 1 again.
        /// </summary>
        protected float fadeTime = 1.0f;

        protected bool disableScale;

        protected Vector3 defaultScale;
        protected Vector3 scale;

        public override void Ini()
        {
            defaultScale = Target.localScale;
        }

        public Vector3 GetScale()
        {
            if (UIButton.Selected)
                return SelectedScale;

            return NormalScale;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            disableScale = true;
            fadeTime = 0;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            disableScale = true;
            fadeTime = 0;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            disableScale = false;
        }

        public void Update()
        {
            if (Target == null)
                return;

            // While frozen, the scale stays where it was; it is not reset to the starting scale.
            if (disableScale)
            {
                return;
            }

            if (!UIButton.Interactable)
                return;

            fadeTime += Time.unscaledDeltaTime * fadeInSpeed;

            fadeTime = Mathf.Clamp01(fadeTime);

            // Example with starting scale 1, NormalScale 0.3 and speed 1: the goal swings between
            // 0.7 and 1.3 over about 6.28 seconds. Unscaled time keeps it moving while the game is
            // paused.
            scale.x = defaultScale.x + (Mathf.Cos(Time.unscaledTime * speed) * GetScale().x);
            scale.y = defaultScale.y + (Mathf.Cos(Time.unscaledTime * speed) * GetScale().y);
            scale.z = defaultScale.z + (Mathf.Cos(Time.unscaledTime * speed) * GetScale().z);

            // Because the lerp is applied every frame, its effect compounds, so the scale catches
            // up well before fadeTime reaches 1.
            Target.localScale = Vector3.Lerp(Target.localScale, scale, fadeTime);
        }
    }
}
