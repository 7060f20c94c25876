// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Helpers;
using Rvolution.Api.Common.Licence;
using Rvolution.Api.Common.NAS;
using Rvolution.Api.Common.RequestInterfaces;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;
using Rvolution.Api.Common.UdpMessage;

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
        public VersionChannel Channel { get; set; }
        public string Version { get; set; }
    }
}
