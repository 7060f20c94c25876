// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Models carried by requests.

namespace Rvolution.Api.Common.Requests
{
    public class NewMedia
    {
        public string Hash { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public MediaType Type { get; set; }
    }
}
