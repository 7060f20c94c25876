/*
 * Sets the current EventSystem's pixel drag threshold from a reference value scaled by a zoom
 * factor, with a factor of 1 applied at start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AdaptingEventSystemDragThreshold : MonoBehaviour
{
    private const float ReferencePixelDrag = 8f;

    private void Start()
    {
        UpdatePixelDrag(1f);
    }

    public static void UpdatePixelDrag(float zoomFactor)
    {
        if (EventSystem.current == null)
        {
            Debug.LogWarning("Trying to set pixel drag for adapting to screen dpi, but there is no event system assigned to the script");
            return;
        }

        // The result is rounded to the nearest integer: a factor of 1.3 gives 10.4, so the
        // threshold becomes 10.
        EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(ReferencePixelDrag * zoomFactor);
    }
}
