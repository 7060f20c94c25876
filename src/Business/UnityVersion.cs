/*
 * App version and the server version it requires, as plain strings.
 */
namespace Assets.Scripts.Business
{
	public static class UnityVersion
	{
		public static readonly string Version = "1.11.44";
		public static readonly string ServerVersionRequired = "1.11.44";
	}
}
