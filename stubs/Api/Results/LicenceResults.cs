// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about tokens, licences, subscriptions and the cloud/NAS services: plain classes read from
// JSON; each is an ErrorCodeResult.
using Rvolution.Api.Common.NAS;

namespace Rvolution.Api.Common.Results
{
    public class CodecRipAudioResult : ErrorCodeResult
    {
        public string[] CodecsEnabled { get; set; }
    }

    public class DeviceLicenceResult : ErrorCodeResult
    {
    }

    public class GetAutoripHistoryResult : ErrorCodeResult
    {
        public AutoripHistory[] AutoripHistory { get; set; }
    }

    public class GetStatsNasResult : ErrorCodeResult
    {
        public StatNasLog StatNasLog { get; set; }
    }

    public class GetSubscriptionStatusResult : ErrorCodeResult
    {
    }

    public class GetUserLicenceStatusResult : ErrorCodeResult
    {
        public bool HasEverUsedARvolutionPlayerToken { get; set; }
        public bool IsAnyValidRvolutionPlayerToken { get; set; }
        public ErrorCode SubscriptionStatus { get; set; }
    }

    public class ServerAttributionResult : ErrorCodeResult
    {
        public string ServerAddress { get; set; }
    }

    public class TokensResult : ErrorCodeResult
    {
        public Tokens[] Tokens { get; set; }
    }
}
