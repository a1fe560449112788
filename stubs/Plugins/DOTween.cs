// Stand-in for DOTween (DG.Tweening): tweens that move values over game time, driven by a hidden runner in the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden component that advances every live tween once per frame.
    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }

        // The tweens go with the runner (when the world is torn down), as DOTween clears itself when its component goes.
        private void OnDestroy()
        {
            DOTween.Clear();
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Scripts import this namespace without naming any of its types.
    internal static class OptionsNamespace
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only five of DOTween's eases, and Evaluate treats Linear, or any value it does
    /// not handle, as no easing.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        InOutSine,
        InQuint
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool active = true;
        internal bool started;
        private float delayElapsed;
        private float elapsed;

        // Reads the start values (at the first update after the delay, as DOTween does).
        internal abstract void Startup();

        // Shows the tween at the given position (0..duration).
        internal abstract void Render(float position);

        internal bool TargetGone
        {
            get { return (object)target != null && target == null; }
        }

        // Advances by dt seconds; returns false once the tween is over.
        internal bool Advance(float dt)
        {
            if (!active)
            {
                return false;
            }
            if (TargetGone)
            {
                active = false;
                return false;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return true;
                }
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                Finish();
                return false;
            }
            Render(elapsed);
            if (onUpdate != null)
            {
                onUpdate();
            }
            return true;
        }

        private void Finish()
        {
            elapsed = duration;
            Render(duration);
            active = false;
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void Complete()
        {
            if (!active || TargetGone)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            Finish();
        }

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                Complete();
            }
            active = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            if (startup != null)
            {
                startup();
            }
        }

        internal override void Render(float position)
        {
            float t = duration > 0f ? position / duration : 1f;
            apply(DOTween.Evaluate(ease, t));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> startTimes = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            t.parent = this;
            children.Add(t);
            startTimes.Add(duration + t.delay);
            duration += t.delay + t.duration;
            return this;
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// The sequence's own ease is never applied here, because children get the raw timeline
        /// position. DOTween instead eases a Sequence's whole timeline, so calling SetEase on a
        /// Sequence changes nothing in this stub.
        /// </summary>
        internal override void Render(float position)
        {
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                float local = position - startTimes[i];
                if (local < 0f || !child.active)
                {
                    continue;
                }
                if (child.TargetGone)
                {
                    child.active = false;
                    continue;
                }
                if (!child.started)
                {
                    child.started = true;
                    child.Startup();
                }
                bool done = local >= child.duration;
                child.Render(done ? child.duration : local);
                if (child.onUpdate != null)
                {
                    child.onUpdate();
                }
                if (done)
                {
                    child.active = false;
                    if (child.onComplete != null)
                    {
                        child.onComplete();
                    }
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Add(new Tweener(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e)));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            return Add(new Tweener(null, duration, () => from = getter(), e => setter((int)Math.Round(from + (endValue - from) * e))));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.active = false;
            }
            tweens.Clear();
        }

        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            Tween[] live = tweens.ToArray();
            foreach (Tween t in live)
            {
                if (t.parent == null)
                {
                    t.Advance(t.independentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active || (t.parent != null && !t.parent.active));
        }

        internal static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.OutQuad:
                    return (float)(1 - (1 - x) * (1 - x));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuint:
                    return (float)(x * x * x * x * x);
                default:
                    return t;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {

        private static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        private static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => from = target.position, e =>
                target.position = new Vector3(Snap(Lerp(from.x, endValue.x, e), snapping), Snap(Lerp(from.y, endValue.y, e), snapping), Snap(Lerp(from.z, endValue.z, e), snapping))));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.position.x, e =>
            {
                Vector3 p = target.position;
                p.x = Snap(Lerp(from, endValue, e), snapping);
                target.position = p;
            }));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.position.y, e =>
            {
                Vector3 p = target.position;
                p.y = Snap(Lerp(from, endValue, e), snapping);
                target.position = p;
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => from = target.localScale, e =>
                target.localScale = new Vector3(Lerp(from.x, endValue, e), Lerp(from.y, endValue, e), Lerp(from.z, endValue, e))));
        }

        // Fast mode: each axis turns the short way round (never more than 180 degrees).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero;
            Vector3 change = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                from = target.eulerAngles;
                change = new Vector3(ShortAngle(endValue.x - from.x), ShortAngle(endValue.y - from.y), ShortAngle(endValue.z - from.z));
            }, e => target.rotation = Quaternion.Euler(new Vector3(from.x + change.x * e, from.y + change.y * e, from.z + change.z * e))));
        }

        private static float ShortAngle(float a)
        {
            a %= 360f;
            if (a > 180f)
            {
                a -= 360f;
            }
            else if (a < -180f)
            {
                a += 360f;
            }
            return a;
        }

        // Shakes the local position on x and y around where it started, ending back there.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero;
            int count = Math.Max(2, (int)(vibrato * duration));
            float[] offX = new float[count + 1];
            float[] offY = new float[count + 1];
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                origin = target.localPosition;
                double angle = UnityEngine.Random.value * 2 * Math.PI;
                for (int i = 1; i < count; i++)
                {
                    float magnitude = fadeOut ? strength * (1f - (float)i / count) : strength;
                    offX[i] = magnitude * (float)Math.Cos(angle);
                    offY[i] = magnitude * (float)Math.Sin(angle);
                    angle += Math.PI + (UnityEngine.Random.value * 2 - 1) * randomness * Math.PI / 180;
                }
            }, e =>
            {
                float segment = e * count;
                int k = Math.Min((int)segment, count - 1);
                float f = segment - k;
                target.localPosition = new Vector3(
                    Snap(origin.x + Lerp(offX[k], offX[k + 1], f), snapping),
                    Snap(origin.y + Lerp(offY[k], offY[k + 1], f), snapping),
                    origin.z);
            }).SetEase(Ease.Linear));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.anchoredPosition.x, e =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = Snap(Lerp(from, endValue, e), snapping);
                target.anchoredPosition = p;
            }));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = Lerp(from, endValue, e);
                target.color = c;
            }));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            endValue = Math.Clamp(endValue, 0f, 1f);
            return DOTween.Add(new Tweener(target, duration, () => from = target.fillAmount, e => target.fillAmount = Lerp(from, endValue, e)));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = Lerp(from, endValue, e);
                target.color = c;
            }));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.alpha, e => target.alpha = Lerp(from, endValue, e)));
        }

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.intensity, e => target.intensity = Lerp(from, endValue, e)));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(new Tweener(target, duration, () => from = target.orthographicSize, e => target.orthographicSize = Lerp(from, endValue, e)));
        }
    }
}
