/*
 * Exposes a fixed platform name, always "OSX", to any caller.
 */
namespace Assets.Scripts.Helpers
{
    public class PlatformHelper
    {
        public static string Platform => "OSX";
    }
}
