/*
 * Displays one favourite-scene tile in a scroll list. Each Refresh puts the tile under the
 * personal, community or category-variant list of the parent FavouriteScenesMenuComponent, fills
 * in the title and duration, and loads a thumbnail in a coroutine. Focusing the tile scales its
 * content by the list's zoom factor and sends the scene to the timeline. For a variant group it
 * also asks the menu to reload the variants, and Unfocused restores the size captured on the first
 * Refresh. Hovering drives selection through the parent list, Select plays the media between the
 * scene's start and end timers, and the tile destroys each thumbnail sprite it made once that
 * sprite is replaced or the tile goes away.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using JsonFx.Json;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementFavouriteScenes : AbstractScrollListElementComponent<FavouriteSceneButton, FavouriteScenesMenuComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        #region fields
        [SerializeField]
        private GameObject _content;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _duration;
        [SerializeField]
        private MenuBarContextHolder _context;
        private Vector2 _originRelativeSize;
        private Coroutine _thumbnailCoroutine;
        private Sprite _thumbnailSprite;
        #endregion

        /// <summary>
        /// Hovering makes this tile the selected element of the parent list by its index, and
        /// leaving clears any selection.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            ScrollListParent.SelectElementAtIndex(Index);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ScrollListParent.UnselectAnyElement();
        }
        #region overrides
        public override void Refresh()
        {
            // The context source is set before the layout and text so the menu bar context always
            // follows the current model.
            _context.Source = this.Model;
            SetGridElementValues();
            if (_title != null)
            {
                _title.text = this.Model.Text;
            }

            // Minutes are shown with hours folded in. For example, 3725 seconds is 1 h 2 min 5 s,
            // which is shown as "62:05"; seconds are always padded to two digits.
            TimeSpan time = TimeSpan.FromSeconds(Model.DurationInSeconds);
            _duration.text = ((time.Hours * 60) + time.Minutes).ToString() + ":" + time.Seconds.ToString("00");
            // A coroutine is started on every refresh, and the previous one is stopped first. The
            // thumbnail comes from the model's Icon value, which is used as a hash.
            if (_thumbnailCoroutine != null)
            {
                StopCoroutine(_thumbnailCoroutine);
            }
            _thumbnailCoroutine = StartCoroutine(LoadThumbnailCoroutine(this.Model.Icon));
        }

        public override void Focused()
        {
            // The content is enlarged from the stored origin size, not from its current size, so
            // repeated focus calls do not compound the zoom.
            GridElement contentGridElement = _content.GetComponent<GridElement>();

            contentGridElement.RelativeSize = _originRelativeSize * ScrollListParent.DataContext.ElementsZoomFactor; 
            contentGridElement.Recalculate();

            ScrollListParent.DataContext.Timeline.SetData(this.Model);

            // A VariantGroupStartTimer of -1 marks a scene that belongs to no variant group. Any
            // other value is passed to the menu so it can reload the matching variants.
            if (Model.VariantGroupStartTimer != -1)
            {
                ScrollListParent.DataContext.RefreshVariantFavouriteScenes(Model.VariantGroupStartTimer);
            }
        }

        public override void Unfocused()
        {
            // Unfocused undoes Focused by restoring the origin size captured in
            // SetGridElementValues.
            GridElement contentGridElement = _content.GetComponent<GridElement>();

            contentGridElement.RelativeSize = _originRelativeSize;
            contentGridElement.Recalculate();
        }

        public void Select()
        {
            StartCoroutine(PlayFavouriteSceneCoroutine());
        }
        #endregion

        /// <summary>
        /// Picks the parent rectangle by checking cases in order: a non-null Text comes first, then
        /// a variant timer other than -1, and otherwise the category-variant list. It then records
        /// the content's original size once.
        /// </summary>
        private void SetGridElementValues()
        {
            FavouriteScenesMenuComponent parentMenu = ScrollListParent.GetComponentInParent<FavouriteScenesMenuComponent>();
            GridElement contentGridElement = _content.GetComponent<GridElement>();
            GridElement currentGridElement = GetComponent<GridElement>();

            if (Model.Text != null)
            {
                // si c'est un favoris utilisateur
                currentGridElement.Parent = parentMenu.PersonalFavouriteSceneScroll.GetComponent<RectTransform>();
            }
            else if (Model.VariantGroupStartTimer != -1) 
            {
                // si c'est une variante communautaire
                currentGridElement.Parent = parentMenu.CommunityFavouriteSceneScroll.GetComponent<RectTransform>();
            }
            else
            {
                // si c'est une variante de categorie
                currentGridElement.Parent = parentMenu.VariantsFavouriteSceneScroll.GetComponent<RectTransform>();
            }

            currentGridElement.Recalculate();

            // The size is taken only while it is still zero. A later Refresh on a zoomed, focused
            // tile therefore cannot overwrite the unzoomed size.
            if (_originRelativeSize == Vector2.zero)
            {
                _originRelativeSize = contentGridElement.RelativeSize;
            }
        }

        /// <summary>
        /// Fetches the JPEG bytes for the hash through FavouriteSceneHelper, turns them into a
        /// sprite, and applies the result in the finally block. If no sprite was made, the
        /// background is made fully transparent.
        /// </summary>
        private IEnumerator LoadThumbnailCoroutine(string thumbnailHash)
        {
            Sprite sprite = null;
            try
            {
                byte[] thumbnailBytes = null;

                // load thumbnail image from its hash
                yield return new FavouriteSceneHelper().GetThumbnailCoroutine(thumbnailHash, (byte[] bytes) =>
                {
                    thumbnailBytes = bytes;
                });

                // convert thumbnail's bytes (.jpeg) into sprite
                sprite = LoadThumbnailSpriteCoroutine(thumbnailBytes);
            }
            finally
            {
                // add skin to thumbnail (if sprite is null then skin alpha is equal to 0)
                if (sprite == null)
                {
                    _background.color = new Color(255, 255, 255, 0);
                }
                else
                {
                    // The new sprite is assigned first, then the previous sprite and texture are
                    // destroyed, and only after that is the field overwritten. Storing it before
                    // the release would destroy the sprite just assigned.
                    this._background.sprite = sprite;
                    ReleaseThumbnail();
                    _thumbnailSprite = sprite;
                    _background.color = new Color(255, 255, 255, 1);
                }
            }
        }

        /// <summary>
        /// Returns null when there are no bytes or when decoding throws; the exception is logged.
        /// LoadImage resizes the texture to the decoded image, so the 720 x 405 size is only a
        /// starting value. The sprite covers the whole loaded texture, is pivoted at its centre and
        /// uses 100 pixels per unit.
        /// </summary>
        private Sprite LoadThumbnailSpriteCoroutine(byte[] thumbnailBytes)
        {
            if (thumbnailBytes != null)
            {
                try
                {
                    Texture2D imageTexture = new Texture2D(720, 405, TextureFormat.RGB24, false);
                    imageTexture.LoadImage(thumbnailBytes, true);

                    return Sprite.Create(imageTexture, new Rect(0, 0, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f), 100);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// The last thumbnail this tile made goes with the tile.
        /// </summary>
        private void OnDestroy()
        {
            ReleaseThumbnail();
        }

        /// <summary>
        /// Destroys the thumbnail this tile made last, its texture with it.
        /// </summary>
        private void ReleaseThumbnail()
        {
            if (_thumbnailSprite != null)
            {
                Destroy(_thumbnailSprite.texture);
                Destroy(_thumbnailSprite);
            }
        }

        /// <summary>
        /// The media comes from the list's data context and is played from the model's start timer
        /// to its end timer.
        /// </summary>
        private IEnumerator PlayFavouriteSceneCoroutine()
        {
            FavouriteSceneHelper favouriteSceneHelper = new FavouriteSceneHelper();
            yield return favouriteSceneHelper.StartPlayingFavouriteScene(ScrollListParent.DataContext.Media, Model.StartTimerInSeconds, Model.EndTimerInSeconds);
        }
    }
}
