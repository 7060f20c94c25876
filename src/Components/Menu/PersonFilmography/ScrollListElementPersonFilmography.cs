/*
 * One cell of the filmography list, bound to a ShowcaseModuleElement. Refresh reparents its grid
 * to the list, captures the content's base size once, resets the picture to the placeholder, sets
 * title, seen, ongoing and children icons from settings, applies an optional header band, starts
 * loading the poster and replaces its context holder with one typed from the button. Focused and
 * Unfocused scale the content relative to the captured size. Pointer enter and exit drive list
 * selection and Select opens the media, all ignored while module moving mode is on.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.PersonFilmography
{
    public class ScrollListElementPersonFilmography : AbstractScrollListElementComponent<ShowcaseModuleElement, PersonFilmographyMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Object whose grid size is enlarged on focus and restored on unfocus.
        /// </summary>
        public Transform Content;
        public Image TargetImage;

        [SerializeField] private GridElement _gridPicture;
        [SerializeField] private Text _title;
        [SerializeField] public Image _headerMovieImage;
        [SerializeField] private GameObject _groupIcon;
        [SerializeField] private GameObject _seenIcon;
        [SerializeField] private GameObject _ongoingIcon;
        [SerializeField] private GameObject _isAllowedForChildren;
        public GameObject NoPicture;

        public float BackTextUnfocused = 0.3f;
        public float BackTextFocused = 0.4f;

        private Anim _anim;

        /// <summary>
        /// Pending poster load, stopped before a new one starts so a late result for an earlier
        /// model cannot replace the current picture.
        /// </summary>
        private Coroutine _coroutineImageLoader;

        #region Private Fields

        private MenuBarContextHolder _context;
        /// <summary>
        /// Captured on the first Refresh only; Vector2.zero means not yet captured.
        /// </summary>
        private Vector2 _originRelativeSize;

        #endregion Private Fields

        /// <summary>
        ///     Callback reçu quand on focus l'élément
        /// </summary>
        public override void Focused()
        {
            // Scales the captured size by 1.096, so (10, 15) becomes (10.96, 16.44).
            Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize * 1.096f;
        }

        /// <summary>
        ///     check if header needs to be applied on Module pictures
        /// </summary>
        public void HeaderNeeded()
        {
            // A header is shown only when the setting is on, the button is a Movie or
            // RVOLUTION_PERSON, and a sprite resolves; in every other case the header is hidden
            // and the picture takes the full height.
            var headerShown = false;

            if (RvolutionBusiness.Instance.Settings.HeaderOnMovie)
            {
                if (Model.Button.Type == ButtonType.Movie || Model.Button.Type == ButtonType.RVOLUTION_PERSON)
                {
                    if (Model.Button.AdditionalItem != AdditionalItemType.NONE && Model.Button.AdditionalItem != AdditionalItemType.AUTO)
                    {
                        // An explicit header type is looked up in the media dictionary by matching
                        // the enum's name.
                        var headerInfo = Components.EditMedia.MediaDictionary.AdditionalItemTypeList.Values.FirstOrDefault(k => k.Match(Model.Button.AdditionalItem.ToString()));

                        if (headerInfo != null && !string.IsNullOrWhiteSpace(headerInfo.SpriteName))
                        {
                            var path = "component/Themes/Headers/" + headerInfo.SpriteName;

                            /// Watted modules
                            headerShown = IsHeaderApplied(path);
                        }
                    }
                    else if (Model.Button.AdditionalItem == AdditionalItemType.AUTO)
                    {
                        // In AUTO mode the header path is derived from the button's container and
                        // its width and height.
                        var path = Converter.GetHeaderRessourceForAutoMode(Model.Button.Container, Model.Button.Width, Model.Button.Height);

                        headerShown = IsHeaderApplied(path);
                    }
                }
            }

            if (!headerShown)
            {
                /// Non watted modules
                SetActiveHeader(false);
                // Restores the full 24-unit picture at the top, since a reused cell may still
                // carry a previous header layout.
                _gridPicture.RelativeSize.y = 24;
                _gridPicture.RelativePosition.y = 0;
                _gridPicture.Recalculate();
            }
        }

        private bool IsHeaderApplied(string path)
        {
            // No path means no header, with the image and layout left untouched.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            Sprite itemHeaderImage = null;

            itemHeaderImage = RvolutionBusiness.Instance.GetSpriteFromResource(path);

            if (itemHeaderImage != null)
            {
                _headerMovieImage.sprite = itemHeaderImage;
                _headerMovieImage.type = Image.Type.Simple;
                _headerMovieImage.preserveAspect = true;
                SetActiveHeader(true);
                // The header band is 0.25 × 7.6 = 1.9 units: the picture starts at 1.9 and is 24 −
                // 1.9 = 22.1 high, so the two still fill 24 units.
                _gridPicture.RelativePosition.y = 0.25f * 7.6f;
                _gridPicture.RelativeSize.y = 24f - (0.25f * 7.6f);
                _gridPicture.Recalculate();
                return true;
            }

            return false;
        }

        private void SetActiveHeader(bool val)
        {
            _headerMovieImage.gameObject.SetActive(val);
        }

        /// <summary>
        ///     Callback reçu quand on actualise l'élément.
        /// </summary>
        public override void Refresh()
        {
            // The owning menu is found among the list's ancestors.
            var menu = ScrollListParent.GetComponentInParent<PersonFilmographyMenuComponent>();

            // Sizes are computed relative to the list's rect, so the parent is set before
            // recalculating.
            GetComponent<GridElement>().Parent = menu.FilmographyShowcaseResults.GetComponent<RectTransform>();
            RecalculateSize();

            // Captured once so that later refreshes never take a focus-scaled size as the base.
            if (_originRelativeSize == Vector2.zero)
                _originRelativeSize = Content.GetComponent<GridElement>().RelativeSize;

            if (_title)
            {
                _title.text = Model.Title;
            }
            // Clears any previous model's picture; the placeholder stays until PrepareImage shows
            // art.
            TargetImage.sprite = null;
            TargetImage.enabled = false;
            NoPicture.SetActive(true);

            // The group icon is always hidden in this list.
            _groupIcon.SetActive(false);

            if (this._seenIcon != null)
            {
                // Seen and ongoing icons are shown only when the setting allows seen states and
                // the button is in that state.
                _seenIcon.SetActive(Model.Button.SeenState == SeenState.Seen && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }
            if (this._ongoingIcon != null)
            {
                _ongoingIcon.SetActive(Model.Button.SeenState == SeenState.Ongoing && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }

            HeaderNeeded();
            if (_isAllowedForChildren != null)
                _isAllowedForChildren.SetActive(Model.Button.IsAllowedForChildren && RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible);

            PrepareImage(Model);

            // Each refresh swaps the holder so its source and context type follow the current
            // button.
            var oldContext = GetComponent<MenuBarContextHolder>();
            if (oldContext != null)
                Destroy(oldContext);

            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.Source = Model.Button;

            // Button types other than these three leave ContextType at the new holder's default.
            switch (Model.Button.Type)
            {
                case ButtonType.RVOLUTION_MOVIE:
                    _context.ContextType = Business.CrossBarEnums.MenuBarContextsEnum.MovieButton;
                    break;
                case ButtonType.RVOLUTION_TVSHOW:
                    _context.ContextType = Business.CrossBarEnums.MenuBarContextsEnum.TvShowButton;
                    break;
                case ButtonType.RVOLUTION_CUSTOM:
                    _context.ContextType = Business.CrossBarEnums.MenuBarContextsEnum.CustomButton;
                    break;
            }
        }

        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
        }

        /// <summary>
        /// Tries the sprite buffer at 491×307 first; if that misses and the icon is empty the
        /// placeholder stays; otherwise the sprite is loaded asynchronously, cached under the same
        /// key and shown, while a null result keeps the placeholder.
        /// </summary>
        private void PrepareImage(ShowcaseModuleElement model)
        {
            if (_coroutineImageLoader != null)
            {
                StopCoroutine(_coroutineImageLoader);
            }

            var sprite = RvolutionController.Instance.GetSpriteFromBuffer(model.Button.Icon, 491, 307);

            if (sprite != null)
            {
                ShowArt(sprite);
                return;
            }

            if (string.IsNullOrEmpty(model.Button.Icon))
            {
                return;
            }


            _coroutineImageLoader = StartCoroutine(RvolutionBusiness.Instance.GetSprite(model.Button.Icon, Business.Pictures.PictureTypeEnum.Poster, 491, 307, result =>
            {
                if (result != null)
                {
                    RvolutionController.Instance.AddSpriteToBuffer(model.Button.Icon, result, 491, 307);
                    ShowArt(result);
                }
            }));
        }

        private void ShowArt( Sprite sprite )
        {
            // The fitter takes the texture's ratio, so a 491×307 texture gives about 1.6.
            TargetImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)sprite.texture.width / (float)sprite.texture.height;
            NoPicture.SetActive(false);
            TargetImage.sprite = sprite;
            TargetImage.enabled = true;
            TargetImage.color = Color.white;
        }

        /// <summary>
        ///     Callback reçu quand l'élément est unfocus.
        /// </summary>
        public override void Unfocused()
        {
            Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize;
        }

        #region UnityEngine.EventSystem.IPointerEnterHandler Implementation

        public void OnPointerEnter(PointerEventData eventData)
        {
            // While modules are being moved, hovering does not change the selection.
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            ScrollListParent.SelectElementAtIndex(Index);
        }

        #endregion UnityEngine.EventSystem.IPointerEnterHandler Implementation

        #region UnityEngine.EventSystem.IPointerExitHandler Implementation

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the cell clears the list selection, again except in moving mode.
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            ScrollListParent.UnselectAnyElement();
        }
        #endregion UnityEngine.EventSystem.IPointerExitHandler Implementation

        /// <summary>
        /// Opens this cell's media through the menu manager unless moving mode is on.
        /// </summary>
        public void Select()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            MenuManagerComponent.Instance.ShowMedia(Model.Button);
        }
    }
}
