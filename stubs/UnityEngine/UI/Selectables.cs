// Stand-in for UnityEngine.UI (Unity UI package): Selectable, Button, Toggle, Scrollbar, ScrollRect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Selectable selects itself on a left press and gives up the selection when it is made
    /// non-interactable. Button, Toggle and Scrollbar raise their UnityEvents on a click or a value
    /// change.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f)
        };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private ColorBlock _colors = ColorBlock.defaultColorBlock;

        public ColorBlock colors
        {
            get => _colors;
            set => _colors = value;
        }

        // Turning it off while selected drops the selection.
        public bool interactable
        {
            get => _interactable;
            set
            {
                if (_interactable == value)
                {
                    return;
                }
                _interactable = value;
                if (!value && EventSystem.Selection.Selected == gameObject)
                {
                    EventSystem.Selection.Set(null, new BaseEventData(EventSystem.current));
                }
            }
        }

        // False when a parent CanvasGroup (enabled) is not interactable.
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            // The walk never stops early, because this stub's CanvasGroup has no
            // ignoreParentGroups. In Unity that flag ends the search at that group.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public virtual void Select()
        {
            // With no EventSystem this still selects, into the static fallback. Unity's Select
            // returns without selecting when EventSystem.current is null.
            EventSystem.Selection.Set(gameObject, new BaseEventData(EventSystem.current));
        }

        // As on a pointer press: a left press selects it when interactable.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
            {
                EventSystem.Selection.Set(gameObject, eventData);
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool _isOn = true;

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        [SerializeField] private ScrollEvent _onValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        // Kept between 0 and 1; a change raises onValueChanged.
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (_value == v)
                {
                    return;
                }
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }
    }

    // Nothing scrolls here: the drag handlers only exist to be overridden.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform _content;

        public RectTransform content
        {
            get => _content;
            set => _content = value;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
