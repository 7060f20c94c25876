using Assets.Scripts.Business;

namespace Assets.Scripts.Helpers.MountIsoHelpers
{
    /// <summary>
    /// Mounts disc images with the mounter of the platform the build is for: the OSX and Windows
    /// helpers on desktops, the player firmware on the Android players.
    /// </summary>
    public static class MountFactoryHelper
    {
        /// <summary>
        /// Gives the folder the image is mounted on, or null when it could not be mounted.
        /// </summary>
        public static string MountIso(string isoPath)
        {
            switch (PlatformHelper.Platform)
            {
                case "OSX":
                    return OsxMountIsoHelper.Instance == null ? null : OsxMountIsoHelper.Instance.MountIso(isoPath);
                case "Windows":
                    return WindowsMountIsoHelper.Instance.MountIso(isoPath);
                default:
                    return RvolutionPluginFirmwareBridge.Instance.MountIso(isoPath);
            }
        }

        /// <summary>
        /// Unmounts the image mounted on the folder holding this path. The firmware keeps a single
        /// mounted image, so on the players the path is not needed and may be null.
        /// </summary>
        public static void UnmountIso(string mountedPath)
        {
            switch (PlatformHelper.Platform)
            {
                case "OSX":
                    OsxMountIsoHelper.Instance?.UnmountIso(mountedPath);
                    break;
                case "Windows":
                    WindowsMountIsoHelper.Instance.UnmountIso(mountedPath);
                    break;
                default:
                    RvolutionPluginFirmwareBridge.Instance.UMountIso();
                    break;
            }
        }
    }
}
