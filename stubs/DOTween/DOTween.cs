// Stands in for DOTween: a small tween engine that advances on each frame of the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutSine, InOutSine, OutElastic }

    public enum PathType { Linear, CatmullRom }

    public struct Color2
    {
        public Color ca, cb;

        public Color2(Color ca, Color cb)
        {
            this.ca = ca;
            this.cb = cb;
        }
    }

    public class Tween
    {
        internal Object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, loop;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal bool started, closePath;
        internal Action begin;
        internal Action<float> apply, from;
        internal TweenCallback onPlay;

        // Advances by dt; false when the tween is over (done, or its target destroyed).
        internal bool Step(float dt)
        {
            if (target is not null && target == null)
            {
                return false;
            }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                {
                    return true;
                }
                dt = -delay;
                delay = 0;
            }
            if (!started)
            {
                started = true;
                begin();
                onPlay?.Invoke();
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                if (duration <= 0 || (loops >= 0 && ++loop >= loops))
                {
                    apply(1);
                    return false;
                }
                elapsed -= duration;
            }
            apply(Evaluate(elapsed / duration));
            return true;
        }

        private float Evaluate(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.OutSine => MathF.Sin(t * MathF.PI / 2),
            Ease.InOutSine => (1 - MathF.Cos(t * MathF.PI)) / 2,
            Ease.OutElastic => t <= 0 ? 0 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1,
            _ => 1 - (1 - t) * (1 - t),
        };
    }

    public class Tweener : Tween
    {
        public Tweener SetEase(Ease value) { ease = value; return this; }

        public Tweener SetDelay(float value) { delay = value; return this; }

        public Tweener SetLoops(int value) { loops = value == 0 ? 1 : value; return this; }

        public Tweener SetOptions(bool closed) { closePath = closed; return this; }

        // Sets the target to fromValue at once and tweens from there to the end value.
        public Tweener From(float fromValue) { from(fromValue); return this; }

        public Tweener OnPlay(TweenCallback action) { onPlay = action; return this; }
    }

    public static class DOTween
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            StandIn.OnFrame += () =>
            {
                foreach (var t in Tweens.ToArray())
                {
                    if (!t.Step(Time.deltaTime))
                    {
                        Tweens.Remove(t);
                    }
                }
            };
            StandIn.OnReset += Tweens.Clear;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, () => getter(), v => setter(v), endValue, duration, (a, b, k) => a + (b - a) * k, x => x);
        }

        // The start value is read when the tween starts playing (after its delay), unless From fixed it.
        internal static Tweener Make<T>(Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<float, T> fromValue)
        {
            T start = default;
            var fixedStart = false;
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => { if (!fixedStart) start = get(); };
            t.apply = k => set(lerp(start, end, k));
            t.from = x => { start = fromValue(x); fixedStart = true; set(start); };
            Tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

        private static Color Lerp(Color a, Color b, float k) =>
            new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, Lerp, x => new Vector3(x, x, x));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.value, v => target.value = v, endValue, duration,
                (a, b, k) => a + (b - a) * k, x => x);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return DOTween.Make(target, () => startValue, v => { target.startColor = v.ca; target.endColor = v.cb; },
                endValue, duration, (a, b, k) => new Color2(Lerp(a.ca, b.ca, k), Lerp(a.cb, b.cb, k)), x => startValue);
        }

        // Moves the position along the path that runs from the position at the start through the points.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            Tweener tween = null;
            tween = DOTween.Make(target, () => target.position, v => target.position = v, target.position, duration,
                (a, b, k) => PathPoint(a, path, tween.closePath, pathType, k), x => target.position);
            return tween;
        }

        private static Vector3 PathPoint(Vector3 start, Vector3[] path, bool closed, PathType type, float k)
        {
            var p = new List<Vector3> { start };
            p.AddRange(path);
            if (closed)
            {
                p.Add(start);
            }
            var n = p.Count - 1;
            if (n == 0)
            {
                return start;
            }
            // Each segment gets an equal share of progress whatever its length, while DOTween
            // spaces progress by path length, so speed here varies between segments.
            var s = Math.Clamp(k, 0f, 1f) * n;
            var i = Math.Min((int)s, n - 1);
            var u = s - i;
            Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, n)];
            if (type == PathType.Linear)
            {
                return Lerp(p1, p2, u);
            }
            return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u)
                    + (p1 * 3 - p0 - p2 * 3 + p3) * (u * u * u)) * 0.5f;
        }
    }
}
