// Stand-in for DOTween (DG.Tweening): the DOTween entry class and the runner that advances every
// live tween each frame from a hidden "[DOTween]" object kept across scenes.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenRunner.Add(s);
            return s;
        }

        /// <summary>Kills the running tweens that drive this target; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenRunner.KillTarget(targetOrId, complete);
        }
    }

    /// <summary>Holds the tweens that are not inside a sequence and moves them on each frame.</summary>
    internal static class TweenRunner
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_component;

        internal static void Add(Tween t)
        {
            if (s_component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_component = go.AddComponent<DOTweenComponent>();
            }
            s_tweens.Add(t);
        }

        internal static void Adopt(Tween t, Sequence parent)
        {
            s_tweens.Remove(t);
            t.parent = parent;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.killed && t.HasTarget(target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            s_tweens.RemoveAll(t => t.killed);
            return count;
        }

        internal static void Update(float dt)
        {
            // Tweens made by callbacks during this pass start on the next frame.
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.parent == null && t.Advance(dt))
                {
                    t.killed = true;
                }
            }
            s_tweens.RemoveAll(t => t.killed || t.parent != null);
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenRunner.Update(Time.deltaTime);
        }
    }
}
