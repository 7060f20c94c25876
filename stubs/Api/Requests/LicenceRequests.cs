// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about tokens, licences, subscriptions and the cloud/NAS services: plain classes posted as
// JSON; each is an IRequest, and an ICollectionRequest when it works on one collection.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.RequestInterfaces;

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

    public class CodecRipAudioRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public List<string> Codecs { get; set; }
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
