/*
 * Describes where a folder points: its host when Host is set, otherwise its storage ID.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers
{
    public static class FolderExtension
    {
        public static string GetMappedTo(this Folder folder)
        {
            if (folder.Host != null)
            {
                return string.Format("HOST : {0}", folder.Host);
            }

            return string.Format(@"Storage ID :" + folder.StorageId);
        }
    }
}
