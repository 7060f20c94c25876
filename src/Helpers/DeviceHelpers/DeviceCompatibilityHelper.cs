namespace Assets.Scripts.Helpers.DeviceHelpers
{
    public static class DeviceCompatibilityHelper
    {
        /// <summary>
        /// A build runs only on the device family it was made for ("OSX" for this build).
        /// </summary>
        public static bool IsBuildCompatibleWithDevice()
        {
            return DeviceHelper.Instance.DeviceFamily == PlatformHelper.Platform;
        }
    }
}
