// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about versions, databases, collections, settings and server state: plain classes read from
// JSON; each is an ErrorCodeResult.
using Rvolution.Api.Common.UdpMessage;

namespace Rvolution.Api.Common.Results
{
    public class AvailableVersionResult : ErrorCodeResult
    {
        public VersionInfo[] Versions { get; set; }
    }

    public class CheckDatabaseResult : ErrorCodeResult
    {
        public string[] ListSoundtrackToDelete { get; set; }
        public string MinimumClientVersion { get; set; }
    }

    public class CheckVersionResult : ErrorCodeResult
    {
        public ServerRuntimeType[] AvailableServerRuntimeTypes { get; set; }
        public bool CanUpgrade { get; set; }
    }

    public class CleanDatabaseResult : ErrorCodeResult
    {
    }

    public class CollectionsFromCloudResult : ErrorCodeResult
    {
    }

    public class DefaultExcludeArticleResult : ErrorCodeResult
    {
        public string DefaultValue { get; set; }
    }

    public class DownloadVersionResult : ErrorCodeResult
    {
    }

    public class GetStatisticsCollectionResult : ErrorCodeResult
    {
        public int EpisodesCount { get; set; }
        public int MovieCount { get; set; }
        public int MoviesInCategories3dCount { get; set; }
        public int MoviesInCategories4kCount { get; set; }
        public int SagasCount { get; set; }
        public int SeasonsCount { get; set; }
        public int TvShowsCount { get; set; }
    }

    public class InitDatabaseResult : ErrorCodeResult
    {
    }

    public class IsAliveResult : ErrorCodeResult
    {
        public string ServerVersion { get; set; }
        public string UnityVersionRequired { get; set; }
    }

    public class SendCsvCollectionResult : ErrorCodeResult
    {
    }

    public class SetSeenStateResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonsToRefresh { get; set; }
    }

    public class SetVersionChannelResult : ErrorCodeResult
    {
    }

    public class SettingsResult : ErrorCodeResult
    {
        public Settings Settings { get; set; }
    }

    public class StateResult : ErrorCodeResult
    {
        public bool IsCurrentUserInTrialMode { get; set; }
        public long LastMediasScasErrorUpdate { get; set; }
        public long LastUserLicenceCheckUTC { get; set; }
        public int Movie { get; set; }
        public Notification[] Notifications { get; set; }
        public int TaskCount { get; set; }
        public int TvShow { get; set; }
        public int TvShowEpisode { get; set; }
    }

    public class VersionChannelResult : ErrorCodeResult
    {
        public VersionChannel Channel { get; set; }
    }
}
