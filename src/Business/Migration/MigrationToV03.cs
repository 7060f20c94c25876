/*
 * Migration step for version 3 that normalises the stored credentials in the configuration. Empty
 * user names become null, and so do passwords that are empty or equal to one fixed stored value.
 * Entries are changed in place, and the configuration is saved once after the loop.
 */
namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV03 : MigrationTask
    {
        #region MigrationTask

        public override int LastMigrationVersion => 3;

        public override void DoWork()
        {
            var credentials = RvolutionBusiness.Instance.Configuration.Credentials;
            // A null credentials collection returns before saving; an empty one still reaches the
            // save.
            if (credentials == null)
                return;

            foreach (var credential in credentials)
            {
                if (string.IsNullOrEmpty(credential.Value.User))
                    credential.Value.User = null;
                if (string.IsNullOrEmpty(credential.Value.CryptedPassword) || credential.Value.CryptedPassword == "RKq7+6j7504WnWWdZVjzfR==")
                    credential.Value.CryptedPassword = null;
            }

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        #endregion
    }
}
