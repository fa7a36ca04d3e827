// Stand-in for DOTween's shortcut extensions (DO* on transforms, UI, materials, audio) and the DOTweenPath component.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vec(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            DOTween.Run(target, duration, () => { Vector3 a = get(), b = end(a); return p => set(a + (b - a) * p); });

        static Tweener Num(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end) =>
            DOTween.Run(target, duration, () => { float a = get(); return p => set(a + (end - a) * p); });

        static Vector3 Angles(Vector3 a, Vector3 b, RotateMode mode) => mode == RotateMode.FastBeyond360 ? b
            : a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Vec(t, duration, () => t.position, v => t.position = v, a => endValue);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Vec(t, duration, () => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), a => new Vector3(endValue, a.y, a.z));
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Vec(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), a => new Vector3(a.x, endValue, a.z));
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration) =>
            Vec(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, t.position.y, v.z), a => new Vector3(a.x, a.y, endValue));
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Vec(t, duration, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), a => new Vector3(a.x, endValue, a.z));
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) =>
            Vec(t, duration, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v.z), a => new Vector3(a.x, a.y, endValue));
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Vec(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, a => Angles(a, endValue, mode));
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Vec(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, a => Angles(a, endValue, mode));
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec(t, duration, () => t.localScale, v => t.localScale = v, a => endValue);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.Run(t, duration, () =>
            {
                Vector3 a = t.localScale;
                return p =>
                {
                    float s = MathF.Sin(p * MathF.PI * vibrato) * (1 - p);
                    t.localScale = a + punch * (s < 0 ? s * elasticity : s);
                };
            });

        /// <summary>
        /// The vibrato and randomness arguments are ignored here: each frame picks a fresh random
        /// offset on all three axes, scaled by strength and shrinking linearly to zero, whereas
        /// DOTween uses both to shape the shake.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90) =>
            DOTween.Run(t, duration, () =>
            {
                Vector3 a = t.localPosition;
                return p => t.localPosition = a + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength * (1 - p);
            });

        /// <summary>
        /// pathMode and resolution are ignored, and progress is split evenly by waypoint index, so
        /// every segment takes the same time whatever its length, whereas DOTween moves along a
        /// path at a speed based on its length.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Tweener tween = null;
            tween = DOTween.Run(t, duration, () =>
            {
                List<Vector3> pts = new List<Vector3> { t.position };
                pts.AddRange(path);
                return p =>
                {
                    t.position = PathPoint(pts, p, pathType);
                    if (tween.lookAhead >= 0 && p < 1) t.LookAt(PathPoint(pts, Math.Min(p + tween.lookAhead, 1), pathType));
                };
            });
            return tween;
        }

        static Vector3 PathPoint(List<Vector3> pts, float p, PathType type)
        {
            int last = pts.Count - 1;
            float f = Mathf.Clamp01(p) * last;
            int i = Math.Min((int)f, last - 1);
            float u = f - i;
            Vector3 p1 = pts[i], p2 = pts[i + 1];
            if (type == PathType.Linear) return p1 + (p2 - p1) * u;
            Vector3 p0 = pts[Math.Max(i - 1, 0)], p3 = pts[Math.Min(i + 2, last)];
            return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            DOTween.Run(g, duration, () =>
            {
                Color a = g.color;
                return p => g.color = new Color(a.r + (endValue.r - a.r) * p, a.g + (endValue.g - a.g) * p, a.b + (endValue.b - a.b) * p, a.a + (endValue.a - a.a) * p);
            });
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Num(g, duration, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValue);
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            Num(image, duration, () => image.fillAmount, v => image.fillAmount = v, endValue);
        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration) =>
            Num(group, duration, () => group.alpha, v => group.alpha = v, endValue);
        public static Tweener DOFade(this AudioSource source, float endValue, float duration) =>
            Num(source, duration, () => source.volume, v => source.volume = v, endValue);
        public static Tweener DOFloat(this Material material, float endValue, string property, float duration) =>
            Num(material, duration, () => material.GetFloat(property), v => material.SetFloat(property, v), endValue);
    }

    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1;
        Tween tween;

        /// <summary>
        /// Nothing is built until this is called, and each call kills any earlier tween and starts
        /// a new CatmullRom path from the current position through wps, whereas DOTween's component
        /// builds its tween when it starts and DOPlay resumes that one.
        /// </summary>
        public void DOPlay()
        {
            tween?.Kill();
            tween = transform.DOPath(wps.ToArray(), duration, PathType.CatmullRom);
        }
    }
}
