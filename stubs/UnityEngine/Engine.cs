// Stand-in for UnityEngine (Unity engine): the player loop (lifecycle, frames, destroys, Instantiate) and the host hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class InvokeCall
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<InvokeCall> Invokes = new List<InvokeCall>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static string ActiveScene = "", PendingLoad;
        internal static AsyncOperation PendingAsync;
        internal static bool Playing, Building, Cloning;
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> _timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        // ---- magic methods: on the most derived type that declares them, at any access level ----

        internal static MethodInfo FindMethod(Type type, string name, bool oneArg = false)
        {
            if (!_methods.TryGetValue((type, name, oneArg), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0) && !m.IsGenericMethodDefinition);
                }
                _methods[(type, name, oneArg)] = found;
            }
            return found;
        }

        internal static object Call(Object target, string name, MethodInfo m = null, object[] args = null)
        {
            m = m ?? FindMethod(target.GetType(), name);
            try
            {
                return m?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    MethodInfo m1 = FindMethod(mb.GetType(), name, true), m0 = FindMethod(mb.GetType(), name);
                    bool one = m1 != null && (value == null ? m0 == null : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                    if (one || m0 != null)
                    {
                        any = true;
                        if (Call(mb, name, one ? m1 : m0, one ? new[] { value } : null) is IEnumerator e)
                        {
                            StartCoroutine(mb, e, name);
                        }
                    }
                }
            }
            return any;
        }

        // ---- objects and lifecycle ----

        internal static void AddObject(GameObject go, Transform t)
        {
            t._go = go;
            go.transform = t;
            go._components.Add(t);
            Roots.Add(go);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform) && !(go.transform is RectTransform))
            {
                ReplaceTransform(go);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(r.m_Type0) == null)
                {
                    AddComponent(go, r.m_Type0);
                }
            }
            Component c = Attach(go, type);
            if (c is MonoBehaviour mb)
            {
                Refresh(mb);
            }
            return c;
        }

        // A component made with its (possibly protected) constructor, not woken yet.
        static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            go._components.Add(c);
            if (c is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
            }
            return c;
        }

        static void ReplaceTransform(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt._go = go;
            rt._parent = old._parent;
            rt._children.AddRange(old._children);
            rt._children.ForEach(c => c._parent = rt);
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = rt;
            }
            go._components[go._components.IndexOf(old)] = rt;
            go.transform = rt;
            old._destroyed = true;
        }

        // Brings a behaviour in line with its object: Awake on the first activation, then OnEnable/OnDisable.
        // Nothing wakes in a prefab, during a scene's builder, during Instantiate's copy, or before EngineHost.Start.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb._destroyed || !mb._awoken && (!Playing || Building || Cloning || mb._go.transform.root.gameObject._prefab))
            {
                return;
            }
            if (mb._go.activeInHierarchy && !mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
                if (mb._destroyed)
                {
                    return;
                }
            }
            bool active = mb._go.activeInHierarchy, want = active && mb._enabled && mb._awoken;
            if (want != mb._onEnabled)
            {
                mb._onEnabled = want;
                Call(mb, want ? "OnEnable" : "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(mb, c => true);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                Refresh(mb);
            }
        }

        internal static void ActiveChanged(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Refresh(mb);
            }
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (t > 0f)
            {
                _timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
            else if (!_pendingDestroy.Contains(obj))
            {
                _pendingDestroy.Add(obj);
            }
        }

        // A GameObject takes its children along; its behaviours get OnDisable, then OnDestroy.
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            GameObject go = obj as GameObject;
            bool isGo = go is object;
            if (!isGo && !(obj is Component))
            {
                obj._destroyed = true;
                return;
            }
            List<Component> all = isGo ? new List<Component>(go.GetComponentsInChildren<Component>(true)) : new List<Component> { (Component)obj };
            foreach (Component c in all)
            {
                if (c is MonoBehaviour mb && mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Call(mb, "OnDisable");
                }
            }
            foreach (Component c in all)
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    if (mb._awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                    StopCoroutines(mb, x => true);
                    Invokes.RemoveAll(i => i.Owner == (object)mb);
                }
                c._destroyed = true;
                c._go._destroyed |= isGo;
            }
            if (!isGo)
            {
                ((Component)obj)._go._components.Remove((Component)obj);
            }
            else if (go.transform._parent != null)
            {
                go.transform._parent._children.Remove(go.transform);
            }
            else
            {
                Roots.Remove(go);
            }
        }

        // ---- finding: active objects out of prefabs, in hierarchy order ----

        internal static List<GameObject> LiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root._prefab)
                {
                    Walk(root, list);
                }
            }
            return list;
        }

        static void Walk(GameObject go, List<GameObject> list)
        {
            if (go._activeSelf)
            {
                list.Add(go);
                go.transform._children.ForEach(c => Walk(c.gameObject, list));
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in LiveObjects())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--)
                {
                    t = t._parent;
                }
                if (i < 0 && (!path.StartsWith("/") || t == null))
                {
                    return go;
                }
            }
            return null;
        }

        // ---- Instantiate: the tree with its components, references inside the tree remapped to the copy ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            bool was = Cloning;
            Cloning = true;
            List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, map, made);
            root.name = src.name + "(Clone)";
            made.ForEach(p => CopyFields(p.Key, p.Value, map));
            Transform rt = root.transform, st = src.transform;
            if (parent != null && worldStays || parent == null && !position.HasValue)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
            }
            if (parent != null)
            {
                rt.SetParent(parent, worldStays);
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            Cloning = was;
            foreach (KeyValuePair<Component, Component> p in made)
            {
                if (p.Value is MonoBehaviour mb)
                {
                    Refresh(mb);
                }
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made)
        {
            Transform s = src.transform;
            GameObject go = s is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            Transform d = go.transform;
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[s] = d;
            d.localPosition = s.localPosition;
            d.localRotation = s.localRotation;
            d.localScale = s.localScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta;
                dr.anchorMin = sr.anchorMin;
                dr.anchorMax = sr.anchorMax;
                dr.pivot = sr.pivot;
            }
            foreach (Component c in src._components)
            {
                if (!(c is Transform) && !c._destroyed)
                {
                    Component n = Attach(go, c.GetType());
                    if (c is Behaviour b)
                    {
                        ((Behaviour)n)._enabled = b._enabled;
                    }
                    map[c] = n;
                    made.Add(new KeyValuePair<Component, Component>(c, n));
                }
            }
            foreach (Transform child in s._children)
            {
                CloneTree(child.gameObject, map, made).transform.SetParent(d, false);
            }
            return go;
        }

        // The fields Unity would serialize: public or [SerializeField], not [NonSerialized], of a serializable type;
        // in a stand-in type, every field (the engine's own bookkeeping aside).
        static FieldInfo[] SerializedFields(Type type)
        {
            if (!_fields.TryGetValue(type, out FieldInfo[] list))
            {
                List<FieldInfo> found = new List<FieldInfo>();
                for (Type t = type; t != null && !EngineType(t); t = t.BaseType)
                {
                    bool stub = t.Assembly == typeof(Engine).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && (stub || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)))
                        {
                            found.Add(f);
                        }
                    }
                }
                _fields[type] = list = found.ToArray();
            }
            return list;
        }

        static bool EngineType(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || !typeof(Delegate).IsAssignableFrom(t) && t.Assembly == typeof(Engine).Assembly
                || t.Assembly != typeof(object).Assembly && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v is Object)
            {
                return map.TryGetValue(v, out object r) ? r : v;
            }
            Type t = v?.GetType();
            if (v == null || t.IsPrimitive || t.IsEnum || v is string || depth > 10)
            {
                return v;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (v is Delegate del)
            {
                return Remap(del, map);
            }
            if (v is IList list)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object x in list)
                {
                    nl.Add(CopyValue(x, map, depth + 1));
                }
                return nl;
            }
            if (v is IDictionary dict)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict)
                {
                    nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                }
                return nd;
            }
            if (v is UnityEventBase ev)
            {
                UnityEventBase ne = (UnityEventBase)Activator.CreateInstance(t, true);
                ev._calls.GetRange(0, ev._persistent).ForEach(d => ne._calls.Add(Remap(d, map)));
                ne._persistent = ev._persistent;
                return ne;
            }
            if (!Serializable(t) || SerializedFields(t).Length == 0)
            {
                return v;
            }
            object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object nt)
                    ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
            }
            return result;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null || !owner._go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = owner, _routine = routine, _method = method };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines)
            {
                c._done |= c._owner == (object)owner && match(c);
            }
        }

        // Runs a coroutine to its next yield; a nested enumerator runs inside it.
        static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    return;
                }
                if (!more)
                {
                    co._stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    co._stack.Push(nested);
                }
                else
                {
                    co._wait = top.Current;
                    co._frame = Time.frameCount;
                    co._until = co._wait is WaitForSeconds w ? Time.time + w._seconds : 0f;
                    return;
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co._wait;
            if (w is WaitForEndOfFrame || endOfFrame)
            {
                return w is WaitForEndOfFrame && endOfFrame;
            }
            if (w is Coroutine c)
            {
                return c._done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return Time.frameCount > co._frame && (!(w is WaitForSeconds) || Time.Reached(co._until));
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (!co._done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            _coroutines.RemoveAll(c => c._done);
        }

        // ---- frames ----

        static void Phase(string name)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && mb._onEnabled && !mb._destroyed)
                {
                    MethodInfo m = FindMethod(mb.GetType(), name);
                    if (m != null)
                    {
                        Call(mb, name, m);
                    }
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._started && mb._onEnabled && !mb._destroyed)
                {
                    mb._started = true;
                    if (Call(mb, "Start") is IEnumerator e)
                    {
                        StartCoroutine(mb, e, "Start");
                    }
                }
            }
        }

        internal static void Step()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs once per frame whenever time runs, unlike Unity, which runs it
                // zero or more times a frame by the fixed timestep.
                Phase("FixedUpdate");
            }
            Input.MouseEvents();
            RunStarts();
            Phase("Update");
            RunCoroutines(false);
            Phase("LateUpdate");
            RunCoroutines(true);
            foreach (InvokeCall call in Invokes.ToArray())
            {
                if (Invokes.Contains(call) && Time.Reached(call.Due))
                {
                    Invokes.Remove(call);
                    Call(call.Owner, call.Method);
                }
            }
            foreach (KeyValuePair<Object, float> kv in _timedDestroy.FindAll(kv => Time.Reached(kv.Value)))
            {
                _timedDestroy.Remove(kv);
                Destroy(kv.Key, 0f);
            }
            while (_pendingDestroy.Count > 0)
            {
                Object o = _pendingDestroy[0];
                _pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            _behaviours.RemoveAll(b => b._destroyed);
            // An async load whose activation is allowed finishes whole at the end of this frame,
            // with no loading frames in between, unlike Unity's, which spreads over later frames.
            AsyncOperation op = PendingAsync != null && PendingAsync.allowSceneActivation ? PendingAsync : null;
            string scene = op?._scene ?? PendingLoad;
            if (scene != null)
            {
                PendingAsync = op != null ? null : PendingAsync;
                PendingLoad = null;
                Load(scene, true);
                if (op != null)
                {
                    op.isDone = true;
                }
            }
            Input.EndFrame();
        }

        // Destroys every root not kept, runs the scene's builder, wakes what it made, then the sceneLoaded handlers.
        internal static void Load(string name, bool unload)
        {
            foreach (GameObject root in unload ? Roots.ToArray() : new GameObject[0])
            {
                if (!root._keep && !root._prefab)
                {
                    DestroyNow(root);
                }
            }
            _behaviours.RemoveAll(b => b._destroyed);
            ActiveScene = name;
            Building = true;
            try
            {
                if (Builders.TryGetValue(name, out Action build))
                {
                    build();
                }
                else
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered.");
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Building = false;
            _behaviours.FindAll(b => !b._awoken).ForEach(Refresh);
            SceneManager.RaiseLoaded(name);
        }

        internal static void Clear()
        {
            Playing = false;
            for (int i = 0; i < 5 && Roots.Count > 0; i++)
            {
                foreach (GameObject root in Roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            Roots.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            Invokes.Clear();
            _pendingDestroy.Clear();
            _timedDestroy.Clear();
            Builders.Clear();
            Prefabs.Clear();
            PendingLoad = null;
            PendingAsync = null;
            ActiveScene = "";
            SceneManager.ClearHandlers();
            Input.Reset();
            Time.Reset();
            LayerMask.Reset();
            Screen.Reset();
            Cursor._texture = null;
        }
    }

    // Hooks for the host program and tests: the Unity player's part.
    public static class EngineHost
    {
        public static void RegisterScene(string name, Action build) => Engine.Builders[name] = build;

        public static void RegisterPrefab(string name, GameObject prefab)
        {
            MakePrefab(prefab);
            Engine.Prefabs[name] = prefab;
        }

        // A prefab stays out of every find and never wakes.
        public static void MakePrefab(GameObject go) => go.transform.root.gameObject._prefab = true;

        // Loads the first scene at once: builder, then the lifecycle.
        public static void Start(string firstScene)
        {
            Engine.Playing = true;
            Engine.Load(firstScene, false);
        }

        // One frame of 1/60 s.
        public static void Step() => Engine.Step();
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        // Down/Up flags for the next Step come from the transitions.
        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);

        // Input.GetKeyDown(key) is true during the next Step only.
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static bool QuitRequested { get; internal set; }

        // Destroys every object (kept ones and prefabs too) and resets the engine's state; for tests.
        public static void ClearWorld()
        {
            Engine.Clear();
            QuitRequested = false;
        }
    }
}
