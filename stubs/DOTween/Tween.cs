// Stand-in for DOTween (DG.Tweening): the Tween, Tweener and Sequence objects, their callbacks,
// loops and ease curves. Time is pushed in by TweenRunner from the frame loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        InBack,
        OutBack,
        OutBounce,
        InOutBounce
    }

    /// <summary>
    /// A timeline of length delay + duration * loops. Goto(time) puts it at a point of that
    /// timeline (time counted from the tween's own start, delay included) and fires the
    /// callbacks the move crosses.
    /// </summary>
    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal Sequence parent;
        internal bool killed;
        internal bool playing = true;
        internal float position;

        bool _started;
        bool _completeReached;

        internal bool IsInfinite { get { return loops < 0; } }

        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        // Called once, when the tween first leaves its delay: takes the start value.
        internal abstract void Startup();

        // Shows the tween at a point inside one loop; p runs 0..1 along the loop.
        internal abstract void Apply(int loop, float p);

        // True when a Unity object the tween drives has been destroyed.
        internal abstract bool TargetDestroyed();

        // Whether the tween drives this target (Kill by target).
        internal abstract bool HasTarget(object target);

        internal void Goto(float time)
        {
            if (time < delay)
            {
                _completeReached = false;
                return;
            }
            float t = time - delay;
            if (!_started)
            {
                _started = true;
                Startup();
            }

            bool finished = loops >= 0 && t >= duration * loops;
            int loop;
            float p;
            if (finished)
            {
                loop = Math.Max(0, loops - 1);
                p = 1f;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                p = 1f;
            }
            else
            {
                loop = (int)(t / duration);
                p = (t - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }

            Apply(loop, p);
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (finished && !_completeReached)
            {
                _completeReached = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else if (!finished)
            {
                _completeReached = false;
            }
        }

        // One frame for a tween that is not inside a sequence. Returns true when it has ended.
        internal bool Advance(float dt)
        {
            if (killed)
            {
                return true;
            }
            if (TargetDestroyed())
            {
                killed = true;
                return true;
            }
            if (!playing)
            {
                return false;
            }
            position += dt;
            if (!IsInfinite && position > FullDuration)
            {
                position = FullDuration;
            }
            Goto(position);
            return !IsInfinite && position >= FullDuration;
        }

        internal void Kill(bool complete)
        {
            if (killed || parent != null)
            {
                return;
            }
            if (complete && !IsInfinite)
            {
                position = FullDuration;
                Goto(position);
            }
            killed = true;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + c3 * u * u * u + c1 * u * u;
                    }
                case Ease.OutBounce:
                    return Bounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                default:
                    return t;
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            ease = Ease.OutQuad;
        }
    }

    /// <summary>Moves one value of type T from its start value to an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly object _target;
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly T _end;
        T _start;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _lerp = lerp;
            _end = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Apply(int loop, float p)
        {
            _setter(_lerp(_start, _end, Evaluate(ease, p)));
        }

        internal override bool TargetDestroyed()
        {
            UnityEngine.Object o = _target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal override bool HasTarget(object target)
        {
            return ReferenceEquals(_target, target);
        }
    }

    /// <summary>
    /// Tweens placed on one timeline. Append puts a tween after everything so far, Join at the
    /// start of the last appended one; a nested tween's own delay shifts it further.
    /// </summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float at;
            public Tween tween;
        }

        readonly List<Item> _items = new List<Item>();
        float _lastAppendAt;
        int _loop = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t, true);
        }

        public Sequence Join(Tween t)
        {
            return Insert(_lastAppendAt, t, false);
        }

        public Sequence AppendInterval(float interval)
        {
            _lastAppendAt = duration;
            duration += interval;
            return this;
        }

        Sequence Insert(float at, Tween t, bool isAppend)
        {
            TweenRunner.Adopt(t, this);
            if (isAppend)
            {
                _lastAppendAt = at;
            }
            _items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(int loop, float p)
        {
            if (loop != _loop)
            {
                if (_loop >= 0 && loopType == LoopType.Restart)
                {
                    // Finish the loop that just ended before starting the next one.
                    Render(duration);
                }
                _loop = loop;
            }
            Render(Evaluate(ease, p) * duration);
        }

        void Render(float time)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].tween.Goto(time - _items[i].at);
            }
        }

        internal override bool TargetDestroyed()
        {
            foreach (Item item in _items)
            {
                if (item.tween.TargetDestroyed())
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool HasTarget(object target)
        {
            return false;
        }
    }
}
