// Stand-in for UnityEngine (Unity engine): Physics2D point hits, Collider2D, LayerMask, Camera, RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal virtual bool Holds(Vector2 p) => false;
    }

    // Holds the points of its box: world position + offset, size × scale.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// Rotation is ignored, unlike Unity, whose box turns with its transform.
        /// </summary>
        internal override bool Holds(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = (Vector2)transform.position + offset;
            return Mathf.Abs(p.x - c.x) <= Mathf.Abs(size.x * s.x) / 2f && Mathf.Abs(p.y - c.y) <= Mathf.Abs(size.y * s.y) / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // The active collider holding the origin, on a layer of the mask: the lowest z, then the last in hierarchy order.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            // Direction and distance are ignored, unlike Unity, which returns the first collider
            // along the ray.
            Collider2D best = null;
            foreach (Object o in Engine.FindAll(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Holds(origin)
                    && (best == null || c.transform.position.z <= best.transform.position.z))
                {
                    best = c;
                }
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public struct LayerMask
    {
        static readonly List<string> _names = new List<string>();

        // Unity's built-in layers ("UI" is 5); each new name gets the next free number.
        public static int NameToLayer(string name)
        {
            if (_names.Count == 0)
            {
                Reset();
            }
            // A name not yet known is added and given a number, instead of giving -1 as in Unity.
            if (!_names.Contains(name))
            {
                _names.Add(name);
            }
            return _names.IndexOf(name);
        }

        internal static void Reset()
        {
            _names.Clear();
            _names.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" });
        }
    }

    // Screen and world points map one to one.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera")
                    {
                        return (Camera)o;
                    }
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(position, Vector3.forward);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rect's rotation and scale are ignored, unlike Unity, which
            // projects through the camera onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
