/*
 * Renders a poster button for a movie, show or custom entry. InitVisual makes the poster image the
 * main texture and sets it to cover its container, SetTexture in the base fills it, and the
 * refresh coroutine sets the title, toggles status icons from the button and user settings, and
 * decides whether a themed header strip sits above the poster. The header choice also moves the
 * poster's GridElement, so the picture shrinks when a header is shown and fills the space when
 * not.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Converter = Assets.Scripts.Business.Converter;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace Assets.Scripts.Components.Menu.Buttons
{
    public class PosterModelComponent : ModelButtonComponent
    {
        [SerializeField] private Text _title;

        [SerializeField] private Image _posterPicture;

        [SerializeField] private Image _headerMovieImage;

        public RectTransform ImageContainer;

        [SerializeField] private GameObject _groupIcon;
        [SerializeField] private GameObject _seenIcon;
        [SerializeField] private GameObject _ongoingIcon;
        [SerializeField] private GameObject _isAllowedForChildren;

        private const int StartTrigger = 90;

        private GridElement _pictureGridElement;

        private void Start()
        {
            // HeaderNeeded reads this GridElement, so a refresh must not reach it before Start has
            // run.
            _pictureGridElement = ImageContainer.GetComponent<GridElement>();
        }

        private void SetActiveHeader(bool val)
        {
            _headerMovieImage.gameObject.SetActive(val);
        }

        public override void InitVisual()
        {
            _mainTexture = _posterPicture;
            _mainTextureAspectRatioFitter = _posterPicture.GetComponent<AspectRatioFitter>();

            if (_mainTextureAspectRatioFitter != null)
            {
                // EnvelopeParent makes the poster cover the whole container, cropping what
                // overflows instead of leaving bars.
                _mainTextureAspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
            }

            _localizationComponent = _title.GetComponent<LocalizationComponent>();
        }

        private void SetTitle()
        {
            // The title is shown only when no poster sprite is set or settings force it; a loaded
            // poster without ForceTitleVisible gives an empty title, so the result depends on
            // whether SetTexture ran first.
            bool canSetTitle = _spriteToDisplay == null || MenuSettings.ForceTitleVisible;
            _title.color = Color.white;

            if (canSetTitle)
            {
                _title.text = Button.Text;
            }
            else
            {
                _title.text = string.Empty;
            }
        }

        protected override IEnumerator RefreshVisualCoroutine()
        {

            SetTitle();

            // Each icon is optional in the prefab and appears only when both the button's state
            // and the matching user setting agree.
            if (_groupIcon != null)
            {
                _groupIcon.SetActive(Button.Type == ButtonType.CustomFolder && RvolutionBusiness.Instance.Settings.IsGroupIconVisible);
            }
            if (_seenIcon != null)
            {
                _seenIcon.SetActive(Button.SeenState == SeenState.Seen && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }
            if (_ongoingIcon != null)
            {
                _ongoingIcon.SetActive(Button.SeenState == SeenState.Ongoing && RvolutionBusiness.Instance.Settings.ShowSeenState);
            }

            HeaderNeeded();

            if(_isAllowedForChildren != null)
            {
                _isAllowedForChildren.SetActive(Button.IsAllowedForChildren && RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible);
            }

            ParentStage.SetDirty(false);
            yield break;
        }

        public void HeaderNeeded()
        {
            // Stays false on any path that does not apply a header, which sends control to the
            // fallback layout below.
            bool isResourceFinded = false;

            // Headers apply only when enabled in settings, for Movie or Custom buttons, outside
            // the biopic menu.
            if (RvolutionBusiness.Instance.Settings.HeaderOnMovie)
            {
                if (Button.Type == ButtonType.Movie || Button.Type == ButtonType.Custom)
                {
                    if (MenuSettings.MenuCode != MenuCode.biopic)
                    {
                        // An item set to neither NONE nor AUTO maps to a themed header sprite
                        // through the technical logo table.
                        if (Button.AdditionalItem != AdditionalItemType.NONE && Button.AdditionalItem != AdditionalItemType.AUTO)
                        {
                            TechnicalLogo technicalLogo = MediaDictionary.AdditionalItemTypeList.Values.FirstOrDefault(k => k.Match(Button.AdditionalItem.ToString()));

                            if (technicalLogo != null && !string.IsNullOrWhiteSpace(technicalLogo.SpriteName))
                            {
                                string path = "component/Themes/Headers/" + technicalLogo.SpriteName;

                                isResourceFinded = this.IsHeaderApplied(path);
                            }
                        }
                        else if (Button.AdditionalItem == AdditionalItemType.AUTO)
                        {
                            // AUTO picks the header from the media's container and resolution; an
                            // empty or unknown path yields no header.
                            string path = Converter.GetHeaderRessourceForAutoMode(Button.Container, Button.Width, Button.Height);

                            isResourceFinded = this.IsHeaderApplied(path);
                        }
                    }
                }
            }

            // Without a header the poster starts at 0 and spans 24 cells; with one it starts at
            // 1.9 and spans 22.1, so it still ends at 24 and leaves the top 1.9 cells for the
            // header.
            if (!isResourceFinded)
            {
                this.SetActiveHeader(false);
                _pictureGridElement.RelativePosition.y = 0;
                _pictureGridElement.RelativeSize.y = 24;
                _pictureGridElement.Recalculate();
            }
        }

        /// <summary>
        /// Returns false for an empty path or a sprite that cannot be loaded, leaving the caller to
        /// hide the header; on success it shows the header and shifts the poster down.
        /// </summary>
        private bool IsHeaderApplied(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
           
            Sprite sprite = null;
            
            sprite = RvolutionBusiness.Instance.GetSpriteFromResource(path);
            
            if (sprite == null)
            {
                return false;
            }

            _headerMovieImage.sprite = sprite;
            _headerMovieImage.type = Image.Type.Simple;
            _headerMovieImage.preserveAspect = true;
            this.SetActiveHeader(true);
            _pictureGridElement.RelativePosition.y = 1.9f;
            _pictureGridElement.RelativeSize.y = 22.1f;
            _pictureGridElement.Recalculate();
            return true;
        }
    }
}
