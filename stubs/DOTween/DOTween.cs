// Stands in for DOTween (DG.Tweening): colour tweens, sequences and delayed calls played over the engine's frames.
using System;
using System.Collections.Generic;
using Standins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, time;
        internal bool done, nested;
        internal Func<Action<float>> begin;
        Action<float> apply;
        TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Goto(float t)
        {
            if (done) return;
            time = t;
            Apply(t);
            if (t < duration) return;
            done = true;
            onComplete?.Invoke();
        }

        internal virtual void Apply(float t)
        {
            if (apply == null && begin != null) apply = begin();
            var p = duration > 0 ? Math.Min(t / duration, 1f) : 1f;
            apply?.Invoke(p * (2 - p)); // DOTween's default ease, OutQuad
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();

        public Sequence Insert(float atPosition, Tween tween)
        {
            tween.nested = true;
            parts.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        public Sequence Append(Tween tween) => Insert(duration, tween);

        // Sequences play from creation, as DOTween's default autoPlay does.
        public Sequence Play() => this;

        internal override void Apply(float t)
        {
            for (var i = 0; i < parts.Count; i++)
            {
                if (t >= parts[i].Key) parts[i].Value.Goto(t - parts[i].Key);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.Resetting += tweens.Clear;
            FrameRunner.Tick += () =>
            {
                foreach (var t in tweens.ToArray())
                {
                    if (t.target is UnityEngine.Object o && !o) t.done = true;
                    if (!t.nested) t.Goto(t.time + Time.deltaTime);
                }
                tweens.RemoveAll(t => t.done || t.nested);
            };
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            FrameRunner.Ensure();
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target)
        {
            var killed = tweens.FindAll(t => t.target == target && !t.done && !t.nested);
            killed.ForEach(t => t.done = true);
            return killed.Count;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static bool IsTweening(object target) => tweens.Exists(t => t.target == target && !t.done && !t.nested);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Image target, Color endValue, float duration) =>
            ColorTween(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ColorTween(target, () => target.color, c => target.color = c, endValue, duration);

        public static int DOKill(this Component target) => DOTween.Kill(target);

        static Tween ColorTween(object target, Func<Color> get, Action<Color> set, Color to, float duration) =>
            DOTween.Add(new Tween
            {
                target = target,
                duration = duration,
                begin = () =>
                {
                    var from = get();
                    return p => set(new Color(from.r + (to.r - from.r) * p, from.g + (to.g - from.g) * p,
                        from.b + (to.b - from.b) * p, from.a + (to.a - from.a) * p));
                }
            });
    }

    public static class DOVirtual
    {
        /// <summary>
        /// Counts down with scaled Time.deltaTime, unlike DOTween, whose DelayedCall ignores the
        /// time scale unless told otherwise.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            DOTween.Add(new Tween { duration = delay }).OnComplete(callback);
    }
}
