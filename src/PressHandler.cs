/*
 * Raises the serializable OnPress event as soon as a pointer goes down on this object, without
 * waiting for release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PressHandler : MonoBehaviour, IPointerDownHandler
{
    public ButtonPressEvent OnPress = new ButtonPressEvent();
    [System.Serializable]
    public class ButtonPressEvent : UnityEvent { }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPress.Invoke();
    }
}
