/*
 * Popup asking for a favourite scene name, with an optional thumbnail. Init sets the title,
 * placeholder and optional preset name, adds the caller's action to OnSubmit and turns the
 * thumbnail bytes into a sprite. OnOk invokes OnSubmit and then destroys the popup, OnCancel only
 * destroys it, and OnDestroy sets the flag that ends WaitForClose.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    public class FavouriteSceneNameChoicePopupComponent : MonoBehaviour
    {
        public Text Title;
        public Image Thumbnail;
        public GameObject ThumbnailContainer;
        public Text PlaceHolder;
        public UnityEngine.Events.UnityEvent OnSubmit;
        public InputField Input;

        private bool _isDisposed = false;

        void Start()
        {
            // Uses InputFieldExtension.ValidateNoNewLine as the per-character validator and caps
            // the name at 35 characters.
            this.Input.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            this.Input.characterLimit = 35;
        }

        public void OnOk()
        {
            if (this.OnSubmit != null)
            {
                this.OnSubmit.Invoke();
            }

            MonoBehaviour.Destroy(this.gameObject);
        }

        public void OnCancel()
        {
            MonoBehaviour.Destroy(this.gameObject);
        }

        void OnDestroy()
        {
            this._isDisposed = true;
        }
        public IEnumerator WaitForClose()
        {
            while (this._isDisposed == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The listener is added only when OnSubmit exists; with no thumbnail bytes Init stops
        /// after the text fields and leaves the Thumbnail image as it was.
        /// </summary>
        public void Init(string title, string placeholder, byte[] thumbnailBytes, UnityEngine.Events.UnityAction onSubmit, string sceneName = null)
        {
            this.Title.text = title;
            if (sceneName != null)
            {
                this.Input.text = sceneName;
            }

            this.PlaceHolder.text = placeholder;


            if (this.OnSubmit != null)
            {
                this.OnSubmit.AddListener(onSubmit);
            }

            if (thumbnailBytes == null)
            {
                return;
            }

            Sprite thumbnailSprite = null;

            // Initialize the texture
            // The parameters given there are the default ones
            Texture2D texture = new Texture2D(854, 480, TextureFormat.RGB24, false);
            // The ratio comes from the initial 854 × 480 size, about 1.78, and is set before
            // LoadImage, so it stays so whatever size the loaded image has.
            this.Thumbnail.GetComponent<AspectRatioFitter>().aspectRatio = (float)texture.width / (float)texture.height;

            // Overwrite the texture with the image
            texture.LoadImage(thumbnailBytes, true);

            if (texture != null)
            {
                try
                {
                    // Create the sprite based on the texture
                    thumbnailSprite = Sprite.Create(
                        texture,
                        new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0.5f, 0.5f),
                        100.0f
                    );
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }


            // If Sprite.Create threw, the sprite stays null and the Thumbnail keeps its previous
            // sprite.
            if (thumbnailSprite != null)
            {
                this.Thumbnail.sprite = thumbnailSprite;
            }
        }
    }
}
