// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about account, sign-in and support: plain classes posted as JSON; each is an IRequest, and
// an ICollectionRequest when it works on one collection.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.RequestInterfaces;

namespace Rvolution.Api.Common.Requests
{
    public class AuthRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string ApplicationName { get; set; }
        public string DeviceFamily { get; set; }
        public Guid DeviceId { get; set; }
        public string DeviceType { get; set; }
        public string Email { get; set; }
        public string OSVersion { get; set; }
        public bool Offline { get; set; }
        public string Password { get; set; }
        public string Version { get; set; }
    }

    public class BetaFeedbackRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public bool AllClear { get; set; }
        public bool NotNow { get; set; }
        public bool Report { get; set; }
    }

    public class CancelMailChangeRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public Guid UserID { get; set; }
    }

    public class ChangeMailRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string NewMail { get; set; }
    }

    public class CheckThirdPartyRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public Guid ThirdPartyApiKey { get; set; }
    }

    public class ContactSupportRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public string OSVersion { get; set; }
    }

    public class DeleteAccountRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Mail { get; set; }
    }

    public class RegisterRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
    }

    public class ResetPasswordRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Email { get; set; }
    }

    public class ValidationCodeRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Code { get; set; }
        public string Email { get; set; }
    }

    public class VerifyAccountListRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public Dictionary<string, string> AccountList { get; set; }
    }
}
