// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// What a library server announces of itself.

namespace Rvolution.Api.Common.UdpMessage
{
    public class ServerInfo
    {
    }
}
