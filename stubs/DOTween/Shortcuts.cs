// Stand-in for DOTween (Demigiant): the DO* shortcuts, DOVirtual and the DOTweenPath component.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            return DOTween.Add(new Tweener(target, duration, startup, apply));
        }

        private static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float start = 0f;
            return Make(target, duration, () => start = get(), p => set(start + (end - start) * p));
        }

        private static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 start = default;
            return Make(target, duration, () => start = get(), p => set(start + (end - start) * p));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vec3(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vec3(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        // Moves the world position from where it is through every point, at even speed along the lines.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored in this stub, so the path is always
            // made of straight segments, unlike DOTween, where CatmullRom gives a curve through
            // the points.
            List<Vector3> points = new List<Vector3>();
            float[] ends = null;
            return Make(target, duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                ends = new float[points.Count];
                for (int i = 1; i < points.Count; i++)
                {
                    ends[i] = ends[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                }
            }, p =>
            {
                if (ends.Length < 2)
                {
                    return;
                }
                float d = p * ends[ends.Length - 1];
                int i = 1;
                while (i < ends.Length - 1 && ends[i] < d)
                {
                    i++;
                }
                float len = ends[i] - ends[i - 1];
                float f = len > 0f ? (d - ends[i - 1]) / len : 1f;
                target.position = points[i - 1] + (points[i] - points[i - 1]) * Mathf.Clamp01(f);
            });
        }

        // Kills the tweens of this target.
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, Action<float> onVirtualUpdate)
        {
            return DOTween.Add(new Tweener(null, duration, null, p => onVirtualUpdate(from + (to - from) * p)));
        }
    }

    // A path placed on an object: DORestart moves it from where it stood on Awake through Waypoints.
    public class DOTweenPath : MonoBehaviour
    {
        public float Duration = 1f;
        public List<Vector3> Waypoints = new List<Vector3>();
        public UnityEngine.Events.UnityEvent OnStepComplete = new UnityEngine.Events.UnityEvent(); // host wires the scene's handler
        private Vector3 _start;
        private Tweener _tween;

        private void Awake()
        {
            _start = transform.position;
        }

        public void DORestart()
        {
            if (_tween != null)
            {
                _tween.Killed = true;
            }
            transform.position = _start;
            _tween = transform.DOPath(Waypoints.ToArray(), Duration).OnComplete(() => OnStepComplete.Invoke());
        }
    }
}
