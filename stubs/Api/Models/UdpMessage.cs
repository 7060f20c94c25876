// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// What a library server announces of itself.

namespace Rvolution.Api.Common.UdpMessage
{
    public class ServerInfo
    {
        public string Name { get; set; }
        public int Port { get; set; }
        public string Version { get; set; }
        public string UnityVersionRequired { get; set; }
        public ServerRuntimeType ServerRuntimeType { get; set; }
    }
}
