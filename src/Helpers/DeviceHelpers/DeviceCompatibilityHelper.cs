namespace Assets.Scripts.Helpers.DeviceHelpers
{
    public static class DeviceCompatibilityHelper
    {
        /// <summary>
        /// A build runs only on the device family it was made for ("OSX" for this build). With no
        /// device helper there is nothing to compare, and the build is let through.
        /// </summary>
        public static bool IsBuildCompatibleWithDevice()
        {
            var device = DeviceHelper.Instance;
            return device == null || device.DeviceFamily == PlatformHelper.Platform;
        }
    }
}
