// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Models carried by results.
using System;

namespace Rvolution.Api.Common.Results
{
    public class CollectionInfo
    {
        public string Alias { get; set; }
        public string Collection { get; set; }
    }

    public class TvShowEpisodeInfo
    {
        public string EpisodeName { get; set; }
        public int EpisodeNumber { get; set; }
        public int SeasonNumber { get; set; }
    }

    public class VersionInfo
    {
        public string ApplicationPlatform { get; set; }
        public VersionChannel Channel { get; set; }
        public string Version { get; set; }
    }
}
