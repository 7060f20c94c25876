/*
 * EventSystem handler interface receiving right-button pointer-down events with their event data.
 */
using UnityEngine.EventSystems;

public interface IRightPointerDownHandler : IEventSystemHandler
{
    void OnRightPointerDown(PointerEventData data);
}
