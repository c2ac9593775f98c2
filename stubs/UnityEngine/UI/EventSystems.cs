// Stand-in for UnityEngine.EventSystems (Unity UI package): events, EventSystem, EventTrigger, the pointer host hooks.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Delivers pointer and selection events in this stub. PointerHost takes a click, hover or exit
    /// on an object. UIEvents finds the active, enabled components on that object or its parents
    /// that implement the matching handler interface, and calls them. EventSystem keeps the
    /// selected object, and Set changes it by sending deselect and then select. The hover list in
    /// PointerHost and the selection state are static, so they carry over from one call to the
    /// next.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// This stub ignores the event system passed in. Unity's BaseEventData keeps it and uses it
        /// for currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public GameObject pointerPress { get; set; }
    }

    // Base of the UI components: lifecycle methods a subclass can override and call.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // current is the last enabled EventSystem; without one, selection lives in a static fallback.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_systems = new List<EventSystem>();
        private static readonly SelectionState s_fallback = new SelectionState();
        private readonly SelectionState _state = new SelectionState();

        public static EventSystem current { get; set; }

        internal static SelectionState Selection => current != null ? current._state : s_fallback;

        protected override void OnEnable()
        {
            base.OnEnable();
            s_systems.Add(this);
            current = this;
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
            if (current == this)
            {
                current = s_systems.Count > 0 ? s_systems[s_systems.Count - 1] : null;
            }
            base.OnDisable();
        }

        internal class SelectionState
        {
            public GameObject Selected;
            public bool Selecting;

            // Deselects the old object, then selects the new one; no-op for the same object or while selecting.
            public void Set(GameObject go, BaseEventData data)
            {
                // Here a call made while a selection is under way returns silently. Unity's
                // SetSelectedGameObject logs an error in that case before it returns.
                if (Selecting || go == Selected)
                {
                    return;
                }
                Selecting = true;
                try
                {
                    GameObject previous = Selected;
                    if (previous != null)
                    {
                        UIEvents.Execute<IDeselectHandler>(previous, h => h.OnDeselect(data));
                    }
                    Selected = go;
                    if (go != null)
                    {
                        UIEvents.Execute<ISelectHandler>(go, h => h.OnSelect(data));
                    }
                }
                finally
                {
                    Selecting = false;
                }
            }
        }
    }

    /// <summary>
    /// This stub has only the two hover types. Unity's EventTriggerType also has pointer down, up
    /// and click, drag, scroll, select and other entries, and its EventTrigger handles those too.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> _triggers = new List<Entry>();

        public List<Entry> triggers
        {
            get => _triggers ?? (_triggers = new List<Entry>());
            set => _triggers = value;
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry != null && entry.eventID == id)
                {
                    entry.callback?.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    }

    // Sends an event through the handler interfaces of the active, enabled components of an object.
    internal static class UIEvents
    {
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        // As ExecuteEvents.Execute, a handler's exception is logged and the others still run.
        public static bool Execute<T>(GameObject go, Action<T> send) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    send(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        // The first object from go up the parents that handles T, as ExecuteEvents.GetEventHandler.
        public static GameObject GetEventHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> send) where T : class
        {
            GameObject target = GetEventHandler<T>(go);
            if (target != null)
            {
                Execute(target, send);
            }
            return target;
        }

        // A CanvasGroup with blocksRaycasts false on the object or a parent hides it from the pointer.
        public static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public static class PointerHost
    {
        private static readonly List<GameObject> s_hovered = new List<GameObject>();

        private static PointerEventData Data(GameObject go, PointerEventData.InputButton button)
        {
            return new PointerEventData(EventSystem.current)
            {
                button = button,
                pointerCurrentRaycast = new RaycastResult { gameObject = go }
            };
        }

        // Pointer down (a selection change deselects; a Selectable selects itself), then click.
        public static void Click(GameObject go, PointerEventData.InputButton button)
        {
            if (!UIEvents.Reachable(go))
            {
                return;
            }
            PointerEventData data = Data(go, button);
            EventSystem.SelectionState selection = EventSystem.Selection;
            if (UIEvents.GetEventHandler<ISelectHandler>(go) != selection.Selected)
            {
                selection.Set(null, data);
            }
            GameObject pressed = UIEvents.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            GameObject clickHandler = UIEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed != null ? pressed : clickHandler;
            // The press and the click come in one call here, with no pointer-up event and no drag.
            // Unity's input modules send the click on release, and only over the object that was
            // pressed.
            if (clickHandler != null && data.pointerPress == clickHandler)
            {
                UIEvents.Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            }
        }

        // Enter goes to go and each parent not yet hovered; what is no longer under the pointer gets Exit first.
        public static void Enter(GameObject go)
        {
            if (!UIEvents.Reachable(go))
            {
                return;
            }
            var chain = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            PointerEventData data = Data(go, PointerEventData.InputButton.Left);
            s_hovered.RemoveAll(h => h == null);
            foreach (GameObject old in s_hovered.ToArray())
            {
                if (!chain.Contains(old))
                {
                    s_hovered.Remove(old);
                    UIEvents.Execute<IPointerExitHandler>(old, h => h.OnPointerExit(data));
                }
            }
            foreach (GameObject g in chain)
            {
                if (!s_hovered.Contains(g))
                {
                    s_hovered.Add(g);
                    UIEvents.Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
                }
            }
        }

        // Exit goes to go and each of its parents.
        public static void Exit(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            PointerEventData data = Data(go, PointerEventData.InputButton.Left);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                s_hovered.Remove(t.gameObject);
                UIEvents.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
        }
    }
}
