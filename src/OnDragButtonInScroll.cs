using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells a button in a scroll list whether the pointer is dragging: true from a drag's start until
/// the next press.
/// </summary>
public class OnDragButtonInScroll : MonoBehaviour, IBeginDragHandler, IPointerDownHandler
{
    public bool IsDragged { get; private set; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDragged = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsDragged = false;
    }
}
