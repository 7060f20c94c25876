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

namespace Rvolution.Api.Common.Requests
{
    public class ActivateTokenRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string DeviceId { get; set; }
        public string Token { get; set; }
    }

    public class CheckTokenRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Token { get; set; }
    }

    public class DeviceLicenceRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string DeviceKey { get; set; }
        public string ProductCode { get; set; }
        public string Token { get; set; }
    }

    public class GetAutoripHistoryRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public long DateTimeTicks { get; set; }
        public string Token { get; set; }
    }

    public class GetStatsNasRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Token { get; set; }
    }

    public class GetSubscriptionStatusRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class GetUserLicenceStatusRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class ReleaseTokenRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Token { get; set; }
    }

    public class ServerAttributionRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string MacAddress { get; set; }
    }

    public class SetTrialModeRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public bool TrialMode { get; set; }
    }

    public class TokensRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }
}
