/*
 * Holds the state that the auth steps share: each step reads the configuration and resume data,
 * stores what the server returns (alive check, attribution, database check), and reports its
 * outcome in CurrentConnectError. ResumingAuthStepData carries the values a resumed sequence needs
 * in place of fresh server calls.
 */
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Business.Auth
{
    public class AuthSequenceContext
    {
        public ConnectErrorEnum CurrentConnectError;
        public Configuration Configuration;

        public ResumingAuthStepData ResumingAuthStepData;

        public IsAliveResult IsAliveInformation;
        public ServerAttributionResult ServerAttributionInformation;

        

        public Assets.Scripts.Components.Auth.Collection SelectedManualCollection;

        public CheckDatabaseResult CheckDatabaseResult;

        public float StartTime;
    }


    public class ResumingAuthStepData
    {
        public bool IsLoadedFromFile = false;
        public string PreviousServer { get; set; } = null;
        public string[] RoleNames { get; set; } = null;
        public bool IsCurrentUserInTrialMode { get; set; } = false;
        public bool ActiveParentalControl { get; set; } = false;
        /// <summary>
        /// Returns a new instance with every property at its default, so PreviousServer and
        /// RoleNames start as null.
        /// </summary>
        public static ResumingAuthStepData Load()
        {
            return new ResumingAuthStepData();
        }
        public void Save()
        {
            
        }
    }
}
