// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Results about account, sign-in and support: plain classes read from JSON; each is an
// ErrorCodeResult.
using System;
using System.Collections.Generic;

namespace Rvolution.Api.Common.Results
{
    public class AuthResult : ErrorCodeResult
    {
        public CollectionInfo[] CollectionInfos { get; set; }
        public bool IsAnyRvolutionPlayerTokenRegistered { get; set; }
        public Guid Key { get; set; }
        public string[] Products { get; set; }
        public string[] RoleNames { get; set; }
    }

    public class BetaFeedbackResult : ErrorCodeResult
    {
    }

    public class CheckThirdPartyResult : ErrorCodeResult
    {
    }

    public class ContactSupportResult : ErrorCodeResult
    {
    }

    public class RegisterResult : ErrorCodeResult
    {
    }

    public class ValidationCodeResult : ErrorCodeResult
    {
    }

    public class VerifyAccountListResult : ErrorCodeResult
    {
        public Dictionary<string, string> AccountList { get; set; }
    }
}
