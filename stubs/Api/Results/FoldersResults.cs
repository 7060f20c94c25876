// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about folders, files, shares, scans and tasks: plain classes read from JSON; each is an
// ErrorCodeResult.
using System.Collections.Generic;

namespace Rvolution.Api.Common.Results
{
    public class CancelScasTaskResult : ErrorCodeResult
    {
    }

    public class ChangeVideoPathResult : ErrorCodeResult
    {
    }

    public class CountMediaScasErrorResult : ErrorCodeResult
    {
        public int CountMedias { get; set; }
    }

    public class FilesResult : ErrorCodeResult
    {
        public string[] Files { get; set; }
        public string[] FilesWithPath { get; set; }
    }

    public class FolderInfoResult : ErrorCodeResult
    {
        public StorageIdInfo StorageIdInfo { get; set; }
    }

    public class FoldersResult : ErrorCodeResult
    {
        public FolderInfo[] Folders { get; set; }
    }

    public class GetAllPathHashMoviesResult : ErrorCodeResult
    {
        public MediaPathHash[] MoviesPathHash { get; set; }
    }

    public class GetAllPathHashTvShowsEpisodeResult : ErrorCodeResult
    {
        public MediaPathHash[] TvShowsPathHash { get; set; }
    }

    public class PathHashMediaResult : ErrorCodeResult
    {
        public MediaPathHash MediaPathHash { get; set; }
    }

    public class RemoveMediasResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class ScanMediasResult : ErrorCodeResult
    {
    }

    public class ScasMediaErrorListResult : ErrorCodeResult
    {
        public List<MediaScas> MediaScasErrors { get; set; }
    }

    public class ServerMountResult : ErrorCodeResult
    {
    }

    public class ShareFolderResult : ErrorCodeResult
    {
        public string Host { get; set; }
        public string UncPath { get; set; }
    }

    public class SharedFoldersResult : ErrorCodeResult
    {
    }

    public class StartTaskResult : ErrorCodeResult
    {
    }

    public class TaskListResult : ErrorCodeResult
    {
        public TaskInfo[] TaskArrays { get; set; }
    }

    public class TestCredentialResult : ErrorCodeResult
    {
    }
}
