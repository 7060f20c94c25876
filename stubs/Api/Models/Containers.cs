// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Containers of favourite scenes and demo trailers.
using System;

namespace Rvolution.Api.Common.Containers
{
    public class DemoTrailerAssociation
    {
        public string Hash { get; set; }
        public Guid Id { get; set; }
        public string Path { get; set; }
        public int Position { get; set; }
    }

    public class DemoTrailerModel
    {
        public string Hash { get; set; }
        public Guid Id { get; set; }
        public string Path { get; set; }
    }

    public class FavouriteSceneContainer
    {
        public int DurationInSeconds { get; set; }
        public int EndTimer { get; set; }
        public int ID { get; set; }
        public Guid ItemId { get; set; }
        public int MovieDuration { get; set; }
        public string Name { get; set; }
        public int? Rating { get; set; }
        public int StartTimer { get; set; }
        public string ThumbnailHash { get; set; }
    }
}
