/*
 * Shows the favourite-scenes menu reduced to the movies that the cloud service reports as having
 * favourite scenes. At initialisation and on each server request, the favourite list is fetched
 * into a shared field, then the menu's buttons are filtered against it by media id and runtime. A
 * plain refresh reuses the stored list without fetching again. The source list depends on the
 * disabled filters: all movies with favourite scenes when the user-only filter is disabled,
 * otherwise only the user's own.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.Menu
{
    public class MoviesWithFavouritesScenesMenuComponent : ScrollMenuComponent
    {
        public override bool CanOrderButtons
        {
            get
            {
                return true;
            }
        }

        public override bool CanFilterButtons
        {
            get
            {
                return true;
            }
        }

        public override bool IsSortBarAllowed()
        {
            return true;
        }

        public override bool HasATransparentBackground
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Last fetched media id and runtime pairs. It stays null until a fetch succeeds, and a
        /// later failed fetch keeps the previous value because the callbacks run only on success.
        /// </summary>
        RMediaDBIDWithRuntime[] _RMediaDBIdsWithRuntimeFromServerToCompare;

        protected override IEnumerator InitMenuCoroutine()
        {
            // The LoadingItem is disposed when the block ends, so it covers both the fetch and the
            // base initialisation.
            using (new LoadingItem())
            {
                // The list must be fetched before filtering, because FilterButtonsToDisplay skips
                // filtering while it is null.
                yield return GetFavouriteScenesFromServer();
                FilterButtonsToDisplay();
                yield return base.InitMenuCoroutine();
            }
        }

        void FilterButtonsToDisplay()
        {
            // When either list is missing, the buttons stay unchanged.
            if (MenuModel.Buttons == null || _RMediaDBIdsWithRuntimeFromServerToCompare == null)
                return;
            // A button is kept only if a fetched entry matches both its RMediaDbId and its
            // Duration exactly. For example, the same id with runtime 7200 against a duration of
            // 7201 is dropped. The result replaces MenuModel.Buttons, so the unfiltered array is
            // no longer held here.
            MenuModel.Buttons = MenuModel.Buttons.Where(k => _RMediaDBIdsWithRuntimeFromServerToCompare.Any(z => z.RMediaDBId == k.RMediaDbId
                                                                                    && z.Runtime == k.Duration)).ToArray();
        }

        public override IEnumerator AskToRefreshMenuCoroutine()
        {
            // Refilters with the stored list before the base refresh, without a new server call.
            FilterButtonsToDisplay();
            return base.AskToRefreshMenuCoroutine();
        }

        protected override IEnumerator OnMenuRequestFromServer()
        {
            // MenuModel is replaced only when the menu call succeeds. The filter that follows then
            // applies to the fresh buttons.
            yield return GetMenu(k =>
            {
                MenuModel = k;
            });
            yield return GetFavouriteScenesFromServer();
            FilterButtonsToDisplay();
        }

        IEnumerator GetFavouriteScenesFromServer()
        {
            // The enum name is compared as a string against the disabled filter names.
            if (GetDisabledFilters().Contains(FavouriteSceneFilterEnum.OnlyFromUser.ToString()))
            {
                yield return GetMoviesWithFavouriteScenes(k =>
                {
                    _RMediaDBIdsWithRuntimeFromServerToCompare = k;
                });
            }
            else
            {
                yield return GetMoviesWithUserFavouriteScenes(k =>
                {
                    _RMediaDBIdsWithRuntimeFromServerToCompare = k;
                });
            }
        }

        IEnumerator GetMenu(System.Action<Rvolution.Api.Common.Menu> onResult)
        {
            MenuResult result = null;
            yield return VelmeLin.GetMenu(MenuName.FavoriteScenes, MenuType.None, RvolutionBusiness.Instance.IsParentalControlActive, k => result = k, false);
            // On a missing or failed result the callback is skipped, so the caller's state keeps
            // its previous value.
            if (result == null || result.ErrorCode != ErrorCode.Success)
                yield break;

            if (onResult != null)
                onResult(result.Menu);
        }

        IEnumerator GetMoviesWithUserFavouriteScenes(System.Action<RMediaDBIDWithRuntime[]> onResult)
        {
            GetMoviesWithFavouriteScenesFromUserResult result = null;
            yield return RvolutionCloudClient.GetMoviesWithFavouriteScenesFromUser(k => result = k);
            if (result == null || result.ErrorCode != ErrorCode.Success)
                yield break;

            if (onResult != null)
                onResult(result.RMediaDBIdsWithRuntime);
        }

        IEnumerator GetMoviesWithFavouriteScenes(System.Action<RMediaDBIDWithRuntime[]> onResult)
        {
            GetMoviesWithFavouriteScenesResult result = null;
            yield return RvolutionCloudClient.GetMoviesWithFavouriteScenes(k => result = k);
            if (result == null || result.ErrorCode != ErrorCode.Success)
                yield break;

            if (onResult != null)
                onResult(result.RMediaDBIdsWithRuntime);
        }

    }
}
