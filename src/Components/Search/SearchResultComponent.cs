/*
 * At Start, when an Item is assigned, writes its title and starts a coroutine that requests the
 * item's background picture at the poster's current pixel size. When a sprite comes back, it is
 * applied, the poster is resized to the texture size and the aspect ratio fitter takes the
 * texture's width-to-height ratio.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{

    public class SearchResultComponent : MonoBehaviour
    {
        public Text Title;
        public Text Info;
        public Image Poster;
        public AspectRatioFitter PosterRatioFitter;

        public SearchItem Item;

        void Start()
        {
            if (Item != null)
            {
                this.Title.text = Item.Title;
                StartCoroutine(LoadPoster());
            }
        }

        private IEnumerator LoadPoster()
        {
            Sprite posterSprite = null;
            // The callback only stores the result; the coroutine waits on GetSprite and checks the
            // stored sprite after it finishes.
            yield return RvolutionBusiness.Instance.GetSprite(Item.BackgroundHash, PictureTypeEnum.Background, (int)Poster.GetComponent<RectTransform>().rect.width, (int)Poster.GetComponent<RectTransform>().rect.height, delegate (Sprite result)
            {
                posterSprite = result;
            }, false);

            if (posterSprite != null)
            {
                Poster.sprite = posterSprite;
                Poster.rectTransform.sizeDelta = new Vector2(posterSprite.texture.width, posterSprite.texture.height);
                // Multiplying by 1f forces floating-point division; a 1920 by 1080 texture gives
                // about 1.78.
                this.PosterRatioFitter.aspectRatio = 1f * posterSprite.texture.width / posterSprite.texture.height;
            }
        }

        void Update()
        {
        }
    }
}
