/*
 * Holds two package identifier strings as public, writable static fields.
 */
namespace Assets.Scripts.Business
{
    class AppPackages
    {
        public static string Video = "com.brimemex.valvatro";
        public static string Service = "com.brimemex.valvatroservice";
    }
}
