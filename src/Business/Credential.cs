/*
 * User and password pair kept per path, plus a flag that Configuration preserves when replacing an
 * entry.
 */
namespace Assets.Scripts.Business
{
    public class Credential
    {
        public string User { get; set; }

        public string CryptedPassword { get; set; }

        public bool IsHostNameManual { get; set; }
    }
}
