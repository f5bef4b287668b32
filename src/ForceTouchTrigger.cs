/*
 * Forwards pointer down and up to two inspector-assigned UnityEvents; the parameterless overloads
 * let code such as ForceTouchable raise the same events without a PointerEventData.
 */
#pragma warning disable 0219
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ForceTouchTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent OnMouseDown;
    public UnityEvent OnMouseUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnMouseDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnMouseUp.Invoke();
    }

    public void OnPointerDown()
    {
        OnMouseDown.Invoke();
    }

    public void OnPointerUp()
    {
        OnMouseUp.Invoke();
    }
}
