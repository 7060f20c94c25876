/*
 * EventSystem handler interface receiving middle-button pointer clicks with their event data.
 */
using UnityEngine.EventSystems;

public interface IMiddlePointerClickHandler : IEventSystemHandler
{
    void OnMiddlePointerClick(PointerEventData data);
}
