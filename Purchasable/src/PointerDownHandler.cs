/*
 * A Selectable that raises a serializable UnityEvent when pressed. The event is raised only while
 * the component is active and interactable.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class PointerDownHandler : Selectable, IPointerDownHandler
{
    [Serializable]
    public class PointerDownEvent : UnityEvent
    {
    }

    public PointerDownEvent onPointerDown;

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Base press handling runs first even when the component is disabled. Only the event is
        // skipped then.
        base.OnPointerDown(eventData);
        if (!IsActive() || !IsInteractable())
        {
            return;
        }

        if ((onPointerDown != null))
        {
            onPointerDown.Invoke();
        }
    }
}
