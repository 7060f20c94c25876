/*
 * Returns a selectable's four world-space corners, in a new array on each call, starting
 * bottom-left and going clockwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public static class SelectableExtension
    {
        public static Vector3[] Corners(this Selectable selectable)
        {
            Vector3[] array = new Vector3[4];
            (selectable.transform as RectTransform).GetWorldCorners(array);
            return array;
        }
    }
}
