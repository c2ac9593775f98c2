// Stand-in for UnityEngine (Unity engine): GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefab, _keep;

        /// <summary>
        /// Any string can be assigned to tag here, unlike Unity, where setting a tag that is not
        /// defined in the project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.AddObject(this, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        // OnEnable/OnDisable (and Awake on a first activation) follow.
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public Component GetComponent(Type type) => _components.Find(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T[] GetComponents<T>() => Collect<T>(false, true, true, false).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive, false, false).ToArray();

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> l = Collect<T>(true, includeInactive, false, true);
            return l.Count > 0 ? l[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
            {
                T c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        List<T> Collect<T>(bool deep, bool includeInactive, bool self, bool first, List<T> list = null)
        {
            list = list ?? new List<T>();
            if (!self && !includeInactive && !activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed && !(first && list.Count > 0))
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in deep ? transform._children.ToArray() : new Transform[0])
            {
                child.gameObject.Collect(true, includeInactive, false, first, list);
            }
            return list;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // A name, or a path "a/b" matched at the end of an object's path; active objects only.
        public static GameObject Find(string name) => Engine.Find(name);

        /// <summary>
        /// A tag that matches no object gives null here even when that tag is not defined, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;

        public override string name
        {
            get { return _go != null ? _go.name : base.name; }
            set { if (_go != null) _go.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return _go.tag; }
            set { _go.tag = value; }
        }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _go.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }
}
