/*
 * Shrinks a layout group's padding and spacing by the screen factor, starting from values captured
 * at Start so that repeated refreshes never compound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResponsiveStackPadding : ResponsiveBase
{
    private float _originalSpacing;
    private RectOffset _originalPadding;
    private HorizontalOrVerticalLayoutGroup _layoutGroup;

    private void Start ()
    {
        _layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();

        if (_layoutGroup == null)
        {
            return;
        }

        _originalSpacing = _layoutGroup.spacing;
        // Copied into a new RectOffset so that later edits to the group's padding cannot alter the
        // stored originals.
        _originalPadding = new RectOffset(_layoutGroup.padding.left, _layoutGroup.padding.right, _layoutGroup.padding.top, _layoutGroup.padding.bottom);

        Refresh();
    }

    private void Update()
    {
        RefreshIfDeviceChanged();
    }

    public override void Refresh()
    {
        // Integer casts truncate: a padding of 20 with a factor of 5.5 gives 3.6, so 3.
        _layoutGroup.padding = new RectOffset((int)(_originalPadding.left / ScreenSpaceFactor), (int)(_originalPadding.right / ScreenSpaceFactor), (int)(_originalPadding.top / ScreenSpaceFactor), (int)(_originalPadding.bottom / ScreenSpaceFactor));
        _layoutGroup.spacing = _originalSpacing / ScreenSpaceFactor;
    }
}
