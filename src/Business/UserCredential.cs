/*
 * Struct pairing a User string with a CryptedPassword string.
 */
namespace Assets.Scripts.Business
{
	public struct UserCredential
	{
		public string User { get; set; }
		public string CryptedPassword { get; set; }
	}
}
