// Stand-in for UnityEngine (Unity engine): MonoBehaviour, coroutines and yield instructions, Time.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, c => c._routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, c => c._method == methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.InvokeCall { Owner = this, Method = methodName, Due = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _method;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal float _until;
        internal int _frame;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        internal const float Frame = 1f / 60f;
        internal static double _time, _unscaled;

        public static float timeScale { get; set; } = 1f;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_unscaled;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        // Whether scaled time has reached a moment (with room for float rounding).
        internal static bool Reached(float moment) => _time + 1e-5 >= moment;

        /// <summary>
        /// Every frame adds exactly 1/60 s, so time and realtimeSinceStartup count frames rather
        /// than following the clock as in Unity.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Frame;
            deltaTime = Frame * timeScale;
            _time += (double)Frame * timeScale;
            _unscaled += Frame;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            _time = _unscaled = 0.0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
