// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about versions, databases, collections, settings and server state: plain classes posted as
// JSON; each is an IRequest, and an ICollectionRequest when it works on one collection.
using System;
using Rvolution.Api.Common.RequestInterfaces;
using Rvolution.Api.Common.Results;

namespace Rvolution.Api.Common.Requests
{
    public class AvailableVersionRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Application { get; set; }
        public string Platform { get; set; }
    }

    public class CheckDatabaseRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Email { get; set; }
        public bool ForceMigration { get; set; }
    }

    public class CheckVersionRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public VersionChannel Channel { get; set; }
    }

    public class CleanDatabaseRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CollectionsFromCloudRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class DefaultExcludeArticleRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class DownloadTranslateRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Language { get; set; }
    }

    public class DownloadVersionRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public VersionChannel Channel { get; set; }
    }

    public class GetStatisticsCollectionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class InitDatabaseRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Alias { get; set; }
        public string Email { get; set; }
        public string Language { get; set; }
    }

    public class IsAliveRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class RemoveCollectionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class RenameCollectionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string NewAlias { get; set; }
    }

    public class SendCsvCollectionRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class SetSeenStateRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public Guid ItemId { get; set; }
        public bool Recursive { get; set; }
        public SeenState State { get; set; }
    }

    public class SetSettingsRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Settings Settings { get; set; }
    }

    public class SetVersionChannelRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Application { get; set; }
        public VersionChannel Channel { get; set; }
    }

    public class SettingsRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Device { get; set; }
    }

    public class StartCollectionFromCloudRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public CollectionInfo Collection { get; set; }
    }

    public class StateRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class VersionChannelRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Application { get; set; }
    }
}
