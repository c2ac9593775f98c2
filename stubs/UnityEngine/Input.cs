// Stand-in for UnityEngine (Unity engine): Input (set by the host each frame), KeyCode, OnMouse* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only six key codes exist here, unlike Unity's full KeyCode set.
        /// </summary>
        Return = 13, Escape = 27, Alpha1 = 49, P = 112, W = 119, KeypadEnter = 271
    }

    public static class Input
    {
        static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
        static readonly bool[] _pendingDown = new bool[3], _pendingUp = new bool[3];
        static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>(), _keys = new HashSet<KeyCode>();
        static Collider2D _over, _pressed;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && _held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && _down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && _up[button];
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);

        internal static void SetButton(int button, bool down)
        {
            if (_held[button] != down)
            {
                _held[button] = down;
                (down ? _pendingDown : _pendingUp)[button] = true;
            }
        }

        internal static void Press(KeyCode key)
        {
            _pendingKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                _down[i] = _pendingDown[i];
                _up[i] = _pendingUp[i];
                _pendingDown[i] = _pendingUp[i] = false;
            }
            _keys.Clear();
            _keys.UnionWith(_pendingKeys);
            _pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                _down[i] = _up[i] = false;
            }
            _keys.Clear();
        }

        // OnMouseEnter/Over/Exit follow the collider under the pointer; a left press sends OnMouseDown, its release OnMouseUp.
        internal static void MouseEvents()
        {
            // The pointer position goes to Physics2D.Raycast as a world point with no camera
            // conversion, unlike Unity, which casts from the camera through the screen point.
            Collider2D hit = Physics2D.Raycast(mousePosition, Vector2.zero).collider;
            if (_over != hit)
            {
                if (_over)
                {
                    Engine.SendMessage(_over.gameObject, "OnMouseExit", null);
                }
                _over = hit;
                if (hit)
                {
                    Engine.SendMessage(hit.gameObject, "OnMouseEnter", null);
                }
            }
            if (hit)
            {
                Engine.SendMessage(hit.gameObject, "OnMouseOver", null);
            }
            // No OnMouseDrag is ever sent while the left button stays held, unlike Unity.
            if (_down[0] && hit)
            {
                _pressed = hit;
                Engine.SendMessage(hit.gameObject, "OnMouseDown", null);
            }
            if (_up[0] && _pressed)
            {
                Collider2D p = _pressed;
                _pressed = null;
                Engine.SendMessage(p.gameObject, "OnMouseUp", null);
                if (p == hit)
                {
                    Engine.SendMessage(p.gameObject, "OnMouseUpAsButton", null);
                }
            }
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++)
            {
                _held[i] = _down[i] = _up[i] = _pendingDown[i] = _pendingUp[i] = false;
            }
            _keys.Clear();
            _pendingKeys.Clear();
            _over = _pressed = null;
            mousePosition = Vector3.zero;
        }
    }
}
