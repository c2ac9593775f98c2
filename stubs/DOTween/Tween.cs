// Stand-in for DOTween (Demigiant): Tween, Tweener, enums, chaining settings and the frame runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { InCubic, OutExpo, OutQuint, OutBack }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D }

    // A value moved from its start (read when the delay ends) to its end over the duration; easing is linear.
    public abstract class Tween
    {
        internal object Target;
        internal object Id;
        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal bool Unscaled;
        internal Action Completed;
        internal bool Killed;
        private bool _started;
        private float _elapsed;
        private int _loopsDone;

        protected abstract void Startup();

        protected abstract void Apply(float progress);

        // One frame; false once the tween is over.
        internal bool Step(float dt)
        {
            if (Killed)
            {
                return false;
            }
            if (Target is UnityEngine.Object o && !o)
            {
                Killed = true;
                return false;
            }
            if (Delay > 0f)
            {
                Delay -= dt;
                if (Delay > 0f)
                {
                    return true;
                }
                dt = -Delay;
                Delay = 0f;
            }
            if (!_started)
            {
                _started = true;
                Startup();
            }
            _elapsed += dt;
            while (_elapsed >= Duration)
            {
                _loopsDone++;
                if ((Loops >= 0 && _loopsDone >= Loops) || Duration <= 0f)
                {
                    Set(1f, _loopsDone - 1);
                    Killed = true;
                    Completed?.Invoke();
                    return false;
                }
                _elapsed -= Duration;
            }
            Set(_elapsed / Duration, _loopsDone);
            return true;
        }

        private void Set(float p, int loop)
        {
            Apply(LoopKind == LoopType.Yoyo && loop % 2 == 1 ? 1f - p : p);
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
            _apply = apply;
        }

        protected override void Startup()
        {
            _startup?.Invoke();
        }

        protected override void Apply(float progress)
        {
            _apply(progress);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // The ease is dropped in this stub, so every tween moves linearly, unlike DOTween,
            // which shapes progress by the given ease and uses OutQuad when none is set.
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.Loops = loops;
            t.LoopKind = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.Unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.Id = id;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.Completed = action;
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static TweenRunner _runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!_runner)
            {
                _tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            _tweens.Add(t);
            return t;
        }

        // Kills the tweens whose id or target is the given one; returns how many.
        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in _tweens)
            {
                if (!t.Killed && targetOrId != null && (t.Id != null && targetOrId.Equals(t.Id) || ReferenceEquals(targetOrId, t.Target)))
                {
                    t.Killed = true;
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float scaledDt, float unscaledDt)
        {
            foreach (Tween t in _tweens.ToArray())
            {
                try
                {
                    t.Step(t.Unscaled ? unscaledDt : scaledDt);
                }
                catch (Exception e)
                {
                    t.Killed = true; // as DOTween's safe mode: logged, the tween dropped, the others go on
                    Debug.LogException(e);
                }
            }
            _tweens.RemoveAll(t => t.Killed);
        }

        internal static void RunnerGone(TweenRunner runner)
        {
            if (ReferenceEquals(runner, _runner))
            {
                _tweens.Clear();
            }
        }
    }

    // Hidden runner: updates every tween once a frame.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            DOTween.RunnerGone(this);
        }
    }
}
