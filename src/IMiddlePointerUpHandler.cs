/*
 * EventSystem handler interface receiving middle-button pointer-up events with their event data.
 */
using UnityEngine.EventSystems;

public interface IMiddlePointerUpHandler : IEventSystemHandler
{
    void OnMiddlePointerUp(PointerEventData data);
}
