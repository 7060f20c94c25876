/*
 * Migration step for version 2 that strips ISO entries from the collection's LocalCacheDB.dat. It
 * resolves the same user and collection path as the version 1 step and returns without changes
 * when a folder or the file is missing.
 */
using System;
using System.IO;
using System.Linq;

namespace Assets.Scripts.Business.Migration
{
    internal class MigrationToV02 : MigrationTask
    {
        #region MigrationTask

        public override int LastMigrationVersion => 2;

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

            // Lines ending in .iso in any letter case, for example Film.ISO, are dropped; the
            // remaining lines are written back in their original order, replacing the file's
            // contents.
            var allLines = File.ReadAllLines(path).Where(k => !k.EndsWith(".iso", StringComparison.OrdinalIgnoreCase)).ToArray();
            File.WriteAllLines(path, allLines);
        }

        #endregion
    }
}
