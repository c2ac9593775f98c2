// Stand-in for UnityEngine.UI (Unity UI package): Graphic, Image, Text, GridLayoutGroup, Canvas, CanvasGroup (kept values; nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Canvas, CanvasGroup and the UI graphics keep their settings as plain values. Alpha and
    /// fillAmount are clamped to the range 0 to 1, and SetNativeSize copies the size of the
    /// sprite's rect.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha
        {
            get => _alpha;
            set => _alpha = Mathf.Clamp01(value);
        }
    }

    public class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private float _fillAmount = 1f;
        public Sprite sprite;
        public bool preserveAspect;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        // The rect takes the sprite's size.
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt)
            {
                rt.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}
