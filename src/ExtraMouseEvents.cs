/*
 * Supplies ExecuteEvents.EventFunction delegates for right and middle pointer click, down and up
 * events, so ExecuteEvents.Execute can dispatch them to objects that implement the matching custom
 * handler interfaces. Each private Execute overload converts the BaseEventData to PointerEventData
 * with ValidateEventData and calls the handler's method. Each public property returns the overload
 * whose handler type matches its delegate type.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class ExtraMouseEvents
{
	private static void Execute(IRightPointerClickHandler handler, BaseEventData data) { handler.OnRightPointerClick(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	/// <summary>
	/// Each get returns a delegate built from the Execute overload that takes
	/// IRightPointerClickHandler; the compiler picks the overload from the delegate type.
	/// </summary>
	public static ExecuteEvents.EventFunction<IRightPointerClickHandler> rightClickHandler { get { return Execute; } }

	private static void Execute(IRightPointerDownHandler handler, BaseEventData data) { handler.OnRightPointerDown(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	public static ExecuteEvents.EventFunction<IRightPointerDownHandler> rightDownHandler { get { return Execute; } }

	private static void Execute(IRightPointerUpHandler handler, BaseEventData data) { handler.OnRightPointerUp(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	public static ExecuteEvents.EventFunction<IRightPointerUpHandler> rightUpHandler { get { return Execute; } }

	private static void Execute(IMiddlePointerClickHandler handler, BaseEventData data) { handler.OnMiddlePointerClick(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	public static ExecuteEvents.EventFunction<IMiddlePointerClickHandler> middleClickHandler { get { return Execute; } }

	private static void Execute(IMiddlePointerDownHandler handler, BaseEventData data) { handler.OnMiddlePointerDown(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	public static ExecuteEvents.EventFunction<IMiddlePointerDownHandler> middleDownHandler { get { return Execute; } }

	private static void Execute(IMiddlePointerUpHandler handler, BaseEventData data) { handler.OnMiddlePointerUp(ExecuteEvents.ValidateEventData<PointerEventData>(data)); }
	public static ExecuteEvents.EventFunction<IMiddlePointerUpHandler> middleUpHandler { get { return Execute; } }
}
