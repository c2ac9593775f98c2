/*
 * ScrollRect whose drag handlers do nothing, so pointer drags never scroll its content;
 * scroll-wheel input is left to the base class.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectNoDrag : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData){ }
    public override void OnDrag(PointerEventData eventData){ }
    public override void OnEndDrag(PointerEventData eventData){ }
}
