/*
 * One tile in a picture scroll list, showing its PictureResult Model. Refresh marks Rvideodb
 * pictures with an overlay and loads the image at tile size. Focus enlarges the tile relative to
 * its first-seen size, and Unfocus restores that size. A click sends Model.Uri to
 * SetPictureComponent.SelectPicture, and hovering selects the tile in its parent list.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.SetPicture
{
    public class SetPictureEntryComponent : AbstractScrollListElementComponent<PictureResult, SetPictureComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private GridElement _imageContainerGridElement;

        [SerializeField]
        private CustomButton _customButton;

        [SerializeField]
        private AspectRatioFitter _imageAspectRatioFitter;
        
        [SerializeField]
        private Image RvideoDbOverlay;
        
        /// <summary>
        /// Holds the tile size first seen on Refresh; Vector2.zero means it has not been captured
        /// yet, so later calls keep the first value.
        /// </summary>
        private Vector2 _originRelativeSize;

        public void OnClick()
        {
            // Bytes are null, so the parent sends the catalog URI instead of an upload.
            ScrollListParent.DataContext.SelectPicture(Model.Uri, null, Model.PictureType);
        }

        public override void Refresh()
        {
            if (_originRelativeSize == Vector2.zero)
            {
                _originRelativeSize = _imageContainerGridElement.RelativeSize;
            }

            if (Model.PictureSource == ScraperName.Rvideodb)
            {
                RvideoDbOverlay.gameObject.SetActive(true);
            }
            else
            {
                RvideoDbOverlay.gameObject.SetActive(false);
            }
            
            StartCoroutine(LoadPoster());
        }

        public override void Focused()
        {
            if (Model.PictureType == PictureType.Poster)
            {
                // Posters grow by 9.6% and backgrounds by 7%, measured from the stored size, so
                // repeated focus does not compound; for example 0.2 becomes 0.2192.
                _imageContainerGridElement.RelativeSize = _originRelativeSize*1.096f;
            }
            else
            {
                _imageContainerGridElement.RelativeSize = _originRelativeSize*1.07f;
            }
            _imageContainerGridElement.Recalculate();
        }

        public override void Unfocused()
        {
            _imageContainerGridElement.RelativeSize = _originRelativeSize;
            _imageContainerGridElement.Recalculate();
        }

        public IEnumerator LoadPoster()
        {
            Sprite sprite = null;
            Texture2D texture = null;
            // Posters are requested at 186×286 and backgrounds at 508×286; if nothing comes back,
            // the current sprite is left unchanged.
            yield return RvolutionBusiness.Instance.DownloadPicture(Model.Uri, Model.PictureType == PictureType.Poster ? 186 : 508, 286, result => texture = result);
            if (texture != null)
            {
                if (_imageAspectRatioFitter != null)
                    _imageAspectRatioFitter.aspectRatio = (float) texture.width / texture.height;
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                _image.sprite = sprite;
            }
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovering selects this tile's index in the parent list, and leaving it clears any
            // selection.
            ScrollListParent.SelectElementAtIndex(Index, true, false);
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            ScrollListParent.UnselectAnyElement();
        }
    }
}
