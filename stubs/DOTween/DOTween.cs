// Stand-in for DOTween (DG.Tweening): a small working tween engine stepped by the engine stand-in
// once a frame. Only the shortcuts and settings that src/ calls are here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBounce }

    public enum RotateMode { LocalAxisAdd }

    public static class DOTween
    {
        // Tweens created since the last step; they join `playing` when the next step begins.
        static readonly List<Tween> starting = new List<Tween>();
        static readonly List<Tween> playing = new List<Tween>();

        public static void Init() { }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            tween.inPlay = true;
            starting.Add(tween);
        }

        // Takes a tween out of independent play (when it is appended to a sequence, or ends).
        internal static void Remove(Tween tween)
        {
            tween.inPlay = false;
            starting.Remove(tween);
            playing.Remove(tween);
        }

        /// <summary>Advances every playing tween; the engine calls this once a frame.</summary>
        internal static void Step(float deltaTime)
        {
            playing.AddRange(starting);
            starting.Clear();
            foreach (Tween tween in playing.ToArray())
            {
                if (!tween.inPlay) continue; // ended, appended or cleared earlier in this step
                if (tween.TargetGone)
                {
                    Remove(tween); // safe mode: dropped silently, no OnComplete
                    continue;
                }
                if (tween.Advance(deltaTime))
                {
                    Remove(tween);
                    Call(tween.onComplete);
                }
            }
        }

        /// <summary>Runs a callback; an exception in it is logged and the step goes on, as in DOTween's safe mode.</summary>
        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static void Clear()
        {
            foreach (Tween tween in starting) tween.inPlay = false;
            foreach (Tween tween in playing) tween.inPlay = false;
            starting.Clear();
            playing.Clear();
        }
    }

    public abstract class Tween
    {
        // Lets a duration that is a whole number of frames end on that frame despite float rounding.
        internal const double Epsilon = 1e-5;

        internal Ease ease = Ease.OutQuad;
        internal float delay;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool inPlay;

        double elapsed; // seconds since the first step, delay included
        bool started;
        int loopsDone;

        /// <summary>Length of one loop, delay excluded.</summary>
        internal abstract float Duration { get; }
        internal abstract bool TargetGone { get; }
        /// <summary>Reads the start values; called once, when the tween starts after its delay.</summary>
        internal abstract void Begin();
        /// <summary>Sets the target to where it is `time` seconds into a loop (0 to Duration).</summary>
        internal abstract void Apply(float time);
        internal virtual void NewLoop() { }

        /// <summary>Advances a tween playing on its own; true when all its loops are done.</summary>
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay - Epsilon) return false;
            if (!started)
            {
                started = true;
                Begin();
            }
            double duration = Duration;
            while (true)
            {
                double inLoop = elapsed - delay - loopsDone * duration;
                if (inLoop < duration - Epsilon)
                {
                    Apply((float)Math.Max(inLoop, 0));
                    return false;
                }
                Apply((float)duration);
                loopsDone++;
                if (duration <= 0 || loopsDone >= loops) return true;
                NewLoop();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: // OutQuad, DOTween's default ease
                    return -t * (t - 2);
            }
        }
    }

    /// <summary>A tween of one value of one target.</summary>
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        // Reads the start value and returns the setter for an eased progress (0 to 1).
        readonly Func<Action<float>> begin;
        Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = Math.Max(duration, 0);
            this.begin = begin;
            DOTween.Add(this);
        }

        internal override float Duration => duration;
        internal override bool TargetGone => target == null; // Unity's ==: destroyed objects are null
        internal override void Begin() => set = begin();
        internal override void Apply(float time) => set(duration > 0 ? Evaluate(ease, time / duration) : 1);
    }

    /// <summary>Tweens played one after another; its ease and OnComplete apply to the whole timeline.</summary>
    public class Sequence : Tween
    {
        class Slot
        {
            public Tween tween;
            public float start;     // where its delay begins on the sequence's timeline
            public bool started;    // Begin has run; loops restart from those first start values
            public bool atEnd;      // last applied at its end
            public bool calledBack; // its OnComplete has run in this loop
        }

        readonly List<Slot> slots = new List<Slot>();
        float duration;

        internal Sequence()
        {
            ease = Ease.Linear; // DOTween's default for sequences
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            slots.Add(new Slot { tween = tween, start = duration });
            duration += tween.delay + tween.Duration;
            return this;
        }

        internal override float Duration => duration;
        internal override bool TargetGone => slots.Exists(s => s.tween.TargetGone);
        internal override void Begin() { }

        internal override void NewLoop()
        {
            foreach (Slot slot in slots)
            {
                slot.atEnd = false;
                slot.calledBack = false;
            }
        }

        internal override void Apply(float time)
        {
            float at = time >= duration ? duration : Evaluate(ease, time / duration) * duration;
            foreach (Slot slot in slots)
            {
                Tween tween = slot.tween;
                float local = at - slot.start - tween.delay;
                if (local < 0)
                {
                    slot.atEnd = false; // an eased timeline can go back before a tween
                    continue;
                }
                bool end = local >= tween.Duration - Epsilon;
                if (end && slot.atEnd) continue;
                if (!slot.started)
                {
                    slot.started = true;
                    tween.Begin();
                }
                tween.Apply(end ? tween.Duration : local);
                slot.atEnd = end;
                if (end && !slot.calledBack)
                {
                    slot.calledBack = true;
                    DOTween.Call(tween.onComplete);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                Vector3 start = transform.position;
                return t => transform.position = t >= 1 ? endValue : Vector3.LerpUnclamped(start, endValue, t);
            });
        }

        public static Tweener DOLocalMoveZ(this Transform transform, float endValue, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                float start = transform.localPosition.z;
                return t =>
                {
                    Vector3 p = transform.localPosition;
                    p.z = t >= 1 ? endValue : start + (endValue - start) * t;
                    transform.localPosition = p;
                };
            });
        }

        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                Quaternion start = transform.rotation;
                Quaternion end = Quaternion.Euler(endValue);
                return t => transform.rotation = t >= 1 ? end : Quaternion.SlerpUnclamped(start, end, t);
            });
        }

        /// <summary>LocalAxisAdd turns by endValue about the local axes from where it starts.</summary>
        public static Tweener DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(transform, duration, () =>
            {
                Quaternion start = transform.localRotation;
                return t => transform.localRotation = start * Quaternion.Euler(endValue * t);
            });
        }

        public static Tweener DOColor(this Material material, Color endValue, string property, float duration)
        {
            return new Tweener(material, duration, () =>
            {
                Color start = material.GetColor(property);
                return t => material.SetColor(property, t >= 1 ? endValue : Color.LerpUnclamped(start, endValue, t));
            });
        }

        /// <summary>Fades the alpha only; the colour's other channels are left as they are.</summary>
        public static Tweener DOFade(this Graphic graphic, float endValue, float duration)
        {
            return new Tweener(graphic, duration, () =>
            {
                float start = graphic.color.a;
                return t =>
                {
                    Color c = graphic.color;
                    c.a = t >= 1 ? endValue : start + (endValue - start) * t;
                    graphic.color = c;
                };
            });
        }
    }
}
