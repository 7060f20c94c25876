/*
 * A tab that shows a flag sprite for a two-letter language code and raises OnClick with that code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Subtitles
{
    public class DownloadSubtitleFlagTab : MonoBehaviour
    {
        public event Action<string> OnClick;
        
        [SerializeField] private Image _flagImage;
        
        private string _language = null;
        
        public void SetLanguage(string twoLetterIsoLanguage)
        {
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
                return;
            
            // Blank or unchanged codes return early, so the sprite is not reloaded for the same
            // language.
            if (twoLetterIsoLanguage == _language)
                return;
            
            // The sprite path uses the lower-case code, for example "FR" loads "Sprites/Flags/fr".
            // _language is updated only when a sprite is found; otherwise the image is cleared and
            // the previous code is kept.
            if (Resources.Load<Sprite>("Sprites/Flags/" + twoLetterIsoLanguage.ToLowerInvariant()) is { } sprite)
            {
                _flagImage.sprite = sprite;
                _language = twoLetterIsoLanguage;
            }
            else
                _flagImage.sprite = null;
        }

        public string GetLanguage()
        {
            return _language;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
       
        /// <summary>
        /// Sends null if no language was ever accepted.
        /// </summary>
        public void Click() => OnClick?.Invoke(_language);
    }
}
