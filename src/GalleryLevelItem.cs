/*
 * One picture slot in the gallery. It shows a level image or an empty sprite, and shows a tooltip
 * with the level's localized name on hover. Awake keeps the sprite the image starts with. Start
 * parses that sprite's name as the level number to build the term key, then adds pointer enter and
 * exit entries to this object's EventTrigger. The hover handlers write into the tooltip parts of
 * the GalleryWindow found at Awake.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalleryLevelItem : MonoBehaviour
{
    internal GalleryWindow GalleryManager;

    private Sprite _levelSprite;
    private Image _image;
    private string _levelName;
    private RectTransform _myRect;

    private void Awake() {
        GalleryManager = FindObjectOfType<GalleryWindow>();
        _myRect = GetComponent<RectTransform>();
        _image = GetComponent<Image>();
        // The starting sprite is captured before anything replaces it, because its name identifies
        // the level.
        _levelSprite = _image.sprite;
    }

    private void Start() {
        // The sprite name must be a plain integer, or int.Parse throws.
        int index = int.Parse(_levelSprite.name);

        // D3 pads the number to three digits, so a sprite named 7 gives CaseClues/Level007.
        _levelName = LocalizationManager.GetTermTranslation("CaseClues/Level" + index.ToString("D3"));

        EventTrigger eventTrigger = this.GetComponent<EventTrigger>();
        EventTrigger.Entry entryPointerEnter = new EventTrigger.Entry() {
            eventID = EventTriggerType.PointerEnter,
            callback = new EventTrigger.TriggerEvent()
        };
        EventTrigger.Entry entryPointerExit = new EventTrigger.Entry() {
            eventID = EventTriggerType.PointerExit,
            callback = new EventTrigger.TriggerEvent()
        };
        // Listeners are added in code rather than in the EventTrigger's saved entries.
        entryPointerEnter.callback.AddListener(OnPointerEnter);
        eventTrigger.triggers.Add(entryPointerEnter);
        entryPointerExit.callback.AddListener(OnPointerExit);
        eventTrigger.triggers.Add(entryPointerExit);
    }

    public void SetLevelSprite() {
        _image.sprite = _levelSprite;
    }

    private void OnPointerEnter(BaseEventData baseEvent) {
        GalleryManager.TooltipText.text = _levelName;
        // The tooltip's anchored position is set from this item's local position, 90 units lower.
        GalleryManager.TooltipRectTransform.anchoredPosition = new Vector2(this._myRect.localPosition.x, this._myRect.localPosition.y - 90.0f);
        GalleryManager.TooltipCanvasGroup.alpha = 1f;
    }

    private void OnPointerExit(BaseEventData baseEvent) {
        GalleryManager.TooltipCanvasGroup.alpha = 0f;
    }

    public void SetNotCompleteSprite() {
        _image.sprite = GalleryManager.EmptySprite;
    }

    public void SetSprite(Sprite s) {
        _image.sprite = s;
    }
}
