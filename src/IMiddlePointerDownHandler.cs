/*
 * EventSystem handler interface receiving middle-button pointer-down events with their event data.
 */
using UnityEngine.EventSystems;

public interface IMiddlePointerDownHandler : IEventSystemHandler
{
    void OnMiddlePointerDown(PointerEventData data);
}
