/*
 * EventSystem handler interface receiving right-button pointer clicks with their event data.
 */
using UnityEngine.EventSystems;

public interface IRightPointerClickHandler : IEventSystemHandler
{
    void OnRightPointerClick(PointerEventData data);
}
