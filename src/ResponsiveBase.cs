using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;

/// <summary>
/// Base for components that rescale UI by a screen-size factor and re-run Refresh when
/// ScreenHelper's current device changes while running in the editor.
/// </summary>
public abstract class ResponsiveBase : MonoBehaviour
{
    private PhysicalDeviceType _currentDevice;

    /// <summary>
    /// A diagonal of 0 gives 10, 7.5 gives 5.5, and 15 or more gives 1.
    /// </summary>
    public float ScreenSpaceFactor => Mathf.Lerp(10, 1, Mathf.Min(1, ScreenHelper.CurrentDevice.Diagonal / 15));

    public abstract void Refresh();

    protected void RefreshIfDeviceChanged()
    {
        if (ApplicationHelper.IsRunningInEditor && ScreenHelper.CurrentDevice != _currentDevice)
        {
            _currentDevice = ScreenHelper.CurrentDevice;
            Refresh();
        }
    }
}
