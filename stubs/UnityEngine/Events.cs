// Stand-in for UnityEngine.Events (Unity engine): UnityEvent, UnityEvent<T>, UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // The first _persistent calls were wired as a scene file would (by a builder, or before play): as Unity's
    // persistent listeners they run first, outlive RemoveAllListeners, and Instantiate copies them.
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _calls = new List<Delegate>();
        internal int _persistent;

        internal void Add(Delegate call)
        {
            _calls.Insert(Engine.Playing && !Engine.Building ? _calls.Count : _persistent++, call);
        }

        public void RemoveAllListeners() => _calls.RemoveRange(_persistent, _calls.Count - _persistent);

        // As Unity, a call whose target object was destroyed is skipped.
        internal static bool Live(Delegate d) => !(d.Target is Object o) || o;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (Delegate d in _calls.ToArray())
            {
                if (Live(d))
                {
                    ((UnityAction)d)();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in _calls.ToArray())
            {
                if (Live(d))
                {
                    ((UnityAction<T0>)d)(arg0);
                }
            }
        }
    }
}
