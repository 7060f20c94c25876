// Stands in for the maker's server: cloud requests (sign-in in both forms, accounts, tokens,
// licence and subscription, versions, translations, support, trailers, favourite scenes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.NAS;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>Wrong validation codes allowed before the code is locked.</summary>
        private const int MaxValidationAttempts = 3;

        private IEnumerable<Account> CloudAccounts()
        {
            return new[] { _state.Account }.Concat(_state.Account.Others).Where(a => !a.Deleted);
        }

        private Account CloudAccount(Guid authKey)
        {
            return CloudAccounts().FirstOrDefault(a => a.AuthKey == authKey);
        }

        private Account CloudAccount(string email)
        {
            return CloudAccounts().FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Four digits, as the client's code popup takes them.</summary>
        private static string NewValidationCode()
        {
            return Random.Shared.Next(10000).ToString("D4");
        }

        /// <summary>
        /// Both sign-ins. The library form (device fields set) gives the e-mail and the stored
        /// auth key as password, and gets the account's collections; the cloud form gives the
        /// real password. No player token is ever reported.
        /// </summary>
        public AuthResult Auth(AuthRequest request)
        {
            var library = request.ApplicationName != null || request.DeviceFamily != null;
            var account = CloudAccount(request.Email);
            var valid = account != null && (library
                ? Guid.TryParse(request.Password, out var key) && key == account.AuthKey
                : account.Password == request.Password);
            if (!valid)
                return Fail<AuthResult>(ErrorCode.InvalidCredentials);
            if (!account.Validated)
                return Fail<AuthResult>(account.ValidationAttempts >= MaxValidationAttempts ? ErrorCode.TooManyValidationAttempt : ErrorCode.NotValidated);
            return Ok(new AuthResult
            {
                Key = account.AuthKey,
                RoleNames = account.RoleNames ?? new string[0],
                Products = account.Products ?? new string[0],
                CollectionInfos = library ? _state.Collections.Where(c => c.Owner == account.AuthKey).Select(c => new CollectionInfo { Collection = c.Id, Alias = c.Alias }).ToArray() : null,
            });
        }

        /// <summary>A new account waits for the validation code it is sent (kept on the account).</summary>
        public RegisterResult Register(RegisterRequest request)
        {
            if (string.IsNullOrWhiteSpace(request.Email) || string.IsNullOrEmpty(request.Password))
                return Fail<RegisterResult>(ErrorCode.MissingParameter);
            var existing = CloudAccount(request.Email);
            if (existing != null)
                return Fail<RegisterResult>(existing.Validated ? ErrorCode.UserAlreadyRegistered : ErrorCode.UserAlreadyPending);
            _state.Account.Others.Add(new Account
            {
                Email = request.Email,
                Password = request.Password,
                FirstName = request.FirstName,
                LastName = request.LastName,
                AuthKey = Guid.NewGuid(),
                ValidationCode = NewValidationCode(),
                RoleNames = new[] { "User" },
                Products = new string[0],
            });
            return Ok(new RegisterResult());
        }

        /// <summary>
        /// A code for an e-mail change pending on an account (the VALIDATION_CODE_* answers), else
        /// for a new account's validation (Success, Failed, TooManyValidationAttempt).
        /// </summary>
        public ValidationCodeResult ValidationCode(ValidationCodeRequest request)
        {
            var changing = CloudAccounts().FirstOrDefault(a => a.PendingNewMail != null && string.Equals(a.PendingNewMail, request.Email, StringComparison.OrdinalIgnoreCase));
            var account = changing ?? CloudAccount(request.Email);
            if (account == null || (changing == null && account.Validated))
                return Fail<ValidationCodeResult>(ErrorCode.NotFound);
            if (changing == null && account.ValidationAttempts >= MaxValidationAttempts)
                return Fail<ValidationCodeResult>(ErrorCode.TooManyValidationAttempt);
            if (request.Code != account.ValidationCode)
            {
                var locked = ++account.ValidationAttempts >= MaxValidationAttempts;
                if (changing == null)
                    return Fail<ValidationCodeResult>(locked ? ErrorCode.TooManyValidationAttempt : ErrorCode.Failed);
                // Too many wrong codes end the pending change.
                if (locked)
                    account.PendingNewMail = null;
                return Fail<ValidationCodeResult>(locked ? ErrorCode.VALIDATION_CODE_VALIDATION_CODE_TOO_MUCH_TRY : ErrorCode.VALIDATION_CODE_VALIDATION_CODE_INVALID);
            }
            account.ValidationCode = null;
            account.ValidationAttempts = 0;
            if (changing == null)
            {
                account.Validated = true;
                return Ok(new ValidationCodeResult());
            }
            account.Email = account.PendingNewMail;
            account.PendingNewMail = null;
            return new ValidationCodeResult { ErrorCode = ErrorCode.VALIDATION_CODE_OK };
        }

        /// <summary>The real server mails a reset link to a known address.</summary>
        public ErrorCodeResult ResetPassword(ResetPasswordRequest request)
        {
            return CloudAccount(request.Email) != null ? Ok(new ErrorCodeResult()) : Fail<ErrorCodeResult>(ErrorCode.NotFound);
        }

        /// <summary>The known accounts (e-mail → auth key) that still exist, under their current e-mail.</summary>
        public VerifyAccountListResult VerifyAccountList(VerifyAccountListRequest request)
        {
            if (request.AccountList == null)
                return Fail<VerifyAccountListResult>(ErrorCode.MissingParameter);
            var verified = new Dictionary<string, string>();
            foreach (var pair in request.AccountList)
            {
                var account = Guid.TryParse(pair.Value, out var key) ? CloudAccount(key) : null;
                if (account != null)
                    verified[account.Email] = pair.Value;
            }
            return Ok(new VerifyAccountListResult { AccountList = verified });
        }

        /// <summary>A new e-mail takes effect once its validation code comes back (CHANGE_MAIL_PIN_REQUIRED).</summary>
        public ErrorCodeResult ChangeMail(ChangeMailRequest request)
        {
            var account = CloudAccount(request.AuthKey);
            if (account == null)
                return Fail<ErrorCodeResult>(ErrorCode.AccessDenied);
            if (string.IsNullOrWhiteSpace(request.NewMail))
                return Fail<ErrorCodeResult>(ErrorCode.MissingParameter);
            if (CloudAccount(request.NewMail) != null)
                return Fail<ErrorCodeResult>(ErrorCode.CHANGE_MAIL_MAIL_ALREADY_EXISTS);
            if (account.PendingNewMail != null)
                return Fail<ErrorCodeResult>(ErrorCode.CHANGE_MAIL_ALREADY_PENDING_USER);
            account.PendingNewMail = request.NewMail;
            account.ValidationCode = NewValidationCode();
            account.ValidationAttempts = 0;
            return new ErrorCodeResult { ErrorCode = ErrorCode.CHANGE_MAIL_PIN_REQUIRED };
        }

        public ErrorCodeResult CancelMailChange(CancelMailChangeRequest request)
        {
            var account = CloudAccount(request.UserID);
            if (account?.PendingNewMail == null)
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            account.PendingNewMail = null;
            account.ValidationCode = null;
            return Ok(new ErrorCodeResult());
        }

        /// <summary>Deletes the signed-in account, named by its e-mail; its tokens are freed.</summary>
        public ErrorCodeResult DeleteAccount(DeleteAccountRequest request)
        {
            var account = CloudAccount(request.AuthKey);
            if (account == null || !string.Equals(account.Email, request.Mail, StringComparison.OrdinalIgnoreCase))
                return Fail<ErrorCodeResult>(ErrorCode.AccessDenied);
            account.Deleted = true;
            foreach (var token in _state.Tokens.Where(t => t.Owner == account.AuthKey))
                token.Owner = null;
            return Ok(new ErrorCodeResult());
        }

        private TokenEntry OwnToken(Guid authKey, string token)
        {
            return _state.Tokens.FirstOrDefault(t => t.Token == token && t.Owner == authKey);
        }

        /// <summary>The account's tokens, answered with GET_TOKENS_OK as the account settings expect.</summary>
        public TokensResult Tokens(TokensRequest request)
        {
            if (CloudAccount(request.AuthKey) == null)
                return Fail<TokensResult>(ErrorCode.AccessDenied);
            var tokens = _state.Tokens.Where(t => t.Owner == request.AuthKey)
                .Select(t => new Rvolution.Api.Common.Tokens { Token = t.Token, TokenType = t.TokenType, DateTimeAssignationTicks = t.DateTimeAssignationTicks });
            return new TokensResult { ErrorCode = ErrorCode.GET_TOKENS_OK, Tokens = tokens.ToArray() };
        }

        /// <summary>Every activation is refused: the licence stays in force.</summary>
        public ErrorCodeResult ActivateToken(ActivateTokenRequest request)
        {
            var token = _state.Tokens.FirstOrDefault(t => t.Token == request.Token);
            return Fail<ErrorCodeResult>(token == null ? ErrorCode.KeyNotFound : token.Owner != null ? ErrorCode.KeyAlreadyInUse : ErrorCode.AccessDenied);
        }

        /// <summary>Every token check is refused: the licence stays in force.</summary>
        public ErrorCodeResult CheckToken(CheckTokenRequest request)
        {
            return Fail<ErrorCodeResult>(_state.Tokens.Any(t => t.Token == request.Token) ? ErrorCode.AccessDenied : ErrorCode.KeyNotFound);
        }

        /// <summary>Frees one of the account's tokens (RELEASE_TOKEN_OK, as the account settings expect).</summary>
        public ErrorCodeResult ReleaseToken(ReleaseTokenRequest request)
        {
            var token = OwnToken(request.AuthKey, request.Token);
            if (token == null)
                return Fail<ErrorCodeResult>(ErrorCode.KeyNotFound);
            token.Owner = null;
            token.DateTimeAssignationTicks = 0;
            return new ErrorCodeResult { ErrorCode = ErrorCode.RELEASE_TOKEN_OK };
        }

        public GetStatsNasResult GetStatsNas(GetStatsNasRequest request)
        {
            var token = OwnToken(request.AuthKey, request.Token);
            if (token?.StatNasLog == null)
                return Fail<GetStatsNasResult>(ErrorCode.NotFound);
            return Ok(new GetStatsNasResult { StatNasLog = token.StatNasLog });
        }

        /// <summary>The NAS token's rips since the given time (ticks).</summary>
        public GetAutoripHistoryResult GetAutoripHistory(GetAutoripHistoryRequest request)
        {
            var token = OwnToken(request.AuthKey, request.Token);
            if (token == null)
                return Fail<GetAutoripHistoryResult>(ErrorCode.NotFound);
            return Ok(new GetAutoripHistoryResult { AutoripHistory = token.AutoripHistory.Where(h => h.DateTimeTicks >= request.DateTimeTicks).ToArray() });
        }

        /// <summary>
        /// The licence service always refuses: no valid player token, no token insertion, no
        /// trial. It notes when it was asked, which the state poll reports.
        /// </summary>
        public GetUserLicenceStatusResult GetUserLicenceStatus(GetUserLicenceStatusRequest request)
        {
            _state.LastUserLicenceCheckTicks = DateTime.UtcNow.Ticks;
            return new GetUserLicenceStatusResult { ErrorCode = ErrorCode.AccessDenied, SubscriptionStatus = ErrorCode.No_Valid_Subscription };
        }

        /// <summary>Billing answers unpaid unless a test's own call set the subscription paid.</summary>
        public GetSubscriptionStatusResult GetSubscriptionStatus(GetSubscriptionStatusRequest request)
        {
            return new GetSubscriptionStatusResult { ErrorCode = _state.SubscriptionPaid ? ErrorCode.Valid_Subscription : ErrorCode.No_Valid_Subscription };
        }

        public AvailableVersionResult AvailableVersion(AvailableVersionRequest request)
        {
            var versions = _state.Versions.Where(v => v.ApplicationPlatform == request.Platform)
                .Select(v => new VersionInfo { ApplicationPlatform = v.ApplicationPlatform, Channel = v.Channel, Version = v.Version });
            return Ok(new AvailableVersionResult { Versions = versions.ToArray() });
        }

        public VersionChannelResult VersionChannel(VersionChannelRequest request)
        {
            var account = CloudAccount(request.AuthKey);
            return account == null ? Fail<VersionChannelResult>(ErrorCode.AccessDenied) : Ok(new VersionChannelResult { Channel = account.VersionChannel });
        }

        public SetVersionChannelResult SetVersionChannel(SetVersionChannelRequest request)
        {
            var account = CloudAccount(request.AuthKey);
            if (account == null)
                return Fail<SetVersionChannelResult>(ErrorCode.AccessDenied);
            account.VersionChannel = request.Channel;
            return Ok(new SetVersionChannelResult());
        }

        /// <summary>The cloud server a client is sent to: this one.</summary>
        public ServerAttributionResult ServerAttribution(ServerAttributionRequest request)
        {
            return Ok(new ServerAttributionResult { ServerAddress = _state.Address });
        }

        /// <summary>The language's translation file as raw XML text.</summary>
        public object DownloadTranslate(DownloadTranslateRequest request)
        {
            if (request.Language == null || !_state.Translations.TryGetValue(request.Language, out var xml))
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            return Encoding.UTF8.GetBytes(xml);
        }

        public ContactSupportResult ContactSupport(ContactSupportRequest request)
        {
            _state.SupportRequests.Add(string.Join(" ", request.ApplicationName, request.ApplicationVersion, request.OSVersion));
            return Ok(new ContactSupportResult());
        }

        /// <summary>The trailer of an identified item (by its scraper id); -1 in the queue when there is none.</summary>
        public GetRvolutionTrailerResult GetRvolutionTrailer(GetRvolutionTrailerRequest request)
        {
            var item = FindItem(request.MediaId);
            if (item?.ScraperId == null || _state.Catalogue.TrailerUrl == null)
                return new GetRvolutionTrailerResult { ErrorCode = ErrorCode.NotFound, ElementInQueueToGenerate = -1 };
            return Ok(new GetRvolutionTrailerResult { TrailerUrl = $"{_state.BaseUrl}/{string.Format(_state.Catalogue.TrailerUrl, item.ScraperId)}" });
        }

        private static FavouriteSceneContainer SceneContainer(SceneEntry scene, bool personal)
        {
            return new FavouriteSceneContainer
            {
                ID = scene.Id,
                ItemId = scene.ItemId,
                Name = personal ? scene.Name : null,
                StartTimer = scene.StartTimer,
                EndTimer = scene.EndTimer,
                DurationInSeconds = scene.EndTimer - scene.StartTimer,
                MovieDuration = scene.MovieDuration,
                ThumbnailHash = scene.ThumbnailHash,
            };
        }

        /// <summary>The account's own scene with this id, or null.</summary>
        private SceneEntry OwnScene(Guid authKey, int sceneId)
        {
            return _state.FavouriteScenes.FirstOrDefault(s => s.Id == sceneId && s.Owner == authKey);
        }

        /// <summary>The movies (id and runtime, as the menu's buttons hold them) that have these scenes.</summary>
        private RMediaDBIDWithRuntime[] ScenesMovies(IEnumerable<SceneEntry> scenes)
        {
            return scenes.Select(s => FindItem(s.ItemId)).Where(i => i?.RMediaDbId != null)
                .Select(i => (i.RMediaDbId, i.Runtime)).Distinct()
                .Select(m => new RMediaDBIDWithRuntime { RMediaDBId = m.RMediaDbId, Runtime = m.Runtime }).ToArray();
        }

        /// <summary>A movie's scenes: the account's own (named), and the others' as community scenes.</summary>
        public GetFavouriteScenesResult GetFavouriteScenes(GetFavouriteScenesRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<GetFavouriteScenesResult>(ErrorCode.NotFound);
            var scenes = _state.FavouriteScenes.Where(s => s.ItemId == item.Id || (item.Hash != null && s.MovieHash == item.Hash)).ToList();
            return Ok(new GetFavouriteScenesResult
            {
                PersonalFavouriteScenes = scenes.Where(s => s.Owner == request.AuthKey).Select(s => SceneContainer(s, true)).ToArray(),
                CommunityFavouriteScenes = scenes.Where(s => s.Owner != request.AuthKey).Select(s => SceneContainer(s, false)).ToArray(),
                MovieHash = item.Hash,
            });
        }

        /// <summary>A new scene of the account; its thumbnail is kept under the hash it is given.</summary>
        public CreateFavouriteSceneResult CreateFavouriteScene(CreateFavouriteSceneRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<CreateFavouriteSceneResult>(ErrorCode.NotFound);
            if (string.IsNullOrWhiteSpace(request.Name) || request.TimerEnd <= request.TimerStart)
                return Fail<CreateFavouriteSceneResult>(ErrorCode.MissingParameter);
            var scene = new SceneEntry
            {
                Id = _state.FavouriteScenes.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1,
                ItemId = item.Id,
                MovieHash = item.Hash,
                RMediaDbId = item.RMediaDbId,
                Name = request.Name,
                Owner = request.AuthKey,
                StartTimer = request.TimerStart,
                EndTimer = request.TimerEnd,
                MovieDuration = request.MovieDuration,
            };
            scene.ThumbnailHash = "scene-thumb-" + scene.Id;
            if (!string.IsNullOrEmpty(request.ThumbnailBytesInBase64))
                _state.Blobs[scene.ThumbnailHash] = request.ThumbnailBytesInBase64;
            _state.FavouriteScenes.Add(scene);
            return Ok(new CreateFavouriteSceneResult { FavouriteSceneId = scene.Id, ThumbnailHash = scene.ThumbnailHash });
        }

        /// <summary>Makes a community scene of the movie the account's own, under the name given.</summary>
        public AssociateFavouriteSceneResult AssociateFavouriteScene(AssociateFavouriteSceneRequest request)
        {
            var scene = _state.FavouriteScenes.FirstOrDefault(s => s.Id == request.SceneId && s.MovieHash == request.MovieHash && s.Owner != request.AuthKey);
            if (scene == null)
                return Fail<AssociateFavouriteSceneResult>(ErrorCode.NotFound);
            if (string.IsNullOrWhiteSpace(request.SceneName))
                return Fail<AssociateFavouriteSceneResult>(ErrorCode.MissingParameter);
            scene.Owner = request.AuthKey;
            scene.Name = request.SceneName;
            return Ok(new AssociateFavouriteSceneResult());
        }

        public RenameFavouriteSceneResult RenameFavouriteScene(RenameFavouriteSceneRequest request)
        {
            var scene = OwnScene(request.AuthKey, request.SceneId);
            if (scene == null)
                return Fail<RenameFavouriteSceneResult>(ErrorCode.NotFound);
            if (string.IsNullOrWhiteSpace(request.SceneName))
                return Fail<RenameFavouriteSceneResult>(ErrorCode.MissingParameter);
            scene.Name = request.SceneName;
            return Ok(new RenameFavouriteSceneResult());
        }

        public DeleteFavouriteSceneResult DeleteFavouriteScene(DeleteFavouriteSceneRequest request)
        {
            var scene = OwnScene(request.AuthKey, request.SceneId);
            if (scene == null)
                return Fail<DeleteFavouriteSceneResult>(ErrorCode.NotFound);
            _state.FavouriteScenes.Remove(scene);
            return Ok(new DeleteFavouriteSceneResult());
        }

        public GetMoviesWithFavouriteScenesFromUserResult GetMoviesWithFavouriteScenesFromUser(GetMoviesWithFavouriteScenesFromUserRequest request)
        {
            return Ok(new GetMoviesWithFavouriteScenesFromUserResult { RMediaDBIdsWithRuntime = ScenesMovies(_state.FavouriteScenes.Where(s => s.Owner == request.AuthKey)) });
        }

        public GetMoviesWithFavouriteScenesResult GetMoviesWithFavouriteScenes(GetMoviesWithFavouriteScenesRequest request)
        {
            return Ok(new GetMoviesWithFavouriteScenesResult { RMediaDBIdsWithRuntime = ScenesMovies(_state.FavouriteScenes) });
        }

        /// <summary>A scene's thumbnail as raw picture bytes.</summary>
        public object GetFavouriteSceneThumbnail(GetFavouriteSceneThumbnailRequest request)
        {
            if (request.ThumbnailHash == null || !_state.Blobs.TryGetValue(request.ThumbnailHash, out var base64))
                return Fail<ErrorCodeResult>(ErrorCode.NotFound);
            return Convert.FromBase64String(base64);
        }
    }
}
