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

namespace Rvolution.Api.Common.UdpMessage
{
    public class ServerInfo
    {
    }
}
