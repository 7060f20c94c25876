/*
 * Global holder of the last played video's mount path and media; Set replaces both together.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public static class LastVideoPlayedInfo
    {
        public static string VideoMountPath;
        public static Rvolution.Api.Common.Media Media;

        public static void Set(string mountpath, Rvolution.Api.Common.Media media)
        {
            VideoMountPath = mountpath;
            Media = media;
        }
    }
}
