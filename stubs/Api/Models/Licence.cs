// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// The device licence file, as data only: nothing here verifies it.
using System;

namespace Rvolution.Api.Common.Licence
{
    public class DeviceLicenceFile
    {
        public DateTime DateTime { get; set; }
        public string DeviceKey { get; set; }
        public string Email { get; set; }
        public bool IsValid { get; set; }
        public string Token { get; set; }
        public Guid UserId { get; set; }
        public string Version { get; set; }
    }
}
