/*
 * Settings for one paste of a set of file paths: the target folder, cut or copy, whether conflicts
 * are replaced, and the related client task.
 */
using Assets.Scripts.Framework;

namespace Assets.Scripts.Helpers
{
    public class FileOperation
    {
        public ClientTask Task;
        public string[] fileToPaste;
        public string DestinationFolder;
        public bool IsCutOperation;
        public bool ReplaceFileIfConflit;
    }
}
