// Stand-in for DOTween's tween engine: Tween/Tweener, settings, eases, DOTween and DOVirtual, stepped each frame by a hidden driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed, lookAhead = -1;
        internal bool unscaled, started, active = true;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal Func<Action<float>> init;
        Action<float> set;

        /// <summary>
        /// There is no pausing here, so this only says whether the tween is still alive, while in
        /// DOTween a paused tween reports false.
        /// </summary>
        public bool IsPlaying() => active;
        public Tweener SetEase(Ease ease) { this.ease = ease; curve = null; return (Tweener)this; }
        public Tweener SetEase(AnimationCurve curve) { this.curve = curve; return (Tweener)this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return (Tweener)this; }
        public Tweener SetUpdate(bool independentUpdate) { unscaled = independentUpdate; return (Tweener)this; }
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return (Tweener)this; }
        public Tweener SetLookAt(float lookAhead) { this.lookAhead = lookAhead; return (Tweener)this; }
        public Tweener OnStart(TweenCallback action) { onStart = action; return (Tweener)this; }
        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return (Tweener)this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return (Tweener)this; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops >= 0) { elapsed = float.MaxValue; delay = 0; Step(0); }
            active = false;
        }

        internal void Step(float dt)
        {
            if ((object)target != null && target == null) { active = false; return; }
            if (!started)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                started = true;
                set = init();
                onStart?.Invoke();
                if (!active) return;
            }
            elapsed += dt;
            int count = Math.Max(loops, 1);
            bool done = loops >= 0 && elapsed >= duration * count;
            int loop = done ? count - 1 : duration > 0 ? (int)(elapsed / duration) : 0;
            float pos = done ? 1 : duration > 0 ? elapsed / duration - loop : 1;
            float e = curve != null ? curve.Evaluate(pos) : Eval(ease, pos);
            set(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - e : loopType == LoopType.Incremental ? loop + e : e);
            onUpdate?.Invoke();
            if (done && active)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        static float Eval(Ease ease, float t)
        {
            string n = ease.ToString();
            // Back uses a fixed overshoot of 1.70158, and Elastic uses a fixed amplitude and
            // period, because SetEase here takes no overshoot, amplitude or period arguments as
            // DOTween's overloads do.
            Func<float, float> f = n.EndsWith("Sine") ? x => 1 - MathF.Cos(x * MathF.PI / 2)
                : n.EndsWith("Quad") ? x => x * x
                : n.EndsWith("Cubic") ? x => x * x * x
                : n.EndsWith("Quart") ? x => x * x * x * x
                : n.EndsWith("Quint") ? x => x * x * x * x * x
                : n.EndsWith("Expo") ? x => x <= 0 ? 0 : MathF.Pow(2, 10 * x - 10)
                : n.EndsWith("Circ") ? x => 1 - MathF.Sqrt(1 - x * x)
                : n.EndsWith("Back") ? x => x * x * (2.70158f * x - 1.70158f)
                : n.EndsWith("Elastic") ? x => x <= 0 || x >= 1 ? x : -MathF.Pow(2, 10 * x - 10) * MathF.Sin((10 * x - 10.75f) * MathF.PI * 2 / 3)
                : n.EndsWith("Bounce") ? x => 1 - BounceOut(1 - x)
                : null;
            // The Flash eases and Unset match no branch above, so they fall back to linear, unlike
            // DOTween, where the Flash eases flash back and forth.
            if (f == null) return t;
            if (n.StartsWith("InOut")) return t < 0.5f ? f(2 * t) / 2 : 1 - f(2 - 2 * t) / 2;
            return n.StartsWith("Out") ? 1 - f(1 - t) : f(t);
        }

        static float BounceOut(float x)
        {
            const float k = 7.5625f, d = 2.75f;
            if (x < 1 / d) return k * x * x;
            if (x < 2 / d) return k * (x -= 1.5f / d) * x + 0.75f;
            if (x < 2.5f / d) return k * (x -= 2.25f / d) * x + 0.9375f;
            return k * (x -= 2.625f / d) * x + 0.984375f;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenDriver driver;

        static DOTween() => UnityStandIn.Runner.OnReset += () => { tweens.Clear(); driver = null; };

        internal static Tweener Run(UnityEngine.Object target, float duration, Func<Action<float>> init)
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            Tweener t = new Tweener { target = target, duration = duration, init = init };
            tweens.Add(t);
            return t;
        }

        internal static void Update()
        {
            int count = tweens.Count;
            for (int i = 0; i < count && i < tweens.Count; i++)
                if (tweens[i].active) tweens[i].Step(tweens[i].unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            Run(null, duration, () => { float a = getter(); return p => setter(a + (endValue - a) * p); });

        public static void KillAll(bool complete = false)
        {
            foreach (Tween t in tweens.ToArray()) t.Kill(complete);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.Run(null, duration, () => p => onVirtualUpdate(from + (to - from) * p));

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Run(null, 0, () => p => callback?.Invoke()).SetDelay(delay).SetUpdate(ignoreTimeScale);
    }

    class TweenDriver : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }
}
