/*
 * Scroll list of image picker bundles driven by ImagePickerComponent.
 */
using Assets.Scripts.Components.Popups;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListImagePicker : ScrollListComponent<ImagePickerElementBundle, ImagePickerComponent> { }
}
