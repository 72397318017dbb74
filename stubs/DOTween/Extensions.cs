// Stand-in for DOTween (DG.Tweening): the shortcut extensions the game calls (DOLocalMoveX/Y,
// DOScale, Image.DOFade, DOKill) and the chained settings (SetEase, SetDelay, SetLoops, OnComplete...).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut wraps one value in a ValueTweener, which reads its start value through the
    /// getter when the tween starts and writes the eased value through the setter. The tween is
    /// registered with TweenRunner, so it plays at once.
    /// </summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, whose DOLocalMoveX and DOLocalMoveY also take an optional snapping flag,
        /// this stub takes only the end value and the duration.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, x =>
            {
                Vector3 v = target.localPosition;
                v.x = x;
                target.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                v.y = y;
                target.localPosition = v;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                (a, b, k) => new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k),
                new Vector3(endValue, endValue, endValue), duration);
            TweenRunner.Add(t);
            return t;
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.KillTarget(target, complete);
        }

        static Tweener Float(object target, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(target, getter, setter, (a, b, k) => a + (b - a) * k, endValue, duration);
            TweenRunner.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>loops: how many times to play; -1 plays forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }
}
