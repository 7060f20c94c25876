/*
 * Shows one movie result in the search menu's showcase. Each Refresh re-parents the tile under the
 * search menu's movie results area, resets the artwork to its placeholder, and sets the seen,
 * ongoing and children icons from the button and user settings. It may show a header strip that
 * shrinks the picture area, and then loads the poster from the sprite buffer or downloads it. A
 * new MenuBarContextHolder is attached on each Refresh, and its context type depends on the button
 * type. Focus enlarges the content and pushes the title to the search menu. Pointer events and
 * Select are ignored while modules are being reordered, and otherwise Select opens the media for
 * the button.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Showcase;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Rvolution.Api.Common;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementMovieSearchResults : AbstractScrollListElementComponent<ShowcaseModuleElement, SearchMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        #region Parameters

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
        /// <summary>
        /// _coroutineImageLoader holds the poster download in progress, so a new Refresh can stop
        /// it before a stale result arrives. _originRelativeSize stays zero until the first Refresh
        /// records the content's unzoomed size.
        /// </summary>
        private Anim _anim;
        private Coroutine _coroutineImageLoader;
        private MenuBarContextHolder _context;
        private Vector2 _originRelativeSize;

            #endregion

            #region mono
        /// <summary>
        /// The focused size is 1.096 times the origin size, and Unfocused sets it back.
        /// </summary>
        public override void Focused()
        {
            ScrollListParent.DataContext.SetMovieTitle(this.Model.Title);

            Content.GetComponent<GridElement>().RelativeSize =  _originRelativeSize * 1.096f;
        }
        #endregion
        #region overrides
        /// <summary>
        /// The header is used only when the HeaderOnMovie setting is on and the button is an ITEM
        /// or ITEM_BACK. An explicit additional item type is matched by name against
        /// MediaDictionary to find a theme sprite. AUTO builds the resource key from the container,
        /// width and height. In every other case the header is hidden.
        /// </summary>
        public void HeaderNeeded()
        {
            bool headerIsApplied = false;
            if (RvolutionBusiness.Instance.Settings.HeaderOnMovie == false)
            {
                
            }
            else if (Model.Button.Type == ButtonType.ITEM || Model.Button.Type == ButtonType.ITEM_BACK)
            {
                // Header to display depends of additionalItem value
                if (Model.Button.AdditionalItem != AdditionalItemType.NONE && Model.Button.AdditionalItem != AdditionalItemType.AUTO)
                {
                    var headerObject = MediaDictionary.AdditionalItemTypeList.Values.FirstOrDefault(k => k.Match(Model.Button.AdditionalItem.ToString()));
                    if (headerObject != null && string.IsNullOrWhiteSpace(headerObject.SpriteName) == false)
                    {
                        var key = "component/Themes/Headers/" + headerObject.SpriteName;
                        headerIsApplied = IsHeaderApplied(key);
                    }
                } // Header is defined with values width and height
                else if (Model.Button.AdditionalItem == AdditionalItemType.AUTO)
                {
                    var key = Converter.GetHeaderRessourceForAutoMode(Model.Button.Container, Model.Button.Width, Model.Button.Height);
                    headerIsApplied = IsHeaderApplied(key);
                }
            }

            // With no header, the picture takes the full 24 units of height from position 0, which
            // undoes any shift from an earlier Refresh.
            if(headerIsApplied == false)
            {
                SetActiveHeader(false);
                _gridPicture.RelativeSize.y = 24;
                _gridPicture.RelativePosition.y = 0;
                _gridPicture.Recalculate();
            }
        }
        /// <summary>
        /// Returns false on an empty path or a missing resource, and then leaves the layout for
        /// HeaderNeeded to reset. On success the picture moves down 1.9 units and shrinks to 22.1,
        /// so header and picture together still span 24.
        /// </summary>
        private bool IsHeaderApplied(string path)
        {
            if(string.IsNullOrEmpty(path))
            {
                return false;
            }

            Sprite spriteHeader = null;
            spriteHeader = RvolutionBusiness.Instance.GetSpriteFromResource(path);

            if (spriteHeader != null)
            {
                _headerMovieImage.sprite = spriteHeader;
                _headerMovieImage.type = Image.Type.Simple;
                _headerMovieImage.preserveAspect = true;
                SetActiveHeader(true);
                _gridPicture.RelativePosition.y = 1.9f;
                _gridPicture.RelativeSize.y = 24 - 1.9f;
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
            // Be executed everytime they are scrolled in but not just once.
            var menuParent = ScrollListParent.GetComponentInParent<SearchMenuComponent>();
            // The tile is re-parented on every Refresh, because the tile may show a different
            // model each time it is scrolled in.
            GetComponent<GridElement>().Parent = menuParent.MoviesShowcaseResults.GetComponent<RectTransform>();

            RecalculateSize();

            // The origin size is captured only while it is still zero, so a Refresh on a focused,
            // enlarged tile keeps the unzoomed size.
            if (_originRelativeSize == Vector2.zero)
            {
                _originRelativeSize = Content.GetComponent<GridElement>().RelativeSize;
            }

            if (_title)
            {
                _title.text = Model.Title;
            }

            // Art and icons are reset before loading, so the placeholder shows until ShowArt runs
            // and nothing from the previous model remains visible.
            TargetImage.sprite = null;
            TargetImage.enabled = false;
            NoPicture.SetActive(true);
            _groupIcon.SetActive(false);

            if (_seenIcon != null)
            {
                // The seen and ongoing markers appear only when ShowSeenState is enabled, and each
                // icon object is optional.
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

            //context
            var context = GetComponent<MenuBarContextHolder>();
            // Any existing context holder is destroyed and a fresh one is added with the current
            // button as its source. Button types other than Movie and CUSTOM_ITEM leave the new
            // holder's ContextType at its default.
            if (context != null)
            {
                Destroy(context);
            }

            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.Source = Model.Button;

            switch (Model.Button.Type)
            {
                case ButtonType.Movie:
                    _context.ContextType = MenuBarContextsEnum.MovieButton;
                    break;
                case ButtonType.CUSTOM_ITEM:
                    _context.ContextType = MenuBarContextsEnum.CustomButton;
                    break;
            }
        }

        #endregion

        #region resize handling
        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
        }
        #endregion

        #region visual
        /// <summary>
        /// Any earlier download is stopped first. The buffer is checked with the icon key at 491 x
        /// 307. On a miss with a non-empty icon, the poster is downloaded at the same size, stored
        /// in the buffer and shown. A null result leaves the placeholder in place.
        /// </summary>
        void PrepareImage(ShowcaseModuleElement model)
        {
            if (_coroutineImageLoader != null)
            {
                StopCoroutine(_coroutineImageLoader);
                _coroutineImageLoader = null;
            }

            Sprite sprite = RvolutionController.Instance.GetSpriteFromBuffer(model.Button.Icon, 491, 307);
            if (sprite != null)
            {
                //Cache not empty
                ShowArt(sprite);
            }
            else
            {
                //Cache empty
                if (string.IsNullOrEmpty(model.Button.Icon))
                {
                    return;	// no need to download a non existing icon 
                }


                _coroutineImageLoader = StartCoroutine(RvolutionBusiness.Instance.GetSprite(model.Button.Icon, PictureTypeEnum.Poster, 491, 307, (result) =>
                {
                    if (result != null)
                    {
                        RvolutionController.Instance.AddSpriteToBuffer(model.Button.Icon, result, 491, 307);
                        ShowArt(result);
                    }
                }));
            }
        }

        /// <summary>
        /// The aspect ratio comes from the texture; a 491 x 307 poster gives about 1.6. The
        /// placeholder is hidden and the image enabled at full white.
        /// </summary>
        private void ShowArt(Sprite sprite)
        {
            TargetImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)sprite.texture.width / (float)sprite.texture.height;
            NoPicture.SetActive(false);
            TargetImage.sprite = sprite;
            TargetImage.enabled = true;
            TargetImage.color = Color.white;
        }
        #endregion

        public override void Unfocused()
        {
            Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize;
        }

        #region IPointerEnterHandler
        /// <summary>
        /// Hover selection and deselection both do nothing while the modules bar is in moving mode.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode() == true) { return; }
                ScrollListParent.SelectElementAtIndex(Index);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode() == true) { return; }
            ScrollListParent.UnselectAnyElement();
        }
        #endregion

        /// <summary>
        /// While modules are being reordered, a click is ignored. Otherwise the media manager opens
        /// the model's button.
        /// </summary>
        public void Select()
        {
            if(ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
            {
                return;
            }
            MenuManagerComponent.Instance.ShowMedia(Model.Button);
        }
    }
}
