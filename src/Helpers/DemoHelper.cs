/*
 * Shared demo account values: a fixed email, an auth key and a settable id.
 */
namespace Assets.Scripts.Helpers
{
    public class DemoHelper
    {
        public const string DemoAccountEmail = "demo@demo-account.example";
        public static string DemoId;
        public static string DemoAuthKey = "00000000-0000-0000-0000-000000000000";
    }
}
