// Replaces DOTween's shortcut extensions (DOTween is not served by any package registry): the
// DOMove/DORotate/DOScale/DOPath/DOAnchorPos/DOFade/DOFillAmount/DOColor/DOVector/DOKill calls the game makes.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds each shortcut tween from two closures and hands them to DOTween.Add with the target
    /// and duration: begin reads the target's start value when the tween starts, after any delay,
    /// and apply writes the value for progress p. Plain shortcuts interpolate from that start to
    /// the end value. Blendable ones add only the change since their last update. Rotations slerp
    /// between unit quaternions. Paths are turned into a polyline with running lengths, so the
    /// position follows distance at constant speed.
    /// </summary>
    public static class ShortcutExtensions
    {
        // ---- Transform: position ----

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.localPosition.x, x =>
            {
                Vector3 v = t.localPosition;
                t.localPosition = new Vector3(x, v.y, v.z);
            }, endValue);
        }

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return By(t, duration, byValue, d => t.position = t.position + d);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return By(t, duration, byValue, d => t.localPosition = t.localPosition + d);
        }

        /// <summary>Moves along a path from the current position through the waypoints, at constant speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            PathOptions options = new PathOptions { pathType = pathType, resolution = resolution };
            return Path(t, duration, () => t.position, v => t.position = v, path, options);
        }

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            PathOptions options = new PathOptions { pathType = pathType, resolution = resolution };
            return Path(t, duration, () => t.localPosition, v => t.localPosition = v, path, options);
        }

        // ---- Transform: rotation and scale ----

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, () => t.rotation, q => t.rotation = q, endValue, mode);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(t, duration, () => t.localRotation, q => t.localRotation = q, endValue, mode);
        }

        /// <summary>Turns by the euler amount in world space, adding to whatever else turns the target.</summary>
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion applied = Quaternion.identity;
            Action begin = () => applied = Quaternion.identity;
            Action<float> apply = p =>
            {
                Quaternion q = Quaternion.Euler(byValue * p);
                t.rotation = q * Quaternion.Inverse(applied) * t.rotation;
                applied = q;
            };
            return DOTween.Add(new Tweener { begin = begin, apply = apply, rewind = begin }, t, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOBlendableScaleBy(this Transform t, Vector3 byValue, float duration)
        {
            return By(t, duration, byValue, d => t.localScale = t.localScale + d);
        }

        // ---- RectTransform ----

        /// <summary>Every call passes snapping false: the position is not rounded.</summary>
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = default;
            // snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
            // whole numbers when it is true.
            return DOTween.Add(new Tweener
            {
                begin = () => start = t.anchoredPosition,
                apply = p => t.anchoredPosition = new Vector2(Lerp(start.x, endValue.x, p), Lerp(start.y, endValue.y, p))
            }, t, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.anchoredPosition.x,
                x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return Float(t, duration, () => t.anchoredPosition.y,
                y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        }

        /// <summary>Kills this component's tweens without their callbacks.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        // ---- UI and materials ----

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return Float(g, duration, () => g.alpha, a => g.alpha = a, endValue);
        }

        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
        {
            return Float(i, duration, () => i.fillAmount, f => i.fillAmount = f, endValue);
        }

        /// <summary>Fades a Text's or Image's color alpha.</summary>
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Float(g, duration, () => g.color.a, a =>
            {
                Color c = g.color;
                g.color = new Color(c.r, c.g, c.b, a);
            }, endValue);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            Color s = default;
            return DOTween.Add(new Tweener
            {
                begin = () => s = g.color,
                apply = p => g.color = new Color(Lerp(s.r, endValue.r, p), Lerp(s.g, endValue.g, p),
                    Lerp(s.b, endValue.b, p), Lerp(s.a, endValue.a, p))
            }, g, duration);
        }

        public static Tweener DOVector(this Material m, Vector4 endValue, string property, float duration)
        {
            Vector4 s = default;
            return DOTween.Add(new Tweener
            {
                begin = () => s = m.GetVector(property),
                apply = p => m.SetVector(property, s + (endValue - s) * p)
            }, m, duration);
        }

        // ---- building blocks ----

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float start = 0f;
            return DOTween.Add(new Tweener { begin = () => start = get(), apply = p => set(Lerp(start, end, p)) }, target, duration);
        }

        static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 start = default;
            return DOTween.Add(new Tweener { begin = () => start = get(), apply = p => set(start + (end - start) * p) }, target, duration);
        }

        /// <summary>
        /// A blendable tween: each update adds only the change since its last update, so several can
        /// move one target. Restart starts adding from zero again without undoing what was added.
        /// </summary>
        static Tweener By(object target, float duration, Vector3 by, Action<Vector3> add)
        {
            float done = 0f;
            Action begin = () => done = 0f;
            Action<float> apply = p =>
            {
                add(by * (p - done));
                done = p;
            };
            return DOTween.Add(new Tweener { begin = begin, apply = apply, rewind = begin }, target, duration);
        }

        static Tweener Rotate(object target, float duration, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            Quaternion goal = Quaternion.Euler(end);
            Action begin = () => start = Normalized(get());
            Action<float> apply;
            // Every mode other than LocalAxisAdd slerps the shortest way to the goal, as Fast
            // does. In DOTween, FastBeyond360 can turn more than 360 degrees and WorldAxisAdd adds
            // the amount about world axes; neither happens here.
            if (mode == RotateMode.LocalAxisAdd)
            {
                // Adds the euler amount about the target's own axes: 1800 means five full turns.
                apply = p => set(start * Quaternion.Euler(end * p));
            }
            else
            {
                apply = p => set(p >= 1f ? goal : Quaternion.Slerp(start, goal, p));
            }
            return DOTween.Add(new Tweener { begin = begin, apply = apply }, target, duration);
        }

        /// <summary>The unit quaternion (a zero one, as FocaPanel sets, counts as no rotation).</summary>
        static Quaternion Normalized(Quaternion q)
        {
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n < 1e-6f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        static Tweener Path(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3[] waypoints, PathOptions options)
        {
            List<Vector3> line = new List<Vector3>();
            List<float> lengths = new List<float>();
            Action begin = () =>
            {
                List<Vector3> points = new List<Vector3> { get() };
                points.AddRange(waypoints);
                line.Clear();
                line.Add(points[0]);
                int steps = options.pathType == PathType.CatmullRom ? Math.Max(1, options.resolution) : 1;
                for (int i = 0; i + 1 < points.Count; i++)
                {
                    Vector3 p0 = points[Math.Max(i - 1, 0)];
                    Vector3 p3 = points[Math.Min(i + 2, points.Count - 1)];
                    for (int s = 1; s <= steps; s++)
                    {
                        line.Add(s == steps ? points[i + 1] : CatmullRom(p0, points[i], points[i + 1], p3, (float)s / steps));
                    }
                }
                lengths.Clear();
                lengths.Add(0f);
                for (int i = 1; i < line.Count; i++)
                {
                    lengths.Add(lengths[i - 1] + Vector3.Distance(line[i - 1], line[i]));
                }
            };
            Action<float> apply = p =>
            {
                float total = lengths[lengths.Count - 1];
                if (p >= 1f || total <= 0f)
                {
                    set(line[line.Count - 1]);
                    return;
                }
                float d = Math.Max(p, 0f) * total;
                int i = 1;
                while (i < line.Count - 1 && lengths[i] < d)
                {
                    i++;
                }
                float seg = lengths[i] - lengths[i - 1];
                float f = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
                set(line[i - 1] + (line[i] - line[i - 1]) * f);
            };
            return DOTween.Add(new Tweener { begin = begin, apply = apply }, target, duration);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
        }
    }
}
