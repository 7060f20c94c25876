/*
 * Displays one showcase tile. Refresh attaches the tile's layout to the showcase scroll rect,
 * records the content's base size once, and sets the title and status icons from the button and
 * the settings. It then picks an optional header, starts the poster load, and replaces the
 * MenuBarContextHolder with one matching the button type. Focus scales the content to 1.096 times
 * the recorded size, and unfocus restores it. Header and picture share _gridPicture: a found
 * header moves the picture down and shrinks it, otherwise the picture fills the full height of 24.
 * Pointer events and Select do nothing while module reordering is active.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementShowcaseModule : AbstractScrollListElementComponent<ShowcaseModuleElement, ShowcaseMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        public Transform Content;
        public Image TargetImage;

        [SerializeField]
        private GridElement _gridPicture;
        [SerializeField]
        private Text _title;
        [SerializeField]
        public Image _headerMovieImage;
        [SerializeField]
        private GameObject _groupIcon;
        [SerializeField]
        private GameObject _seenIcon;
        [SerializeField]
        private GameObject _ongoingIcon;
        [SerializeField]
        private GameObject _isAllowedForChildren;
        public GameObject NoPicture;

        public float BackTextUnfocused = 0.3f;
        public float BackTextFocused = 0.4f;

        private Anim _anim;
        private ShowcaseComponent _showcaseComponent;
        /// <summary>
        /// Handle of the running poster loader, kept so a later Refresh can stop it.
        /// </summary>
        private Coroutine _coroutineImageLoader;
        private MenuBarContextHolder _context;
        /// <summary>
        /// Base content size, recorded on the first Refresh. Vector2.zero means it has not been
        /// recorded yet.
        /// </summary>
        private Vector2 _originRelativeSize;

        public override void Focused()
        {
            // For example, a base size of 10×15 becomes 10.96×16.44 while focused.
            Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize * 1.096f;
        }

        public void HeaderNeeded()
        {
            // A header is kept only if the setting is on, the button is Movie or Custom, and a
            // sprite is found. Every other path leaves needHeader false and collapses the header.
            bool needHeader = false;

            if (RvolutionBusiness.Instance.Settings.HeaderOnMovie)
            {
                if (Model.Button.Type == ButtonType.Movie
                    || Model.Button.Type == ButtonType.Custom)
                {
                    // The header comes from the additional item's technical logo. AUTO means the
                    // header is picked from the container and resolution instead, and VideoSet
                    // never gets one.
                    if ((Model.Button.AdditionalItem != AdditionalItemType.VideoSet
                         && Model.Button.AdditionalItem != AdditionalItemType.AUTO))
                    {
                        // Takes the first technical logo whose Match accepts the enum name of the
                        // button's additional item.
                        TechnicalLogo tech = MediaDictionary.AdditionalItemTypeList.Values.FirstOrDefault(k => k.Match(Model.Button.AdditionalItem.ToString()));

                        if (tech != null && !string.IsNullOrWhiteSpace(tech.SpriteName))
                        {
                            string spritePath = "component/Themes/Headers/" + tech.SpriteName;
                            needHeader = IsHeaderApplied(spritePath);
                        }
                    }
                    else if (Model.Button.AdditionalItem == AdditionalItemType.AUTO)
                    {
                        // Converter derives the resource path from the button's container, width
                        // and height.
                        string ressource = Converter.GetHeaderRessourceForAutoMode(Model.Button.Container, Model.Button.Width, Model.Button.Height);
                        needHeader = IsHeaderApplied(ressource);
                    }
                }
            }

            if (!needHeader)
            {
                // Without a header the picture takes the whole height: size 24 at position 0,
                // compared with 22.1 at 1.9 when a header shows (1.9 + 22.1 = 24).
                SetActiveHeader(false);
                _gridPicture.RelativeSize.y = 24;
                _gridPicture.RelativePosition.y = 0;
                _gridPicture.Recalculate();
            }
        }

        private bool IsHeaderApplied(string path)
        {
            // A null or empty path returns false without touching the header image.
            if (string.IsNullOrEmpty(path)) return false;

            Sprite spr = null;
            spr = RvolutionBusiness.Instance.GetSpriteFromResource(path);
            if (spr != null)
            {
                _headerMovieImage.sprite = spr;
                // A Simple image type with preserveAspect keeps the header sprite's proportions
                // inside its rect.
                _headerMovieImage.type = Image.Type.Simple;
                _headerMovieImage.preserveAspect = true;
                SetActiveHeader(true);
                _gridPicture.RelativePosition.y = 1.9f;
                _gridPicture.RelativeSize.y = 22.1f;
                _gridPicture.Recalculate();
                return true;

            }
            return false;
        }

        private void SetActiveHeader(bool val)
        {
            _headerMovieImage.gameObject.SetActive(val);
        }

        public override void Refresh()
        {
            // The showcase is found among the list's parents, and its scroll rect becomes this
            // tile's layout parent before sizing.
            _showcaseComponent = ScrollListParent.GetComponentInParent<ShowcaseComponent>();
            GetComponent<GridElement>().Parent = _showcaseComponent.ScrollShowcase.GetComponent<RectTransform>();

            //Taille setting voir menuShowcase.cs
            RecalculateSize();
            // Recorded only once, so an enlarged focused size never replaces the base size on a
            // later Refresh.
            if (_originRelativeSize == Vector2.zero)
            {
                _originRelativeSize = Content.GetComponent<GridElement>().RelativeSize;
            }
            if (_title)
            {
                _title.text = Model.Title;
            }
            // The old sprite is cleared and the placeholder shown before loading, so the previous
            // poster is not visible while the new one loads.
            TargetImage.sprite = null;
            TargetImage.enabled = false;
            NoPicture.SetActive(true);

            if (_groupIcon)
            {
                _groupIcon.SetActive(Model.Button.Type == ButtonType.CustomGroup && RvolutionBusiness.Instance.Settings.IsGroupIconVisible);
            }
            if (_seenIcon != null)
            {
                _seenIcon.SetActive(Model.Button.SeenState == SeenState.Seen && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }
            if (_ongoingIcon != null)
            {
                _ongoingIcon.SetActive(Model.Button.SeenState == SeenState.Ongoing && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }
            HeaderNeeded();

            if (_isAllowedForChildren != null)
            {
                _isAllowedForChildren.SetActive(Model.Button.IsAllowedForChildren && RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible);
            }

            PrepareImage(Model);

            // The old holder is destroyed and a new one added. Destroy takes effect at the end of
            // the frame, so both components exist for the rest of this frame.
            var previousContext = GetComponent<MenuBarContextHolder>();
            if (previousContext != null)
            {
                Destroy(previousContext);
            }
            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.Source = Model.Button;
            // Button types not listed here leave ContextType at its default value.
            switch (Model.Button.Type)
            {
                case ButtonType.Movie:
                    _context.ContextType = MenuBarContextsEnum.MovieButton;
                    break;
                case ButtonType.TvshowEpisode:
                    _context.ContextType = MenuBarContextsEnum.TVShowEpisodeButton;
                    break;
                case ButtonType.Tvshow:
                    _context.ContextType = MenuBarContextsEnum.TvShowButton;
                    break;
                case ButtonType.TvshowSeason:
                    _context.ContextType = MenuBarContextsEnum.TvShowSeasonButton;
                    break;
                case ButtonType.Custom:
                    _context.ContextType = MenuBarContextsEnum.CustomButton;
                    break;
                case ButtonType.CustomGroup:
                    _context.ContextType = MenuBarContextsEnum.CustomGroupButton;
                    break;
            }
        }

        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
        }

        private void PrepareImage(ShowcaseModuleElement model)
        {
            // Any loader still running from the previous model is stopped first so it cannot draw
            // over this tile, then the buffer is tried.
            if (_coroutineImageLoader != null)
            {
                StopCoroutine(_coroutineImageLoader);
            }

            // The buffer is checked first at 491×307. A hit is shown at once and no load starts.
            var sprite = RvolutionController.Instance.GetSpriteFromBuffer(model.Button.Icon, 491, 307);
            if (sprite != null)
            {
                ShowArt(sprite);
                return;
            }

            // With no icon there is nothing to load, and the placeholder set in Refresh stays.
            if (string.IsNullOrEmpty(model.Button.Icon))
            {
                return;
            }

            _coroutineImageLoader = StartCoroutine(RvolutionBusiness.Instance.GetSprite(
                model.Button.Icon,
                PictureTypeEnum.Poster,
                491,
                307,
                result =>
                {
                    // A null result keeps the placeholder.
                    if (result == null)
                        return;

                    ShowArt(result);
                }));
        }
        private void ShowArt(Sprite sprite)
        {
            // For example, a 1000×1500 texture gives the fitter an aspect ratio of about 0.667.
            TargetImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)sprite.texture.width / (float)sprite.texture.height;

            NoPicture.SetActive(false);
            TargetImage.sprite = sprite;
            TargetImage.enabled = true;
            TargetImage.color = Color.white;
        }

        public override void Unfocused()
        {
            Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // During module reordering, hover neither selects nor clears the selection.
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            ScrollListParent.UnselectAnyElement();
        }

        public void Select()
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
                return;

            // Opens the media view for this tile's button.
            MenuManagerComponent.Instance.ShowMedia(Model.Button);
        }
    }
}
