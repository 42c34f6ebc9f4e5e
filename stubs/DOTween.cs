// Stand-in for the tweening library (namespace DG.Tweening): tweens advance with the engine's frames,
// a zero-length tween lands at once, sequences play their tweens one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public enum Ease { Linear }

    public class Tween
    {
        internal float duration, elapsed;
        internal UnityEngine.Object target;
        internal bool started, finished, playing = true;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        /// <summary>Advances by dt; returns the time left over once it has finished.</summary>
        internal virtual float Advance(float dt)
        {
            if (!started) { started = true; begin?.Invoke(); }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply?.Invoke(t);
            if (t < 1) return 0;
            finished = true;
            onComplete?.Invoke();
            return Math.Max(0, elapsed - duration);
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(t);
            return this;
        }
        public Sequence Play() { playing = true; return this; }
        internal override float Advance(float dt)
        {
            while (items.Count > 0)
            {
                dt = items[0].Advance(dt);
                if (!items[0].finished) return 0;
                items.RemoveAt(0);
            }
            finished = true;
            onComplete?.Invoke();
            return dt;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!hooked) { hooked = true; EngineHost.Ticked += () => Update(Time.deltaTime); }
            active.Add(tween);
            if (tween.duration <= 0 && !(tween is Sequence))
            {
                tween.started = true;
                tween.begin?.Invoke();
                tween.apply?.Invoke(1);
            }
            return tween;
        }

        static void Update(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (!ReferenceEquals(t.target, null) && t.target == null) { active.Remove(t); continue; }
                if (!t.playing || t.finished) continue;
                t.Advance(dt);
                if (t.finished) active.Remove(t);
            }
        }

        public static void Clear() { active.Clear(); hooked = false; }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(new Tweener { duration = duration, begin = () => from = getter(), apply = t => setter(from + (endValue - from) * t) });
        }
        /// <summary>
        /// A new sequence stays paused until Play is called, unlike DOTween, whose sequences start
        /// playing on their own by default.
        /// </summary>
        public static Sequence Sequence() => Add(new Sequence { playing = false });
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) => DOTween.active.Remove(t);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// The ease is ignored, so every tween here runs linearly, unlike DOTween, which applies
        /// the chosen ease.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(new Tweener
            {
                target = target,
                duration = duration,
                begin = () => from = get(),
                apply = t => set(Vector3.Lerp(from, end(from), t))
            });
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, _ => Vector3.one * endValue, duration);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, f => new Vector3(endValue, f.y, f.z), duration);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, f => new Vector3(endValue, f.y, f.z), duration);
    }
}
