/*
 * Wraps the application's server API calls as static Unity coroutines. Most methods build one
 * request object from their arguments and from shared business configuration. They hand it to the
 * inherited Get together with an endpoint URL, a result callback and sometimes a timeout, and the
 * caller runs the returned enumerator as a nested coroutine. The URL normally comes from the Api
 * property, which is built from the configured IP and port. IsAlive, the second GetMedia and
 * GetCodecRipAudio build the URL from explicit arguments using the same cloud-or-local port rule.
 * GetPicture does not call Get; it routes downloads through PictureDownloadManager and chooses
 * between a CDN and the server. Many methods that change library content also send the active menu
 * GUIDs read from MenuManagerComponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.StatusMessage;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// A static-only gateway: Get, ApiKey, ApiCloudFormat and ApiLocalFormat are not declared here,
    /// so they come through AbstractVelmeLin, and each method below is a thin adapter onto Get.
    /// </summary>
    internal class VelmeLin : AbstractVelmeLin
    {
        /// <summary>
        /// Private and empty, so no instance can be created from outside the class; every entry
        /// point is a static member.
        /// </summary>
        private VelmeLin() { }
        /// <summary>
        /// The base URL of the configured server. It is recomputed on every read, so a change to
        /// the configured IP or port applies to the next request built. It is null until an IP is
        /// set and the port is non-zero, and the methods below pass it to Get without checking it
        /// first.
        /// </summary>
        public static string Api
        {
            get
            {
                if (RvolutionBusiness.Configuration.Ip == null || RvolutionBusiness.Configuration.Port == 0)
                {
                    return null;
                }
                else
                {
                    // The cloud server is recognised only by its port. A port equal to
                    // CloudServerPort selects ApiCloudFormat; any other non-zero port selects
                    // ApiLocalFormat. Both formats receive the IP first and the port second.
                    if (RvolutionBusiness.Configuration.Port == RvolutionBusiness.CloudServerPort)
                    {
                        return string.Format(ApiCloudFormat, RvolutionBusiness.Configuration.Ip, RvolutionBusiness.Configuration.Port);
                    }
                    return string.Format(ApiLocalFormat, RvolutionBusiness.Configuration.Ip, RvolutionBusiness.Configuration.Port);
                }
            }
        }

        /// <summary>
        /// Because this method contains yield, none of the request values (device details, version,
        /// internet state) are read until the coroutine is first advanced, not when Auth is called.
        /// Offline is the inverse of the internet-active flag, and the timeout argument is 120
        /// instead of Get's default.
        /// </summary>
        public static IEnumerator Auth(string email, string password, Action<Rvolution.Api.Common.Results.AuthResult> onAuth)
        {
            yield return Get(Api, new AuthRequest() { Email = email, Password = password, Version = UnityVersion.Version, DeviceId = RvolutionBusiness.Instance.Configuration.DeviceId, DeviceFamily = DeviceHelper.Instance.DeviceFamily, DeviceType = DeviceHelper.Instance.DeviceType, OSVersion = DeviceHelper.Instance.OsVersion, ApplicationName = Application.productName, Offline = !NoInternetWarnerComponent.Instance.IsInternetActive }, onAuth, 120);
        }

        /// <summary>
        /// Lists every group linked to the movie id. GetAllActivatedGroups below sends the same id
        /// and differs only in its request type.
        /// </summary>
        public static IEnumerator GetAllGroups(Guid movieGuid, Action<AllGroupResult> onUpdate)
        {
            yield return Get(Api, new AllGroupRequest() { Id = movieGuid }, onUpdate);
        }

        public static IEnumerator GetAllActivatedGroups(Guid movieGuid, Action<AllGroupResult> onUpdate)
        {
            yield return Get(Api, new AllActivatedGroupRequest() { Id = movieGuid }, onUpdate);
        }

        /// <summary>
        /// This single-item change goes through PutGroupRequest: the media id becomes a one-element
        /// ItemsToAdd array and ItemsToRemove is null. The active menu GUIDs are attached. The
        /// Guid[] overload further down uses a separate Multiple* request instead.
        /// </summary>
        public static IEnumerator AddToGroup(Guid groupid, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            yield return Get(Api, new PutGroupRequest() { Id = groupid, ItemsToAdd = new[] { mediaId }, ItemsToRemove = null, CurrentActiveMenusGuids = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onUpdate);
        }

        /// <summary>
        /// The mirror of the single-item AddToGroup: the id goes into ItemsToRemove and ItemsToAdd
        /// is null.
        /// </summary>
        public static IEnumerator RemoveFromGroup(Guid groupid, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            yield return Get(Api, new PutGroupRequest() { Id = groupid, ItemsToRemove = new[] { mediaId }, ItemsToAdd = null, CurrentActiveMenusGuids = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onUpdate);
        }

        /// <summary>
        /// Renames only. ItemsToAdd and ItemsToRemove are not assigned, so they keep the request
        /// type's defaults, and the change is carried by Id and Title.
        /// </summary>
        public static IEnumerator UpdateGroup(Guid groupid, string groupname, Action<PutGroupResult> onUpdate)
        {
            yield return Get(Api, new PutGroupRequest() { Id = groupid, Title = groupname, CurrentActiveMenusGuids = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onUpdate);
        }
        
        /// <summary>
        /// A null Id marks the group as new, so the server receives the title and the first member
        /// in one request rather than a create followed by an add.
        /// </summary>
        public static IEnumerator CreateGroup(string groupname, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            yield return Get(Api, new PutGroupRequest() { Title = groupname, Id = null, ItemsToAdd = new[] { mediaId }, ItemsToRemove = null, CurrentActiveMenusGuids = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onUpdate);
        }

        public static IEnumerator GetSagaName(Guid itemId, Action<SagaNameResult> onUpdate)
        {
            yield return Get(Api, new SagaNameRequest() { ItemId = itemId }, onUpdate);
        }

        /// <summary>
        /// The configured account email is sent with the migration flag. A timeout argument of 300
        /// is used, the same as the other long-running calls below.
        /// </summary>
        public static IEnumerator CheckDatabase(bool forceMigration, Action<CheckDatabaseResult> onCheckDatabase)
        {
            yield return Get(Api, new CheckDatabaseRequest() { Email = RvolutionBusiness.Configuration.Email, ForceMigration = forceMigration }, onCheckDatabase, 300);
        }

        /// <summary>
        /// The update channel is read from the configuration. This call passes 300 followed by two
        /// false flags; GetState, DownloadVersion and the credential, share and mount calls pass
        /// the same flag pair with a timeout of 20.
        /// </summary>
        public static IEnumerator CheckVersion(Action<CheckVersionResult> onCheckVersion)
        {
            yield return Get(Api, new CheckVersionRequest() { Channel = RvolutionBusiness.Instance.Configuration.VersionChannel }, onCheckVersion, 300, false, false);
        }

        /// <summary>
        /// Creates a database under the given alias for the configured email, tagged with the last
        /// culture used. The timeout argument is 60.
        /// </summary>
        public static IEnumerator InitDatabase(string alias, Action<InitDatabaseResult> onInited)
        {
            yield return Get(Api, new InitDatabaseRequest() { Alias = alias, Email = RvolutionBusiness.Configuration.Email, Language = RvolutionBusiness.Configuration.LastCultureUsed }, onInited, 60);
        }

        /// <summary>
        /// The request carries no fields of its own; the timeout argument is 300.
        /// </summary>
        public static IEnumerator SendCollectionCsv(Action<SendCsvCollectionResult> onResult)
        {
            yield return Get(Api, new SendCsvCollectionRequest(), onResult, 300);
        }

        /// <summary>
        /// The device name sent is a fixed literal, not a configuration value. The timeout argument
        /// is 120.
        /// </summary>
        public static IEnumerator GetSettings(Action<SettingsResult> onSettings)
        {
            yield return Get(Api, new SettingsRequest() { Device = "ValvatroPlayer" }, onSettings, 120);
        }

        /// <summary>
        /// A null collection falls back to the current business collection. The parameterless
        /// overload below passes null, so it always asks for the tasks of the active collection.
        /// </summary>
        public static IEnumerator GetTaskList(string collection, Action<TaskListResult> taskListResult)
        {
            yield return Get(Api, new TaskListRequest() { Collection = collection ?? RvolutionBusiness.Collection }, taskListResult);
        }

        /// <summary>
        /// The inner coroutine is yielded, so it runs nested inside this one rather than being
        /// returned directly.
        /// </summary>
        public static IEnumerator GetTaskList(Action<TaskListResult> taskListResult)
        {
            yield return GetTaskList(null, taskListResult);
        }

        /// <summary>
        /// This method has no yield, so it is not an iterator. Api, the request object and the
        /// cache flag are all evaluated at call time, and Get's enumerator is returned as is. Every
        /// other method that uses plain return behaves the same way. useCache follows
        /// PutRequestResultsInCache.
        /// </summary>
        public static IEnumerator GetMenuMultipleSelection(Guid menuId, MenuTypeMultipleSelection type, ItemType videoType, bool isParentalControlActive, Action<MenuMultipleSelectionResult> onMenu)
        {
            return Get(Api, new MenuMultipleSelectionRequest() { Type = type, ById = menuId, VideoType = videoType, IsParentalControlActive = isParentalControlActive }, onMenu, 120, useCache: RvolutionBusiness.PutRequestResultsInCache);
        }

        /// <summary>
        /// The array overload sends all item ids in one MultipleAddToGroupRequest, while the
        /// single-id overload above uses PutGroupRequest. The category, children and seen-state
        /// variants below follow the same one-request-per-batch pattern.
        /// </summary>
        public static IEnumerator AddToGroup(Guid groupId, Guid[] itemsId, Action<MultipleAddToGroupResult> onResult)
        {
            return Get(Api, new MultipleAddToGroupRequest() { GroupId = groupId, ItemIds = itemsId }, onResult);
        }

        public static IEnumerator RemoveFromGroup(Guid groupId, Guid[] itemsId, Action<MultipleRemoveFromGroupResult> onResult)
        {
            return Get(Api, new MultipleRemoveFromGroupRequest() { GroupId = groupId, ItemIds = itemsId }, onResult);
        }

        public static IEnumerator AddToCategory(Guid categoryId, Guid[] itemsId, Action<MultipleAddToCategoryResult> onResult)
        {
            return Get(Api, new MultipleAddToCategoryRequest() { CategoryId = categoryId, ItemIds = itemsId }, onResult);
        }

        public static IEnumerator RemoveFromCategory(Guid categoryId, Guid[] itemsId, Action<MultipleRemoveFromCategoryResult> onResult)
        {
            return Get(Api, new MultipleRemoveFromCategoryRequest() { CategoryId = categoryId, ItemIds = itemsId }, onResult);
        }
        
        public static IEnumerator AddForChildren(Guid[] itemsId, Action<MultipleAddForChildrenResult> onResult)
        {
            return Get(Api, new MultipleAddForChildrenRequest() { ItemIds = itemsId }, onResult);
        }

        public static IEnumerator RemoveForChildren(Guid[] itemsId, Action<MultipleRemoveForChildrenResult> onResult)
        {
            return Get(Api, new MultipleRemoveForChildrenRequest() { ItemIds = itemsId }, onResult);
        }

        /// <summary>
        /// This and SetStateAsSeen take only item ids. The recursive, single-item state change is
        /// ChangeState further down.
        /// </summary>
        public static IEnumerator SetStateAsUnseen(Guid[] itemsId, Action<MultipleSetStateAsUnseenResult> onResult)
        {
            return Get(Api, new MultipleSetStateAsUnseenRequest() { ItemIds = itemsId }, onResult);
        }

        public static IEnumerator SetStateAsSeen(Guid[] itemsId, Action<MultipleSetStateAsSeenResult> onResult)
        {
            return Get(Api, new MultipleSetStateAsSeenRequest() { ItemIds = itemsId }, onResult);
        }

        /// <summary>
        /// The lookup is by menu id, with a timeout argument of 120, and useCache follows
        /// PutRequestResultsInCache, the same as GetMenuMultipleSelection.
        /// </summary>
        public static IEnumerator GetMenu(Guid menuId, MenuType type, bool isParentalControlActive, Action<MenuResult> onMenu = null)
        {
            return Get(Api, new MenuRequest() { Type = type, ById = menuId, IsParentalControlActive = isParentalControlActive }, onMenu, 120, useCache: RvolutionBusiness.PutRequestResultsInCache);
        }

        /// <summary>
        /// Sends the enum's ToString text as ByName. Unlike the id overload, it leaves the timeout
        /// and useCache at Get's defaults.
        /// </summary>
        public static IEnumerator GetMenu(MenuName menuName, MenuType type, bool isParentalControlActive, Action<MenuResult> onMenu = null, bool isStreamFilter = false)
        {
            return Get(Api, new MenuRequest() { Type = type, ByName = menuName.ToString(), IsParentalControlActive = isParentalControlActive }, onMenu);
        }

        /// <summary>
        /// The lookup is by letter name. This overload yields, so the request is built when the
        /// coroutine first runs, unlike the two overloads above.
        /// </summary>
        public static IEnumerator GetMenu(string letterName, MenuType type, bool isParentalControlActive, Action<MenuResult> onMenu = null)
        {
            yield return Get(Api, new MenuRequest() { Type = type, LetterName = letterName, IsParentalControlActive = isParentalControlActive }, onMenu);
        }

        public static IEnumerator GetMenusSortAndFilters(Action<GetMenusSortAndFiltersResult> onMenusSortAndFilters)
        {
            yield return Get(Api, new GetMenusSortAndFiltersRequest(), onMenusSortAndFilters);
        }

        /// <summary>
        /// The callback defaults to null, and that null is passed on to Get unchanged.
        /// </summary>
        public static IEnumerator SetMenuSortAndFilters(MenuName menuName, MenuSortAndFilters menuSortAndFilters, Action<SetMenuSortAndFiltersResult> onSetMenusSortAndFilters = null)
        {
            yield return Get(Api, new SetMenuSortAndFiltersRequest() { MenuName = menuName, MenuSortAndFilters = menuSortAndFilters }, onSetMenusSortAndFilters);
        }

        public static IEnumerator ResetMenusSortAndFilters(Action<ErrorCodeResult> result)
        {
            yield return Get(Api, new ResetMenusSortAndFiltersRequest(), result);
        }

        /// <summary>
        /// Fetches a media item from the configured server; the session fields are not set here.
        /// </summary>
        public static IEnumerator GetMedia(Guid mediaId, Action<MediaResult> onMedia)
        {
            return Get(Api, new MediaRequest { Id = mediaId }, onMedia);
        }

        /// <summary>
        /// Targets the server given by ip and port instead of the configured one, so it does not
        /// depend on Api or its null check. The port rule is the same as Api's. ApiKey, the
        /// supplied auth key and the collection are filled in here from the arguments rather than
        /// from the current session.
        /// </summary>
        public static IEnumerator GetMedia(string ip, int port, Guid authKey, string collection, Guid mediaId, Action<MediaResult> onMedia)
        {
            string apiUrl = null;
            if (port == RvolutionBusiness.CloudServerPort)
            {
                apiUrl = string.Format(ApiCloudFormat, ip, port);
            }
            else
            {
                apiUrl = string.Format(ApiLocalFormat, ip, port);
            }
            
            return Get(apiUrl, new MediaRequest { ApiKey = ApiKey, AuthKey = authKey, Id = mediaId, Collection = collection }, onMedia);
        }

        public static IEnumerator PutItem(PutItem putItem, PutVideo putVideo, Action<PutItemResult> onPutItem)
        {
            yield return Get(Api, new PutItemRequest { PutItem = putItem, PutVideo = putVideo }, onPutItem);
        }

        /// <summary>
        /// The title is derived from the path with PathHelper.GetFileNameWithoutExtension. The
        /// size, hash and technical info are sent as given, and the timeout argument is 60.
        /// </summary>
        public static IEnumerator CreateEmptyItem(string path, string hash, ItemType type, TechnicalInfo technicalInfo, long sizeInByte, Action<CreateEmptyResult> onCreateEmptyItem)
        {
            yield return Get(Api, new CreateEmptyRequest { Hash = hash, Path = path, Title = PathHelper.GetFileNameWithoutExtension(path), Type = ItemType.Unrecognized, TechnicalInformation = technicalInfo, FileSize = sizeInByte, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onCreateEmptyItem, 60);
        }

        public static IEnumerator CountScasMediaError(Action<CountMediaScasErrorResult> onCounted)
        {
            yield return Get(Api, new CountMediaScasErrorRequest(), onCounted);
        }

        public static IEnumerator ClearMediaScasError(Action<ErrorCodeResult> onClearFinished)
        {
            yield return Get(Api, new ClearMediaScasErrorRequest(), onClearFinished);
        }

        /// <summary>
        /// Skip and Take are passed through unchanged, which lets callers page through the error
        /// list.
        /// </summary>
        public static IEnumerator GetScasMediaErrorList(int skip, int take, Action<ScasMediaErrorListResult> onScasError)
        {
            yield return Get(Api, new ScasMediaErrorListRequest() { Skip = skip, Take = take }, onScasError);
        }

        /// <summary>
        /// The caller's list is placed on the request as is.
        /// </summary>
        public static IEnumerator RemoveListOfMediaScasError(System.Collections.Generic.List<MediaScas> mediaScas, Action<ErrorCodeResult> onRemoveMediaScasError)
        {
            yield return Get(Api, new RemoveListOfMediaScasErrorRequest() { MediaScas = mediaScas}, onRemoveMediaScasError);
        }

        /// <summary>
        /// Looks up the item's path and hash, keyed by both the id and the button type.
        /// </summary>
        public static IEnumerator GetPathMedia(Guid id, ButtonType button, Action<PathHashMediaResult> onPathMedia)
        {
            yield return Get(Api, new PathHashMediaRequest() { ButtonType = button, Id = id }, onPathMedia);
        }

        /// <summary>
        /// With createIfNotExist set, the request asks for the folder to be created when it is
        /// missing.
        /// </summary>
        public static IEnumerator GetStorageId(string path, bool createIfNotExist, Action<FolderInfoResult> onCompleted)
        {
            yield return Get(Api, new FolderInfoRequest() { Path = path, CreateIfNotExist = createIfNotExist }, onCompleted);
        }

        /// <summary>
        /// Uses a short timeout argument of 20 and the same two false flags as CheckVersion.
        /// </summary>
        public static IEnumerator GetState(Action<StateResult> onState)
        {
            yield return Get(Api, new StateRequest(), onState, 20, false, false);
        }

        /// <summary>
        /// Sends both the id and the title search keys; either may be null.
        /// </summary>
        public static IEnumerator ScrapSearch(string byId, string byTitle, ItemType type, Action<ScrapSearchResult> onSearchResult)
        {
            yield return Get(Api, new ScrapSearchRequest() { ById = byId, ByTitle = byTitle, ItemType = type }, onSearchResult);
        }

        public static IEnumerator Search(string value, Action<SearchResult> onSearchResult)
        {
            // The parental control flag is taken from the business state when the coroutine runs,
            // not passed in by the caller.
            yield return Get(Api, new SearchRequest() { Word = value, IsParentalControlActive = RvolutionBusiness.IsParentalControlActive }, onSearchResult);
        }

        /// <summary>
        /// Re-identifies a file against the chosen search entity. The active menus are attached,
        /// and the timeout argument is 120.
        /// </summary>
        public static IEnumerator RescrapVideo(string path, string hash, TechnicalInfo technicalInfo, SearchEntity entity, long size, ItemType mediaType, Action<RescrapVideoResult> onRescrapResult)
        {
            yield return Get(Api, new RescrapVideoRequest() { Hash = hash, Path = path, TechnicalInfo = technicalInfo, Item = entity, Size = size, Type = mediaType, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onRescrapResult, 120);
        }

        public static IEnumerator GetPicture(string hash, Business.Pictures.PictureTypeEnum type, int width, int height, bool forceCDN = false, bool showLoadingBar = false)
        {
            // targetPictureSize is the size actually requested from the CDN or the server. It
            // starts as the requested width and height.
            Vector2 targetPictureSize = new Vector2(width, height);

            // Only backgrounds are rescaled to the current render texture through
            // StageDirectorComponent, so for them the downloaded size can differ from the numbers
            // in the file name.
            if (type == Business.Pictures.PictureTypeEnum.Background)
            {
                Vector2Int pictureSize = new Vector2Int(width, height);
                targetPictureSize = StageDirectorComponent.AjustWidthHeightToCurrentRenderTextureSize(pictureSize, true);
            }
            
            // The local folder is chosen by the picture type's enum name through BusinessPath.
            string folderPath = BusinessPath.Instance.GetContextualPath(type.ToString());

            // The file name always uses the requested width and height, never targetPictureSize.
            // For example, hash "abc" at 300 by 450 becomes "abc_300x450.jpg".
            string fileName = string.Format("{0}_{1}x{2}.jpg", hash, width, height);
            string dest = Path.Combine(folderPath, fileName);
            
            // The CDN is tried for cloud sessions or when forceCDN is set. The method then
            // continues to the cache check below in either case, so the server download is the
            // fallback whenever that check still fails.
            if (RvolutionBusiness.Instance.IsRvolutionCloud || forceCDN)
            {
                string folderOptimizedName;
                switch (type)
                {
                    // Cover and Online pictures come from a size-specific folder: a 300 by 450
                    // target gives "pictures/300x450_100". Every other type uses its enum name in
                    // lower case.
                    case Pictures.PictureTypeEnum.Cover:
                    case Pictures.PictureTypeEnum.Online:
                        folderOptimizedName = string.Format("pictures/{0}x{1}_{2}", (int)targetPictureSize.x, (int)targetPictureSize.y, 100);
                        break;
                    default:
                        folderOptimizedName = type.ToString().ToLowerInvariant();
                        break;
                }

                // The CDN address is a fixed host followed by the folder name and the hash. It is
                // saved to the same dest file that the server fallback uses.
                string pictureFullName = string.Format("http://cdn.media-library.example/{0}/{1}", folderOptimizedName, hash);
                yield return Business.Pictures.PictureDownloadManager.Instance.AskDownloadFromUrl(pictureFullName, dest, showLoadingBar);
            }

            // The cache is checked with the requested width and height, but the server is asked
            // for targetPictureSize, cast to int.
            if (!RvolutionBusiness.Instance.IsPictureInCache(hash, type, width, height))
            {
                yield return Business.Pictures.PictureDownloadManager.Instance.AskDownloadFromRvolutionServer(hash, (int)targetPictureSize.x, (int)targetPictureSize.y, dest, showLoadingBar);
            }
        }

        /// <summary>
        /// A non-empty URL gets a timeout argument of 20. A null or empty URL, where the picture
        /// travels as BytesInBase64, gets 300.
        /// </summary>
        public static IEnumerator SetPicture(string url, string bytes, Guid id, PictureType pictureType, bool applyToChildren, Action<ChangePictureResult> errorCode)
        {
            int timeout = 20;
            if (string.IsNullOrEmpty(url))
            {
                timeout = 300;
            }
            yield return Get(Api, new ChangePictureRequest { ItemId = id, Url = url, BytesInBase64 = bytes, PictureType = pictureType, ApplyToChildren = applyToChildren, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, errorCode, timeout);
        }

        /// <summary>
        /// Sets the group's picture from the given item, with the active menus attached.
        /// </summary>
        public static IEnumerator SetGroupPicture(Guid groupId, Guid itemId, Action<SetGroupPictureResult> errorCode)
        {
            yield return Get(Api, new SetGroupPictureRequest() { GroupId = groupId, ItemId = itemId, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, errorCode);
        }

        public static IEnumerator SetGroupSaga(Guid groupId, Guid itemId, Action<ErrorCodeResult> errorCode)
        {
            yield return Get(Api, new SetGroupSagaRequest() { GroupId = groupId, ItemId = itemId }, errorCode);
        }
        
        /// <summary>
        /// Uses the Get overload that names the "Picture" endpoint and delivers raw bytes. It
        /// passes 120, false, true and showLoadingBar.
        /// </summary>
        public static IEnumerator GetPictureFromRvolutionServer(string hash, int width, int height, bool showLoadingBar, Action<byte[]> onPictureReceived)
        {
            yield return Get(Api, "Picture", new PictureRequest() { Hash = hash, Width = width, Height = height }, (data) =>
            {
                // A null reply and any reply shorter than 100 bytes are both reported as null. A
                // 64-byte reply reaches onPictureReceived as null, while a 5000-byte reply is
                // passed through unchanged.
                if (data == null)
                {
                    onPictureReceived(null);
                    return;
                }

                if (data.Length < 100)
                {
                    onPictureReceived(null);
                    return;
                }
                
                onPictureReceived(data);
            }, 120, false, true, showLoadingBar);
        }

        /// <summary>
        /// Sends the menus whose first pages should have their pictures preloaded.
        /// </summary>
        public static IEnumerator GetFirstPagesPictures(MenuToPreloadPicturesFrom[] menuToPreload, Action<FirstPagesPicturesResult> getFirstPagesButtonsResult)
        {
            yield return Get(Api, new FirstPagesPicturesRequest() { MenuToPreloadPicturesFrom = menuToPreload }, getFirstPagesButtonsResult);
        }

        public static IEnumerator ScanStreaming(Action<ErrorCodeResult> onScanCompleted)
        {
            yield return Get(Api, new ScanStreamingRequest(), onScanCompleted);
        }

        /// <summary>
        /// Checks any host given by ip and port with the same cloud-or-local rule as Api. It does
        /// not need the configured server and has no null or zero-port check.
        /// </summary>
        public static IEnumerator IsAlive(string ip, int port, Action<IsAliveResult> onIsAlive)
        {
            string apiUrl = null;
            if (port == RvolutionBusiness.CloudServerPort)
            {
                apiUrl = string.Format(ApiCloudFormat, ip, port);
            }
            else
            {
                apiUrl = string.Format(ApiLocalFormat, ip, port);
            }
            
            yield return Get(apiUrl, new IsAliveRequest(), onIsAlive);
        }

        /// <summary>
        /// Asks the server at ip:port which of the given rip codecs it has enabled.
        /// </summary>
        public static IEnumerator GetCodecRipAudio(Action<CodecRipAudioResult> onResult, List<string> codecs, string ip, int port)
        {
            // The same choice as Api, written as a conditional expression.
            var apiUrl = string.Format(port == RvolutionBusiness.CloudServerPort ? ApiCloudFormat : ApiLocalFormat, ip, port);
            yield return Get(apiUrl, new CodecRipAudioRequest { Codecs = codecs }, onResult);
        }

        /// <summary>
        /// Declared internal rather than public. Sends the id, the delete type and the active
        /// menus.
        /// </summary>
        internal static IEnumerator Delete(Guid id, DeleteType type, Action<DeleteItemResult> onDeleted)
        {
            yield return Get(Api, new DeleteItemRequest() { Id = id, Type = type, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onDeleted);
        }

        public static IEnumerator GetElementSubtitle(Guid itemId, ItemType itemType, Action<SubtitleResult> onElement)
        {
            yield return Get(Api, new SubtitleRequest { ItemId = itemId, ItemType = itemType }, onElement);
        }

        /// <summary>
        /// Languages is passed as a single string, exactly as the caller supplies it.
        /// </summary>
        public static IEnumerator SearchSubtitle(Guid itemId, ItemType itemType, string languages, Action<SearchSubtitlesResult> onChangeStateCompleted)
        {
            yield return Get(Api, new SearchSubtitlesRequest() { ItemId = itemId, ItemType = itemType, Languages = languages }, onChangeStateCompleted);
        }

        public static IEnumerator GetSubtitleDownloadLink(string subtitleId, Action<GetSubtitleDownloadLinkResult> onChangeStateCompleted)
        {
            yield return Get(Api, new GetSubtitleDownloadLinkRequest() { SubtitleId = subtitleId }, onChangeStateCompleted);
        }

        /// <summary>
        /// This call and GetAllMoviesHashPath below pass a timeout argument of 120 and no other
        /// fields.
        /// </summary>
        public static IEnumerator GetAllTvShowsHashPath(Action<GetAllPathHashTvShowsEpisodeResult> onGetCompleted)
        {
            yield return Get(Api, new GetAllPathHashTvShowsEpisodeRequest(), onGetCompleted, 120);
        }

        public static IEnumerator GetAllMoviesHashPath(Action<GetAllPathHashMoviesResult> onGetCompleted)
        {
            yield return Get(Api, new GetAllPathHashMoviesRequest(), onGetCompleted, 120);
        }

        /// <summary>
        /// Like the other demo trailer calls, this sets ApiKey, AuthKey and Collection explicitly
        /// from the business state.
        /// </summary>
        public static IEnumerator GetAllDemoTrailers(Action<GetAllDemoTrailersResult> onGetCompleted)
        {
            yield return Get(Api, new GetAllDemoTrailersRequest() { ApiKey = ApiKey, AuthKey = RvolutionBusiness.AuthKey, Collection = RvolutionBusiness.Collection }, onGetCompleted, 120);
        }

        /// <summary>
        /// Plain return, so the session values and the media id are captured when this method is
        /// called.
        /// </summary>
        public static IEnumerator GetDemoTrailersAssociatedToMedia(Guid mediaId, Action<GetDemoTrailersAssociatedToMediaResult> onGetCompleted)
        {
            return Get(Api, new GetDemoTrailersAssociatedToMediaRequest() { ApiKey = ApiKey, AuthKey = RvolutionBusiness.AuthKey, Collection = RvolutionBusiness.Collection, MediaId = mediaId }, onGetCompleted, 120);
        }

        /// <summary>
        /// Sends the paths to remove together with the active menus.
        /// </summary>
        public static IEnumerator RemoveMedias(string[] pathsList, Action<RemoveMediasResult> onRemoveCompleted)
        {
            yield return Get(Api, new RemoveMediasRequest() { PathArray = pathsList, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onRemoveCompleted);
        }

        public static IEnumerator DisableDemoTrailers(DemoTrailerModel[] demoTrailerToDisable, Action<DisableDemoTrailersResult> onDisableCompleted)
        {
            yield return Get(Api, new DisableDemoTrailersRequest() { ApiKey = ApiKey, AuthKey = RvolutionBusiness.AuthKey, Collection = RvolutionBusiness.Collection, DemoTrailersToDisable = demoTrailerToDisable }, onDisableCompleted);
        }

        /// <summary>
        /// mediaNumber is sent as PreviewTotalMedias alongside the pre-scanned entries.
        /// </summary>
        public static IEnumerator ScanMedias(NewMedia[] preScannedMedias, int mediaNumber, Action<ScanMediasResult> onScanCompleted)
        {
            yield return Get(Api, new ScanMediasRequest() { PreviewTotalMedias = mediaNumber, ScannedMedias = preScannedMedias }, onScanCompleted);
        }
    
        public static IEnumerator ScanDemoTrailers(NewDemoTrailer[] preScannedDemoTrailers, Action<ScanMediasResult> onScanCompleted)
        {
            yield return Get(Api, new ScanDemoTrailersRequest() { ApiKey = ApiKey, AuthKey = RvolutionBusiness.AuthKey, Collection = RvolutionBusiness.Collection, ScannedDemoTrailers = preScannedDemoTrailers }, onScanCompleted);
        }

        public static IEnumerator SearchPictures(Guid itemId, PictureType pictureType, Action<SearchPictureResult> onSearchPictureCompleted)
        {
            yield return Get(Api, new SearchPictureRequest() { ItemId = itemId, PictureType = pictureType }, onSearchPictureCompleted);
        }

        public static IEnumerator RemoveCollection(string collection, Action<ErrorCodeResult> onRemoveCollection)
        {
            yield return Get(Api, new RemoveCollectionRequest { Collection = collection }, onRemoveCollection);
        }

        public static IEnumerator RenameCollection(string collection, string newAlias, Action<ErrorCodeResult> onRenameCollection)
        {
            yield return Get(Api, new RenameCollectionRequest { Collection = collection, NewAlias = newAlias }, onRenameCollection);
        }

        public static IEnumerator ShareFolder(Folder folder, Action<ShareFolderResult> onGetFoldersCompleted)
        {
            yield return Get(Api, new ShareFolderRequest { Folder = folder }, onGetFoldersCompleted);
        }

        /// <summary>
        /// The password is passed as received into the Password field of the request.
        /// </summary>
        public static IEnumerator GetFolderRequest(string path, string username, string host, string domain, string encryptedPassword, Action<FoldersResult> onGetFoldersCompleted)
        {
            yield return Get(Api, new FoldersRequest { Path = path, User = username, Host = host, Domain = domain, Password = encryptedPassword }, onGetFoldersCompleted);
        }

        public static IEnumerator StartCollectionRequest(CollectionInfo collection, Action<ErrorCodeResult> onDownloadFromCloud)
        {
            yield return Get(Api, new StartCollectionFromCloudRequest() { Collection = collection }, onDownloadFromCloud);
        }

        public static IEnumerator GetFilesRequest(string path, string[] extensions, Action<FilesResult> onGetFoldersCompleted)
        {
            yield return Get(Api, new FilesRequest { Extentions = extensions, Path = path }, onGetFoldersCompleted);
        }

        /// <summary>
        /// Sends the whole current settings object from the business state. It passes a timeout
        /// argument of 20 and a single false flag.
        /// </summary>
        public static IEnumerator SaveSettings(Action<SettingsResult> onSetSettingsCompleted)
        {
            yield return Get(Api, new SetSettingsRequest { Settings = RvolutionBusiness.Settings }, onSetSettingsCompleted, 20, false);
        }

        /// <summary>
        /// Sends the edited media with the active menus attached.
        /// </summary>
        public static IEnumerator SaveEditMedia(Media media, Action<EditResult> onMedia)
        {
            yield return Get(Api, new EditRequest() { Media = media, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onMedia);
        }

        /// <summary>
        /// Replaces the item's category links with the given ids.
        /// </summary>
        public static IEnumerator SetAssociatedCategories(Guid itemId, Guid[] categories, Action<EditCategoryLinksResult> onResult)
        {
            yield return Get(Api, new EditCategoryLinksRequest() { ItemId = itemId, Categories = categories }, onResult);
        }

        public static IEnumerator GetCategories(Action<CategoriesResult> result)
        {
            yield return Get(Api, new CategoriesRequest(), result);
        }

        public static IEnumerator GetAssociatedCategories(Guid itemId, ItemType itemType, Action<ItemCategoriesResult> result)
        {
            yield return Get(Api, new ItemCategoriesRequest() { ItemId = itemId, Type = itemType }, result);
        }

        /// <summary>
        /// Sets ApiKey, AuthKey and Collection explicitly, like the other demo trailer calls.
        /// </summary>
        public static IEnumerator SaveAssociatedDemoTrailers(Guid id, DemoTrailerAssociation[] demoTrailersAssociated, Action<ErrorCodeResult> onResult)
        {
            yield return Get(Api, new SaveAssociatedDemoTrailersRequest() { ApiKey = ApiKey, AuthKey = RvolutionBusiness.AuthKey, Collection = RvolutionBusiness.Collection, MediaId = id, DemoTrailers = demoTrailersAssociated }, onResult);
        }

        /// <summary>
        /// Chooses the variant from the configuration's offline flag when the coroutine runs, then
        /// runs it nested.
        /// </summary>
        public static IEnumerator GetModules(ModuleRequestSubSet moduleRequestSubSet, Action<ModulesResult> result)
        {
            if (RvolutionBusiness.Instance.Configuration.IsOffline)
            {
                yield return GetModulesForOfflineMode(moduleRequestSubSet, result);
            }
            else
            {
                yield return GetModulesForOnlineMode(moduleRequestSubSet, result);
            }
        }

        /// <summary>
        /// The online variant turns search and favourite scenes on, and the offline variant below
        /// turns both off. Both variants send IsModePlayer as false and a timeout argument of 300.
        /// </summary>
        public static IEnumerator GetModulesForOnlineMode(ModuleRequestSubSet moduleRequestSubSet, Action<ModulesResult> result)
        {
            bool isModePlayer = false;
            const bool isFavouriteScenesAvailable = true;
            yield return Get(Api, new ModulesRequest() { ModuleRequestSubSet = moduleRequestSubSet, IsSearchEnabled = true, IsModePlayer = isModePlayer, IsFavouriteScenesAvailable = isFavouriteScenesAvailable }, result, 300);
        }

        public static IEnumerator GetModulesForOfflineMode(ModuleRequestSubSet moduleRequestSubSet, Action<ModulesResult> result)
        {
            bool isModePlayer = false;
            yield return Get(Api, new ModulesRequest() { ModuleRequestSubSet = moduleRequestSubSet, IsSearchEnabled = false, IsModePlayer = isModePlayer, IsFavouriteScenesAvailable = false }, result, 300);
        }

        /// <summary>
        /// The disabled argument is passed as ActivationStatus.
        /// </summary>
        public static IEnumerator SetModule(Guid targetId, bool disabled, Action<SetModuleResult> result)
        {
            yield return Get(Api, new SetModuleRequest() { ModuleId = targetId, ActivationStatus = disabled }, result);
        }

        public static IEnumerator ResetModules(Action<ResetModulesResult> result)
        {
            yield return Get(Api, new ResetModulesRequest(), result);
        }

        public static IEnumerator GetShowcaseModule(Action<ModuleShowcaseResult> result)
        {
            yield return Get(Api, new ModuleShowcaseRequest(), result, 300);
        }

        public static IEnumerator SetModuleAsShowcase(Guid targetId, Action<SetModuleAsShowcaseResult> result)
        {
            yield return Get(Api, new SetModuleAsShowcaseRequest() { ModuleId = targetId }, result);
        }

        /// <summary>
        /// The dictionary maps module ids to positions and is sent as is.
        /// </summary>
        public static IEnumerator UpdateModulesPositions(Dictionary<Guid, int> positions, Action<ModulesPositionsResult> result)
        {
            yield return Get(Api, new ModulesPositionsRequest() { Positions = positions }, result);
        }

        /// <summary>
        /// recursive is forwarded as the request's Recursive flag, and the active menus are
        /// attached.
        /// </summary>
        public static IEnumerator ChangeState(Guid itemId, SeenState newState, bool recursive, Action<SetSeenStateResult> onChangeStateCompleted)
        {
            yield return Get(Api, new SetSeenStateRequest() { ItemId = itemId, State = newState, Recursive = recursive, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onChangeStateCompleted);
        }

        public static IEnumerator UpdateAllowForChildrenValue(Guid itemId, bool isAllowed, Action<SetAllowedForChildrenResult> onChangeStateCompleted)
        {
            yield return Get(Api, new SetAllowedForChildrenRequest() { ItemId = itemId, AllowedForChildren = isAllowed, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onChangeStateCompleted);
        }

        public static IEnumerator UpdateIsAnimatedBackgroundEnabledValue(Guid itemId, bool isEnabled, Action<SetIsAnimatedBackgroundEnabledResult> onChangeStateCompleted)
        {
            yield return Get(Api, new SetIsAnimatedBackgroundEnabledRequest() { ItemId = itemId, EnableAnimatedBackground = isEnabled }, onChangeStateCompleted);
        }

        /// <summary>
        /// The scraper id, title and year are sent for the show, with the active menus attached and
        /// a timeout argument of 120.
        /// </summary>
        public static IEnumerator RescrapTvShow(string year, string newtitle, Guid tvShowId, string scraperId, Action<RescrapTvShowResult> errorCodeAction)
        {
            yield return Get(Api, new RescrapTvShowRequest { Id = scraperId, Title = newtitle, TvShowId = tvShowId, Year = year, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, errorCodeAction, 120);
        }

        public static IEnumerator SaveUserTechnicalInformation(Guid id, TechnicalInfo technical, Action<SaveUserTechnicalInformationResult> onResult)
        {
            yield return Get(Api, new SaveUserTechnicalInformationRequest() { Id = id, TechnicalInfo = technical }, onResult);
        }

        public static IEnumerator OverrideTechnicalInformationWithMediaInfo(Guid id, TechnicalInfo technical, Action<OverrideTechnicalInformationResult> onResult)
        {
            yield return Get(Api, new OverrideTechnicalInformationRequest() { Id = id, TechnicalInfo = technical }, onResult);
        }

        public static IEnumerator GetBestTechnicalInfoFromVideoId(Guid videoId, Action<GetBestTechnicalInformationFromVideoIdResult> onResult)
        {
            yield return Get(Api, new GetBestTechnicalInformationFromVideoIdRequest() { VideoId = videoId }, onResult);
        }

        /// <summary>
        /// Uses the same configured channel as CheckVersion, but with a timeout argument of 20.
        /// </summary>
        public static IEnumerator DownloadVersion(Action<DownloadVersionResult> downloadVersionResult)
        {
            yield return Get(Api, new DownloadVersionRequest() { Channel = RvolutionBusiness.Instance.Configuration.VersionChannel }, downloadVersionResult, 20, false, false);
        }

        /// <summary>
        /// This call, GetSharedFolders and ServerMountRequest each pass credentials as received,
        /// with a timeout argument of 20 and two false flags.
        /// </summary>
        public static IEnumerator TestCredentialRequest(FolderInfo folder, string username, string password, Action<TestCredentialResult> onResult)
        {
            yield return Get(Api, new TestCredentialRequest { FolderInfo = folder, Username = username, Password = password }, onResult, 20, false, false);
        }

        public static IEnumerator GetSharedFolders(string path, string username, string password, string workgroup, Action<SharedFoldersResult> onResult)
        {
            yield return Get(Api, new SharedFoldersRequest { Path = path, Username = username, Password = password, Workgroup = workgroup }, onResult, 20, false, false);
        }

        public static IEnumerator ServerMountRequest(string host, string path, string username, string password, Action<ServerMountResult> onResult)
        {
            yield return Get(Api, new ServerMountRequest() { Host = host, Path = path, UserName = username, Password = password }, onResult, 20, false, false);
        }

        public static IEnumerator GetIdsFromItemId(Guid itemId, ItemType itemType, Action<GetIdsFromItemIdResult> ongetIdsFromItemIdResult)
        {
            yield return Get(Api, new GetIdsFromItemIdRequest() { ItemId = itemId, ItemType = itemType }, ongetIdsFromItemIdResult);
        }

        /// <summary>
        /// Starts the server task named by the enum.
        /// </summary>
        public static IEnumerator StartTask(TaskType taskType, Action<StartTaskResult> onStartTaskCompleted)
        {
            yield return Get(Api, new StartTaskRequest() { TaskType = taskType }, onStartTaskCompleted);
        }

        /// <summary>
        /// Only the exact empty string is caught here. A null name is sent on to the server.
        /// </summary>
        public static IEnumerator CreateCustomCategory(string newCategoryName, string newIconHashCategory, Action<CreateCategoryResult> onResult)
        {
            if (newCategoryName == "")
            {
                // On this path the error is shown through NotificatorComponent, and onResult is
                // never invoked.
                NotificatorComponent.Instance.Show("CustomCategory.NameEmpty", NotificationType.Error);
                yield return null;
            }
            else
            {
                yield return Get(Api, new CreateCategoryRequest() { NameCategory = newCategoryName, IconHashCategory = newIconHashCategory }, onResult);
            }
        }

        public static IEnumerator EditCustomCategory(Guid categoryId, string newCategoryName, string newIconHashCategory, string newKeywordsCategory, Action<EditCategoryResult> onResult)
        {
            yield return Get(Api, new EditCategoryRequest() { NewCategoryName = newCategoryName, NewCategoryIcon = newIconHashCategory, CategoryId = categoryId }, onResult);
        }

        public static IEnumerator DeleteCategory(Guid categoryId, Action<DeleteCategoryResult> onResult)
        {
            yield return Get(Api, new DeleteCategoryRequest() { CategoryId = categoryId }, onResult);
        }

        public static IEnumerator ResetCategories(Action<ResetCategoryResult> onResult)
        {
            yield return Get(Api, new ResetCategoryRequest(), onResult);
        }

        /// <summary>
        /// The moved categories are sent in one batch as ListCategoryMoved.
        /// </summary>
        public static IEnumerator MoveCategories(MoveCategory[] categoryList, Action<MoveCategoryResult> onResult)
        {
            yield return Get(Api, new MoveCategoryRequest() { ListCategoryMoved = categoryList }, onResult);
        }

        /// <summary>
        /// Pages the media list from startIndex.
        /// </summary>
        public static IEnumerator MediasList(int startIndex, Action<MediaListResult> onResult)
        {
            yield return Get(Api, new MediaListRequest() { StartIndex = startIndex }, onResult);
        }

        public static IEnumerator GetDefaultExcludeArticle(Action<DefaultExcludeArticleResult> onResult)
        {
            yield return Get(Api, new DefaultExcludeArticleRequest(), onResult);
        }

        public static IEnumerator GetNextEpisode(Action<NextEpisodeResult> onGettingNextEpisode, Guid currentEpisode)
        {
            yield return Get(Api, new NextEpisodeRequest { CurentEpisodeId = currentEpisode }, onGettingNextEpisode);
        }

        public static IEnumerator DeleteItemFromNextModule(Guid itemId, Action<DeleteItemFromNextModuleResult> onResult)
        {
            yield return Get(Api, new DeleteItemFromNextModuleRequest { Id = itemId }, onResult);
        }

        /// <summary>
        /// Uses a fixed timeout argument of 300 for the base64 soundtrack upload, with the active
        /// menus attached.
        /// </summary>
        public static IEnumerator AddSoundtrackToItem(Guid buttonGuid, ButtonType buttonType, string soundtrackBytes, string comment, Action<AddSoundtrackToItemResult> errorCode)
        {
            int timeout = 300;
            yield return Get(Api, new AddSoundtrackToItemRequest { ButtonGuid = buttonGuid, ButtonType = buttonType, BytesInBase64 = soundtrackBytes, Comment = comment, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, errorCode, timeout);
        }

        /// <summary>
        /// isDefaultSoundtrack is forwarded with the soundtrack id.
        /// </summary>
        public static IEnumerator GetSoundtrack(string soundtrackId, bool isDefaultSoundtrack, Action<GetSoundtrackResult> onResult)
        {
            yield return Get(Api, new GetSoundtrackRequest { SoundtrackId = soundtrackId, IsDefaultSoundtrack = isDefaultSoundtrack }, onResult);          
        }

        public static IEnumerator GetUpdatedSoundtrack(Guid buttonGuid, Action<GetUpdatedSoundtrackResult> onResult) 
        {
            yield return Get(Api, new GetUpdatedSoundtrackRequest { ButtonGuid = buttonGuid, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid()}, onResult);
        }

        public static IEnumerator DeletePersonalSoundtrack(Guid itemId, string personalSoundtrackId, Action<DeletePersonalSoundtrackResult> onResult)
        {
            yield return Get(Api, new DeletePersonalSoundtrackRequest { ButtonId = itemId, SoundtrackId = personalSoundtrackId, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onResult);
        }

        public static IEnumerator GetCollectionStats(Action<GetStatisticsCollectionResult> onResult)
        {
            yield return Get(Api, new GetStatisticsCollectionRequest(), onResult);
        }

        public static IEnumerator RescrapToEmptyItem(string path, string hash, ItemType type, long size, Action<RescrapToEmptyResult> onRescrapToEmptyItem)
        {
            yield return Get(Api, new RescrapToEmptyRequest() { Hash = hash, Path = path, Title = PathHelper.GetFileNameWithoutExtension(path), Type = type, FileSize = size, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onRescrapToEmptyItem, 60);
        }

        public static IEnumerator GetTVShowSeasonsAndEpisodes(string scrapperId,Action<TVShowEpisodesResult> onResult)
        {
            // The language is the culture name cut at the first '-': "fr-FR" sends "fr", and a
            // name without a dash, such as "en", is sent whole.
            yield return Get(Api, new TVShowEpisodesRequest() { ScrapperId = scrapperId, Language = RvolutionBusiness.Instance.Configuration.LastCultureUsed.Split('-')[0] }, onResult);
        }

        public static IEnumerator CancelScasTask(Action<CancelScasTaskResult> onResult = null)
        {
            yield return Get(Api, new CancelScasTaskRequest(), onResult);
        }

        /// <summary>
        /// Only the item id and the status array are placed on the request.
        /// </summary>
        public static IEnumerator SaveYoutubeSearch(Guid authkey, Guid itemId, YoutubeVideoStatus[] status, Action<SaveYoutubeSearchResult> onCompleted)
        {
            yield return Get(Api, new SaveYoutubeSearchRequest () { ItemId = itemId, Status = status}, onCompleted);
        }

        public static IEnumerator GetTitleByItemId(Guid authkey, Guid itemId, string cultureName, Action<TitleByItemIdResult> onCompleted)
        {
            yield return Get(Api, new TitleByItemIdRequest() { ItemId = itemId, CultureName = cultureName }, onCompleted); 
        }

        public static IEnumerator YoutubeStartSearchRequest(Guid authkey, Guid itemId, string language, Action<YoutubeStartSearchResult> onCompleted)
        {
            yield return Get(Api, new YoutubeStartSearchRequest() { ItemId = itemId, Language = language }, onCompleted);
        }

        public static IEnumerator GetAnimatedBackground(string animatedBackgroundId, Guid buttonGuid, Action<GetAnimatedBackgroundResult> onCompleted)
        {
            // Fetching an animated background uses a timeout argument of 120, unlike the info call
            // below, which uses Get's default.
            int timeout = 120;
            yield return Get(Api, new GetAnimatedBackgroundRequest() { AnimatedBackgroundId = animatedBackgroundId, ButtonGuid = buttonGuid }, onCompleted, timeout);
        }

        public static IEnumerator GetAnimatedBackgroundInfo(Guid buttonGuid, Action<GetAnimatedBackgroundInfoResult> onCompleted)
        {
            yield return Get(Api, new GetAnimatedBackgroundInfoRequest() { ButtonGuid = buttonGuid }, onCompleted);
        }
        
        /// <summary>
        /// The person's name, language and role are forwarded unchanged.
        /// </summary>
        public static IEnumerator GetPersonFilmography(string personName, string language, PersonRole personRole, Action<GetPersonFilmographyResult> onCompleted)
        {
            yield return Get(Api, new GetPersonFilmographyRequest() { PersonName = personName, Language = language, PersonRole = personRole }, onCompleted);
        }
                
        public static IEnumerator CleanDatabase(Action<CleanDatabaseResult> onCompleted)
        {
            yield return Get(Api, new CleanDatabaseRequest(), onCompleted);
        }

        /// <summary>
        /// Plain return, so the active menus are read when this method is called rather than when
        /// the coroutine runs.
        /// </summary>
        public static IEnumerator AddExternalSubtitle(Guid mediaId, string subtitleChosen, Action<AddExternalSubtitleResult> onAddExternalSubtitle)
        {
            return Get(Api, new AddExternalSubtitleRequest() { MediaId = mediaId, SubtitleChosen = subtitleChosen, CurrentActiveMenus = MenuManagerComponent.Instance.GetActiveMenusGuid() }, onAddExternalSubtitle);
        }

        /// <summary>
        /// Sends the old and new video paths as given, with plain return.
        /// </summary>
        public static IEnumerator ChangeVideoPath(string oldVideoPath, string newVideoPath, Action<ChangeVideoPathResult> onCompleted)
        {
            return Get(Api, new ChangeVideoPathRequest() {  OldVideoPath = oldVideoPath, NewVideoPath = newVideoPath }, onCompleted);
        }

        public static IEnumerator CategoryToVideoTypeToggle(Guid categoryId, Action<CategoryToVideoTypeToggleResult> onCompleted)
        {
            yield return Get(Api, new CategoryToVideoTypeToggleRequest() { CategoryId = categoryId }, onCompleted);
        }

        public static IEnumerator SetTrialMode(bool trialMode, Action<ErrorCodeResult> onCompleted)
        {
            return Get(Api, new SetTrialModeRequest() { TrialMode = trialMode }, onCompleted);
        }

        /// <summary>
        /// Sends the bookmark position and media id as given, with plain return, so both are
        /// captured at call time.
        /// </summary>
        public static IEnumerator UpdateBookmarkPosition(int bookmarkPosition, Guid mediaId, Action<UpdateBookmarkPositionResult> onCompleted)
        {
            return Get(Api, new UpdateBookmarkPositionRequest() { BookmarkVideoPosition = bookmarkPosition, MediaId = mediaId }, onCompleted);
        }
    }
}
