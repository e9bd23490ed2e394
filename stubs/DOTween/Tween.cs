// Replaces DOTween's tween objects (DOTween is not served by any package registry): a tween with
// its settings, callbacks and the per-frame stepping that DOTween.ManualUpdate drives.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// One running animation. Its progress p is 0 at the start value and 1 at the end value
    /// (an Incremental loop i runs from i to i + 1); the subclass turns p into target changes.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        internal bool killed;
        internal bool isPlaying = true;
        internal bool started;
        internal float delayElapsed;
        internal float position;
        internal int completedLoops;

        /// <summary>Reads the start values from the target (when the tween starts, after its delay).</summary>
        internal abstract void Begin();

        /// <summary>Sets the target for progress p.</summary>
        internal abstract void Apply(float p);

        /// <summary>Goes back to the start for Restart.</summary>
        internal abstract void Rewind();

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal float EasedProgress(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            float e = ease == Ease.Linear ? t : t * (2f - t);
            return loopType == LoopType.Incremental ? e + loop : e;
        }

        /// <summary>Advances the tween by dt seconds of its own clock and runs its callbacks.</summary>
        internal void Step(float dt)
        {
            if (killed || !isPlaying)
            {
                return;
            }
            if (TargetDestroyed)
            {
                DOTween.Remove(this);
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
                if (killed)
                {
                    return;
                }
            }
            position += dt;
            while (true)
            {
                if (duration > 0f && position < duration)
                {
                    Apply(EasedProgress(completedLoops, position / duration));
                    onUpdate?.Invoke();
                    return;
                }
                position = duration > 0f ? position - duration : 0f;
                Apply(EasedProgress(completedLoops, 1f));
                completedLoops++;
                onUpdate?.Invoke();
                onStepComplete?.Invoke();
                if (killed)
                {
                    return;
                }
                if (loops >= 0 && completedLoops >= Math.Max(loops, 1))
                {
                    onComplete?.Invoke();
                    DOTween.Remove(this);
                    return;
                }
                if (duration <= 0f)
                {
                    // An endless zero-length tween does one loop per update.
                    return;
                }
            }
        }

    }

    /// <summary>A tween that changes one value of its target through the given delegates.</summary>
    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        internal Action rewind;

        internal override void Begin()
        {
            begin();
        }

        internal override void Apply(float p)
        {
            apply(p);
        }

        internal override void Rewind()
        {
            if (rewind != null)
            {
                rewind();
            }
            else
            {
                apply(0f);
            }
        }
    }

    /// <summary>Chaining settings and control calls. Every one returns quietly on a null tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>true: the tween runs on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Stops the tween for good.</summary>
        public static void Kill(this Tween t)
        {
            if (t == null || t.killed)
            {
                return;
            }
            DOTween.Remove(t);
        }

        public static void Pause(this Tween t)
        {
            if (t != null)
            {
                t.isPlaying = false;
            }
        }

        /// <summary>Goes back to the start (delay included) and plays again; a killed tween stays dead.</summary>
        public static void Restart(this Tween t)
        {
            if (t == null || t.killed)
            {
                return;
            }
            if (t.started && !t.TargetDestroyed)
            {
                t.Rewind();
            }
            t.position = 0f;
            t.completedLoops = 0;
            t.delayElapsed = 0f;
            t.isPlaying = true;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed && t.isPlaying;
        }
    }
}
