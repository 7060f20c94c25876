using System;
using System.Collections;
using System.Collections.Generic;

using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

using Assets.Scripts.Framework;
using Assets.Scripts.Helpers.DeviceHelpers;

using UnityEngine;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Represents a client wired to the cloud server
    /// </summary>
    internal class RvolutionCloudClient : AbstractVelmeLin
    {
        #region Constructor
        /// <summary>
        /// CloudClient constructor
        /// </summary>
        private RvolutionCloudClient()
        {
        }
        #endregion

        private static string CloudApi
        {
            get
            {
                // The format is filled with the server URL and port 443, and is rebuilt on every
                // read, so a change to RvolutionBusiness.CloudServerUrl takes effect on the next
                // call.
                return string.Format(ApiCloudFormat, RvolutionBusiness.CloudServerUrl, RvolutionBusiness.CloudServerPort);
            }
        }

        /// <summary>
        /// Returns false when the warner reports no connection and, in that case, invokes onResult
        /// with null first, so every caller must treat a null result as "offline" and not as a
        /// server reply.
        /// </summary>
        private static bool IsInternetActive<T>(Action<T> onResult) where T : class
        {
            if (Components.StatusMessage.NoInternetWarnerComponent.Instance.IsInternetActive)
            {
                return true;
            }

            // A null callback is tolerated, so offline calls can be fired without a handler.
            if (onResult != null)
            {
                onResult(null);
            }
            return false;
        }

        #region Accout APIs
        /// <summary>
        /// Check if cloud is alive
        /// </summary>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator IsAlive(System.Action<IsAliveResult> onCompleted)
        {
            // When offline the callback has already received null, and an empty enumerator is
            // returned so a coroutine runner can still iterate the result.
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            // IsAlive is the only call passing true as the fifth argument; 20 is the shortest
            // timeout in this class, while account creation and authentication use 120.
            return Get(CloudApi, new IsAliveRequest(), onCompleted, 20, true);
        }

        /// <summary>
        /// Create a new account
        /// </summary>
        /// <param name="email">The user email</param>
        /// <param name="password">The user pasword</param>
        /// <param name="firstname">The user firstname</param>
        /// <param name="lastname">The user lastname</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator CreateAccount(String email, String password,
                                        String firstname, String lastname, System.Action<RegisterResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new RegisterRequest()
            {
                Email = email,
                Password = password,
                FirstName = firstname,
                LastName = lastname
            };

            // Registration gets 120 as the timeout argument, unlike most calls which rely on Get's
            // default.
            return Get(CloudApi, request, onCompleted, 120);
        }

        /// <summary>
        /// Delete an existing account
        /// </summary>
        /// <param name="mail">The user email</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator DeleteAccount(string mail, System.Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new DeleteAccountRequest() { Mail = mail };
            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Reset a password
        /// </summary>
        /// <param name="email">The user email</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator ResetPassword(String email, System.Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new ResetPasswordRequest() { Email = email };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Authentificate a user
        /// </summary>
        /// <param name="email">The user email</param>
        /// <param name="password">The user password</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator Auth(String email, String password, System.Action<AuthResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            // The running application version is sent together with the credentials, so the server
            // sees which client build is authenticating.
            var request = new AuthRequest()
            {
                Email = email,
                Password = password,
                Version  = UnityVersion.Version
            };

            return Get(CloudApi, request, onCompleted, 120);
        }

        /// <summary>
        /// Association of a stbtoken with an account
        /// </summary>
        /// <param name="authKey">The user auth key</param>
        /// <param name="token">The stb token</param>
        /// <param name="deviceId">The device Id</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator ActivateToken(Guid authKey, string token, string deviceId, System.Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new ActivateTokenRequest()
            {
                AuthKey = authKey,
                Token = token,
                DeviceId = deviceId
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Check the validity of a stb token
        /// </summary>
        /// <param name="token">The stb token</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator CheckToken(string token, System.Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new CheckTokenRequest()
            {
                Token = token
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Get the server stat
        /// </summary>
        /// <param name="token">The stb token</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator GetNASStats(string token, System.Action<GetStatsNasResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new GetStatsNasRequest()
            {
                Token = token
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Get the autorip history
        /// </summary>
        /// <param name="token">The stb token</param>
        /// <param name="dateTimeTicks">Last autorip date time ticks</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator GetAutoripHistory(string token, long dateTimeTicks, System.Action<GetAutoripHistoryResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new GetAutoripHistoryRequest()
            {
                Token = token,
                DateTimeTicks = dateTimeTicks
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Get stb tokens of the account attached to the authentication key 
        /// </summary>
        /// <param name="getTokensResult">The action to invoke after call</param> 
        /// <returns></returns>
        public static IEnumerator GetTokens(Action<TokensResult> getTokensResult)
        {
            // No connectivity check is made here, so the request goes out even when offline and
            // the callback is never given the offline null.
            var request = new TokensRequest();
            return Get(CloudApi, request, getTokensResult);
        }

        /// <summary>
        /// Release a stb token from his account
        /// </summary>
        /// <param name="token">The stb token to release</param> 
        /// <param name="errorCodeAction">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator ReleaseToken(string token, Action<ErrorCodeResult> errorCodeAction)
        {
            // Like GetTokens, this skips the internet check, so offline callers get no early null
            // result.
            var request = new ReleaseTokenRequest() { Token = token };
            return Get(CloudApi, request, errorCodeAction);
        }

        /// <summary>
        /// Get collection from cloud
        /// </summary>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator CollectionFromCloud(System.Action<CollectionsFromCloudResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            return Get(CloudApi, new CollectionsFromCloudRequest(), onCompleted);
        }

        /// <summary>
        /// Get the versions available
        /// </summary>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator GetAvailableVersions(string application, string platform, System.Action<AvailableVersionResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new AvailableVersionRequest()
            {
                Application = application,
                Platform = platform
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Set the channel
        /// </summary>
        /// <param name="application">Application concerned</param>
        /// <param name="channel">Channel to assign</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator SetVersionChannel(string application, VersionChannel channel,
                                            System.Action<SetVersionChannelResult> onCompleted = null)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new SetVersionChannelRequest()
            {
                Application = application,
                Channel = channel
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Get the channel
        /// </summary>
        /// <param name="application">Application concerned</param>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator VersionChannel(string application, System.Action<VersionChannelResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new VersionChannelRequest()
            {
                Application = application
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Download translate from cloud
        /// </summary>
        /// <param name="onCompleted">The action to invoke after call</param>
        /// <returns></returns>
        public static IEnumerator DownloadTranslate(System.Action<string> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            // The language is read from the configuration when the request is built, so a culture
            // change applies only to later downloads.
            return Get(CloudApi, new DownloadTranslateRequest() { Language = RvolutionBusiness.Instance.Configuration.LastCultureUsed }, onCompleted);
        }

        /// <summary> 
        /// Get device Licence status
        /// </summary>
        /// <param name="authkey">The user authkey</param>
        /// <param name="deviceKey">The licence deviceKey</param>
        /// <param name="token">The stb token</param>
        /// <param name="onCompleted">Result callback</param>
        /// <returns></returns>
        public static IEnumerator GetDeviceLicence(Guid authkey, string deviceKey, string token, System.Action<DeviceLicenceResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new DeviceLicenceRequest()
            {
                AuthKey = authkey,
                DeviceKey = deviceKey,
                Token = token,
                ProductCode = "ValvatroPlayer"
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// Check a third party API key
        /// </summary>
        /// <param name="thirdPartyApiKey">The thirdpary API key</param>
        /// <param name="onCompleted">The completed callback</param>
        /// <returns></returns>
        public static IEnumerator CheckThirdParty(Guid thirdPartyApiKey, System.Action<CheckThirdPartyResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new CheckThirdPartyRequest()
            {
                ThirdPartyApiKey = thirdPartyApiKey
            };

            return Get(CloudApi, request, onCompleted);
        }
        /// <summary>
        /// Save the database in cloud
        /// </summary>
        /// <param name="authKey">The user identifier</param>
        /// <param name="collection">The collection to save</param>
        /// <param name="onResult">The On result action</param>
        /// <returns></returns> 
        public static IEnumerator SaveDatabaseInCloud(Guid authKey, string collection, System.Action<SaveDatabaseInCloudResult> onResult)
        {
            if (!IsInternetActive(onResult))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new SaveDatabaseInCloudRequest()
            {
                AuthKey = authKey,
                Collection = collection
            };

            return Get(CloudApi, request, onResult);
        }

        /// <summary>
        /// Application name, version and OS version are gathered on the device and sent to support
        /// with the request.
        /// </summary>
        public static IEnumerator ContactSupport(Action<ContactSupportResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new ContactSupportRequest()
            {
                ApplicationName = Application.productName,
                ApplicationVersion = UnityVersion.Version,
                OSVersion = DeviceHelper.Instance.OsVersion
            };

            return Get(CloudApi, request, onCompleted);
        }
        public static IEnumerator UpdateBetaFeedbackStats(bool notNow, bool report, bool allClear, Action<BetaFeedbackResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new BetaFeedbackRequest()
            {
                NotNow = notNow,
                Report = report,
                AllClear = allClear
            };

            return Get(CloudApi, request, onCompleted);
        }

        public static IEnumerator ValidationCode(string email, string code, Action<ValidationCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            var request = new ValidationCodeRequest()
            {
                Email = email,
                Code = code
            };

            return Get(CloudApi, request, onCompleted);
        }

        /// <summary>
        /// The address is formatted straight into the API format with port 443 instead of
        /// CloudServerUrl, so this call can reach a server other than the configured one. No
        /// internet check is made.
        /// </summary>
        public static IEnumerator GetServerAttributionTask(string address, Action<ServerAttributionResult> onResult)
        {
            var request = new ServerAttributionRequest()
            {
                MacAddress = null
            };

            return Get(string.Format(ApiCloudFormat, address, RvolutionBusiness.CloudServerPort), request, onResult);
        }

        /// <summary>
        /// Change mail adress
        /// </summary>
        /// <param name="newMail"></param>
        public static IEnumerator ChangeMail(string newMail, Action<ErrorCodeResult> OnResult)
        {
            // The request carries only the new address; no auth key is set on it, unlike
            // CancelChangeMail.
            var request = new ChangeMailRequest()
            {
                NewMail = newMail
            };

            return Get(CloudApi, request, OnResult);
        }

        public static IEnumerator CancelChangeMail(Action<ErrorCodeResult> OnResult)
        {
            // The user is identified by the current RvolutionBusiness.AuthKey read when the request
            // is built.
            var request = new CancelMailChangeRequest()
            {
                UserID = RvolutionBusiness.AuthKey,
            };

            return Get(CloudApi, request, OnResult);
        }

        /// <summary>
        /// Verify accounts
        /// </summary>
        /// <param name="accountList">List of accounts and their associated values to verify</param>
        /// <param name="OnResult">Callback</param>
        /// <returns></returns>
        public static IEnumerator VerifyAccounts(Dictionary<string, string> accountList, Action<VerifyAccountListResult> OnResult)
        {
            var request = new VerifyAccountListRequest()
            {
                AccountList = accountList
            };

            return Get(CloudApi, request, OnResult);
        }
        #endregion

        /// <summary>
        /// From here on no method checks the internet state, so offline calls go to Get and
        /// callbacks get no early null.
        /// </summary>
        public static IEnumerator GetYoutubeRegex(Action<GetYoutubeRegexResult> OnResult)
        {
            return Get(CloudApi, new GetYoutubeRegexRequest(), OnResult);
        }

        public static IEnumerator GetSubscriptionStatus(Action<GetSubscriptionStatusResult> onCompleted)
        {
            // These methods are iterator blocks that yield the enumerator from Get, so nothing is
            // built or sent until the outer coroutine is first advanced, while the methods above
            // build the request at call time.
            yield return Get(CloudApi, new GetSubscriptionStatusRequest(), onCompleted);
        }

        public static IEnumerator GetUserLicenceStatus(Action<GetUserLicenceStatusResult> onCompleted)
        {
            yield return Get(CloudApi, new GetUserLicenceStatusRequest(), onCompleted);
        }

        public static IEnumerator CreateFavouriteScene(FavouriteSceneContainer newScene, string thumbnailBytesInBase64, Action<CreateFavouriteSceneResult> onCompleted)
        {
            // The thumbnail is passed already Base64 encoded; the scene's timers and movie
            // duration are copied from the container field by field.
            yield return Get(CloudApi, new CreateFavouriteSceneRequest()
            {
                ItemId = newScene.ItemId,
                Name = newScene.Name,
                TimerStart = newScene.StartTimer,
                TimerEnd = newScene.EndTimer,
                ThumbnailBytesInBase64 = thumbnailBytesInBase64,
                MovieDuration = newScene.MovieDuration
            }, onCompleted);
        }

        public static IEnumerator SetFavouriteScene(FavouriteSceneContainer newScene, Action<SetFavouriteSceneResult> onCompleted)
        {
            yield return Get(CloudApi, new SetFavouriteSceneRequest()
            {
                FavouriteScene = newScene
            }, onCompleted);
        }

        public static IEnumerator DeleteFavouriteScene(int sceneId, Action<DeleteFavouriteSceneResult> onCompleted)
        {
            yield return Get(CloudApi, new DeleteFavouriteSceneRequest()
            {
                SceneId = sceneId
            }, onCompleted);
        }

        public static IEnumerator GetFavouriteScenes(Guid itemId, Action<GetFavouriteScenesResult> onCompleted)
        {
            yield return Get(CloudApi, new GetFavouriteScenesRequest()
            {
                ItemId = itemId
            }, onCompleted);
        }

        public static IEnumerator GetFavouriteSceneThumbnail(string thumbnailHash, bool showLoadingBar, Action<byte[]> onThumbnailReceived)
        {
            // This overload takes an explicit "GetFavouriteSceneThumbnail" string and returns raw
            // bytes, with 120 as the timeout argument and the caller's loading-bar flag passed
            // through.
            yield return Get(CloudApi, "GetFavouriteSceneThumbnail", new GetFavouriteSceneThumbnailRequest()
            {
                ThumbnailHash = thumbnailHash
            },
            new Action<byte[]>(data =>
            {
                // A missing payload or one shorter than 100 bytes is reported as null, so callers
                // only receive byte arrays of at least 100 bytes. For example, a 40-byte reply
                // yields null.
                if (data == null || data.Length < 100)
                {
                    onThumbnailReceived(null);
                }
                else
                {
                    onThumbnailReceived(data);
                }
            }), 120, false, true, showLoadingBar);
        }

        public static IEnumerator GetAllUserFavouriteScenes(Action<GetAllUserFavouriteScenesResult> onCompleted)
        {
            yield return Get(CloudApi, new GetAllUserFavouriteScenesRequest(), onCompleted);
        }

        public static IEnumerator AssociateFavouriteScene(string movieHash, int sceneId, string sceneName, Action<AssociateFavouriteSceneResult> onCompleted)
        {
            yield return Get(CloudApi, new AssociateFavouriteSceneRequest()
            {
                MovieHash = movieHash,
                SceneId = sceneId,
                SceneName = sceneName
            }, onCompleted);
        }

        public static IEnumerator RenameFavouriteScene(int sceneID, string sceneName, Action<RenameFavouriteSceneResult> onCompleted)
        {
            yield return Get(CloudApi, new RenameFavouriteSceneRequest()
            {
                SceneId = sceneID,
                SceneName = sceneName
            }, onCompleted);
        }

		public static IEnumerator GetMoviesWithFavouriteScenesFromUser(Action<GetMoviesWithFavouriteScenesFromUserResult> onCompleted)
		{
            // Unlike the favourite-scene methods above, this returns Get's enumerator directly, so
            // the request is built immediately.
            return Get(CloudApi, new GetMoviesWithFavouriteScenesFromUserRequest(), onCompleted);
		}
		
		public static IEnumerator GetMoviesWithFavouriteScenes(Action<GetMoviesWithFavouriteScenesResult> onCompleted)
		{
			return Get(CloudApi, new GetMoviesWithFavouriteScenesRequest(), onCompleted);
		}

        public static IEnumerator GetRvolutionTrailer(Button button, Action<GetRvolutionTrailerResult> onResult)
        {
            // button must not be null; its Id and Type are read when the request is built.
            return Get(CloudApi, new GetRvolutionTrailerRequest()
            {
                MediaId = button.Id,
                MediaType = button.Type,
            }, onResult);
        }
    }
}
