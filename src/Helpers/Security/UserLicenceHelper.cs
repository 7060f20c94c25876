/*
 * Asks the cloud service for the user's licence state and turns it into access rights.
 * GetUserLicenceStatus is a coroutine that maps the server result to one LicenceStatusEnum value
 * through a fixed order of checks and hands it to a callback. CheckUserLicenceStatus runs that as
 * a nested coroutine, then updates the trial-mode flag on the shared business object or sends the
 * user back to login.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Helpers.Security
{
    public class UserLicenceHelper
    {
        public IEnumerator GetUserLicenceStatus(System.Action<LicenceStatusEnum> onResult)
        {
            GetUserLicenceStatusResult getUserLicenceStatusResult = null;
            yield return RvolutionCloudClient.GetUserLicenceStatus(k => getUserLicenceStatusResult = k);
            // A missing result or UnknownError maps to Unknown, so callers can tell a failed
            // request apart from a real refusal.
            if (getUserLicenceStatusResult == null || getUserLicenceStatusResult.ErrorCode == ErrorCode.UnknownError)
            {
                //un problème serveur ou réseau est survenu 
                if (onResult != null) onResult(LicenceStatusEnum.Unknown);

                yield break;
            }
            // Checks run in priority order: a valid player token wins before the subscription
            // state is looked at, so such a user gets FullAccess whatever the subscription says.
            if (getUserLicenceStatusResult.IsAnyValidRvolutionPlayerToken)
            {
                if (onResult != null) onResult(LicenceStatusEnum.FullAccess);
                yield break;
            }
            //has a token insertion valid
            if (getUserLicenceStatusResult.SubscriptionStatus == ErrorCode.CUSTOMER_HAS_A_TOKEN_INSERTION_VALID)
            {
                if (onResult != null) onResult(LicenceStatusEnum.FullAccess);
                yield break;
            }

            // is a new user
            if (IsNewUser(getUserLicenceStatusResult))
            {
                if (onResult != null) onResult(LicenceStatusEnum.TrialAccess);
                yield break;
            }

            // is an existing user but without any licence
            if (onResult != null) onResult(LicenceStatusEnum.DeniedAccess);
        }

        private bool IsNewUser(GetUserLicenceStatusResult getUserLicenceStatusResult)
        {
            // Trial status alone is not enough: a user who has ever used a player token counts as
            // existing and falls through to DeniedAccess.
            return getUserLicenceStatusResult.SubscriptionStatus == ErrorCode.LICENSE_IS_TRIAL && !getUserLicenceStatusResult.HasEverUsedARvolutionPlayerToken;
        }

        public IEnumerator CheckUserLicenceStatus()
        {
            LicenceStatusEnum licenceStatus = LicenceStatusEnum.Unknown;
            // The callback writes the local before this coroutine resumes; the local stays Unknown
            // if the nested coroutine never calls back.
            yield return GetUserLicenceStatus(k => licenceStatus = k);

            // error
            if (licenceStatus == LicenceStatusEnum.Unknown)
            {
                // On a server or network error, the current trial flag is left as it is.
                yield break;
            }
            //has licence
            if (licenceStatus == LicenceStatusEnum.FullAccess)
            {
                // The flag is assigned only when it differs from the new state.
                if (RvolutionBusiness.Instance.IsCurrentUserInTrialMode)
                {
                    RvolutionBusiness.Instance.IsCurrentUserInTrialMode = false;
                }
                yield break;
            }
            //is new user
            if (licenceStatus == LicenceStatusEnum.TrialAccess)
            {
                if (!RvolutionBusiness.Instance.IsCurrentUserInTrialMode)
                {
                    RvolutionBusiness.Instance.IsCurrentUserInTrialMode = true;
                }
                yield break;
            }

            // Only DeniedAccess reaches this point.
            RvolutionController.Instance.GoToLogin();
        }


    }
}
