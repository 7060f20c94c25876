// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about favourite scenes and demo trailers: plain classes posted as JSON; each is an
// IRequest, and an ICollectionRequest when it works on one collection.
using System;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.RequestInterfaces;

namespace Rvolution.Api.Common.Requests
{
    public class AssociateFavouriteSceneRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string MovieHash { get; set; }
        public int SceneId { get; set; }
        public string SceneName { get; set; }
    }

    public class CreateFavouriteSceneRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public int MovieDuration { get; set; }
        public string Name { get; set; }
        public string ThumbnailBytesInBase64 { get; set; }
        public int TimerEnd { get; set; }
        public int TimerStart { get; set; }
    }

    public class DeleteFavouriteSceneRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int SceneId { get; set; }
    }

    public class DisableDemoTrailersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public DemoTrailerModel[] DemoTrailersToDisable { get; set; }
    }

    public class GetAllDemoTrailersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetAllUserFavouriteScenesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetDemoTrailersAssociatedToMediaRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid MediaId { get; set; }
    }

    public class GetFavouriteSceneThumbnailRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string ThumbnailHash { get; set; }
    }

    public class GetFavouriteScenesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
    }

    public class GetMoviesWithFavouriteScenesFromUserRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetMoviesWithFavouriteScenesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class RenameFavouriteSceneRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int SceneId { get; set; }
        public string SceneName { get; set; }
    }

    public class SaveAssociatedDemoTrailersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public DemoTrailerAssociation[] DemoTrailers { get; set; }
        public Guid MediaId { get; set; }
    }

    public class SetFavouriteSceneRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public FavouriteSceneContainer FavouriteScene { get; set; }
    }
}
