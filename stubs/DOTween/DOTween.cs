// Replaces DOTween's DOTween class and its small types (DOTween is not served by any package
// registry): the list of running tweens, stepped once a frame by the engine stand-in.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>How a path tween builds its curve.</summary>
    public struct PathOptions
    {
        public PathType pathType;
        public int resolution;
    }
}

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        LocalAxisAdd
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Steps every playing tween: scaled time dt, or unscaledDt for SetUpdate(true) tweens. Tweens
        /// made during this call (by callbacks) start with the next one.
        /// </summary>
        public static void ManualUpdate(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                try
                {
                    t.Step(t.isIndependentUpdate ? unscaledDt : dt);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a failing tween is logged and dropped, the game goes on.
                    Debug.LogError("DOTween: tween killed after an error: " + e);
                    Remove(t);
                }
            }
        }

        /// <summary>Kills every tween without callbacks and returns how many there were.</summary>
        public static int KillAll()
        {
            int n = tweens.Count;
            foreach (Tween t in tweens)
            {
                t.killed = true;
            }
            tweens.Clear();
            return n;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Add(new Tweener { begin = () => start = getter(), apply = p => setter(start + (endValue - start) * p) }, null, duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Add(new Tweener { begin = () => start = getter(), apply = p => setter((int)Math.Round(start + (endValue - start) * p)) }, null, duration);
        }

        internal static Tweener Add(Tweener t, object target, float duration)
        {
            t.target = target;
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            t.killed = true;
            tweens.Remove(t);
        }

        /// <summary>Kills the tweens of one target without callbacks and returns how many there were.</summary>
        internal static int Kill(object target)
        {
            List<Tween> found = tweens.FindAll(t => t.target == target);
            found.ForEach(Remove);
            return found.Count;
        }
    }
}
