/*
 * Migration step for version 1 that removes the per-collection cache file. It resolves the user
 * folder from the auth key, then the current collection's subfolder, then LocalCacheDB.dat, and
 * returns without changes if any of these is missing. Otherwise it deletes the file, then calls
 * into the configuration and saves it, so the save happens only when a file was deleted.
 */
using System.IO;

namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV01 : MigrationTask
    {
        #region MigrationTask

        public override int LastMigrationVersion => 1;

        public override void DoWork()
        {
            var userPath = BusinessPath.Instance.GetUserPath(RvolutionBusiness.Instance.AuthKey);
            if (!Directory.Exists(userPath))
                return;

            userPath = Path.Combine(userPath, RvolutionBusiness.Instance.Collection);
            if (!Directory.Exists(userPath))
                return;

            var path = Path.Combine(userPath, "LocalCacheDB.dat");
            if (!File.Exists(path))
                return;

            File.Delete(path);

            RvolutionBusiness.Instance.Configuration.GetCollectionDate(RvolutionBusiness.Instance.Collection);
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        #endregion
    }
}
