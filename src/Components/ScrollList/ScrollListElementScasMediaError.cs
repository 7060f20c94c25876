/*
 * One row of the Scas media error popup list. Refresh caches the parent popup, copies its help
 * text into the tooltips, and shows the localized item type and the path's file name. The
 * scrap-empty button appears only for NasUnknown items. Row actions play the media, open a rescrap
 * popup, or create an empty item; the last two reload the popup after changing data. The
 * coroutines wait on each controller or business call before starting the next.
 */
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementScasMediaError : AbstractScrollListElementComponent<MediaScas, ScasError.ScasErrorPopupComponent>, IPointerEnterHandler
    {
        [SerializeField]
        private Text _type;
        [SerializeField]
        private Text _path;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private GameObject _scrapEmpty;
        [SerializeField]
        private ToolTipTextComponent[] _toolTipTextComponents;

        private ScasError.ScasErrorPopupComponent _dataContext;
        public override void Refresh()
        {
            _dataContext = this.ScrollListParent.DataContext;

            if (_toolTipTextComponents != null)
            {
                // Every tooltip gets the same popup text, not text specific to this row.
                foreach (ToolTipTextComponent toolTipTextComponent in _toolTipTextComponents)
                {
                    toolTipTextComponent.TooltipText = _dataContext.TextInfoAboutButtonSelected;
                }
            }

            // The localization key is built from the enum name; for example, NasUnknown gives
            // "ItemType.NasUnknown".
            _type.text = LocalizationComponent.TranslateText("ItemType." + Model.Type.ToString());
            _path.text = Assets.Scripts.Framework.PathHelper.GetFileName(Model.Path);

            //On (re)met la bon valeur sur la string buffer
            _path.GetComponent<Assets.Scripts.UI.StringBuffer>().Init();

            // Only NasUnknown rows show the scrap-empty control, and OnScrapEmpty checks the same
            // condition.
            _scrapEmpty.SetActive(Model.Type == ItemType.NasUnknown);
        }

        public override void Focused()
        {
            _background.enabled = true;
        }

        public override void Unfocused()
        {
            _background.enabled = false;
        }

        public void OnPlay()
        {
            // Only Id, Path and Title are copied into the Media passed to playback.
            var media = new Media { Id = Model.Id, Path = Model.Path, Title = Model.Title };

            Controllers.Applications.RvolutionController.Instance.PlaySelectedMedia(media, null);
        }

        public void OnRescrap()
        {
            StartCoroutine(ShowRescrapViewCoroutine());
        }
        private IEnumerator ShowRescrapViewCoroutine()
        {
            bool isNas = false;
            bool shouldMoveFile = false;
            // The NAS path check runs only for the two NAS types. For any other type both flags
            // stay false and the file is not moved.
            if (Model.Type == ItemType.NasUnknown || Model.Type == ItemType.NasMovie)
            {
                yield return Helpers.NasHelper.CheckRvolutionNASPath(Model.Path, (k) => isNas = k);

                if (isNas)
                {
                    var sourceType = Model.Type;
                    // The user's choice overwrites Model.Type through the callback before the
                    // comparison below.
                    yield return RvolutionController.Instance.ShowWhatTypeIsThisVideoCoroutine((k) => Model.Type = k);
                    // The file moves when the chosen type differs from the original or the
                    // rename-on-scan setting is on. For example, NasUnknown changed to NasMovie
                    // sets shouldMoveFile.
                    if (sourceType != Model.Type || Business.RvolutionBusiness.Instance.Settings.RenameFileOnNasWhenScan)
                    {
                        shouldMoveFile = true;
                    }
                }
            }

            RescrapViewComponent view = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<RescrapViewComponent>(
                "ContextualViews/Rescrap/OutlinedRescrapView",
                result => view = result);

            // If the popup could not be created the coroutine stops, even though Model.Type may
            // already have been changed above.
            if (view == null)
                yield break;

            // The popup list reloads once the rescrap view saves, so it reflects the rescrapped
            // item.
            view.OnSave.AddListener(_dataContext.Reload);
            view.Media = Model;
            view.NeedTechnicalInformation = true;
            view.MoveFileBeforeRescrap = shouldMoveFile;
        }

        public void OnScrapEmpty()
        {
            if (Model.Type == ItemType.NasUnknown)
                StartCoroutine(ScrapEmptyCoroutine());
        }

        private IEnumerator ScrapEmptyCoroutine()
        {
            Assets.Scripts.Components.PutInCache.LoadingOverlayComponent overlay = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<Assets.Scripts.Components.PutInCache.LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
                (result) => overlay = result);
            if (overlay == null) yield break;

            Rvolution.Api.Common.Results.CreateEmptyResult onAction = null;
            // The LoadingItem is disposed once CreateEmptyItem finishes, before the overlay is
            // destroyed.
            using (new Components.UI.LoadingItem())
            {
                yield return Business.VelmeLin.CreateEmptyItem(
                        Model.Path,
                        Model.Hash,
                        Model.Type,
                        null,
                        0,
                        result => onAction = result);
            }

            overlay.Destroy();
            // A missing result counts as a failure, the same as a non-success error code.
            if (onAction == null || onAction.ErrorCode != ErrorCode.Success)
            {
                Helpers.NotificatorComponent.Instance.Show("Messages.UnableToAddTheVideo", Business.NotificationType.Error);
            }
            else
            {
                // Order: wait for the error count update, then reload the popup list, then wait
                // for the affected button to refresh.
                yield return Controllers.Applications.RvolutionController.Instance.MediaScasErrorManagerComponent.UpdateMediaScasErrorCount();
                _dataContext.Reload();
                yield return Controllers.Applications.RvolutionController.Instance.ApplyButtonRefresh(onAction.ButtonToRefresh);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering selects this row through the list.
            ScrollListParent.SelectElementAtIndex(Index, true, true);
        }
    }
}
