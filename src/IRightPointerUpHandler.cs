/*
 * EventSystem handler interface receiving right-button pointer-up events with their event data.
 */
using UnityEngine.EventSystems;

public interface IRightPointerUpHandler : IEventSystemHandler
{
    void OnRightPointerUp(PointerEventData data);
}
