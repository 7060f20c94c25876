// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about favourite scenes and demo trailers: plain classes read from JSON; each is an
// ErrorCodeResult.
using Rvolution.Api.Common.Containers;

namespace Rvolution.Api.Common.Results
{
    public class AssociateFavouriteSceneResult : ErrorCodeResult
    {
    }

    public class CreateFavouriteSceneResult : ErrorCodeResult
    {
        public int FavouriteSceneId { get; set; }
        public string ThumbnailHash { get; set; }
    }

    public class DeleteFavouriteSceneResult : ErrorCodeResult
    {
    }

    public class DisableDemoTrailersResult : ErrorCodeResult
    {
    }

    public class GetAllDemoTrailersResult : ErrorCodeResult
    {
        public DemoTrailerModel[] DemoTrailers { get; set; }
    }

    public class GetAllUserFavouriteScenesResult : ErrorCodeResult
    {
    }

    public class GetDemoTrailersAssociatedToMediaResult : ErrorCodeResult
    {
        public DemoTrailerAssociation[] DemoTrailerAssociations { get; set; }
    }

    public class GetFavouriteScenesResult : ErrorCodeResult
    {
        public FavouriteSceneContainer[] CommunityFavouriteScenes { get; set; }
        public string MovieHash { get; set; }
        public FavouriteSceneContainer[] PersonalFavouriteScenes { get; set; }
    }

    public class GetMoviesWithFavouriteScenesFromUserResult : ErrorCodeResult
    {
        public RMediaDBIDWithRuntime[] RMediaDBIdsWithRuntime { get; set; }
    }

    public class GetMoviesWithFavouriteScenesResult : ErrorCodeResult
    {
        public RMediaDBIDWithRuntime[] RMediaDBIdsWithRuntime { get; set; }
    }

    public class RenameFavouriteSceneResult : ErrorCodeResult
    {
    }

    public class SetFavouriteSceneResult : ErrorCodeResult
    {
    }
}
