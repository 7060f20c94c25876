/*
 * One subtitle detail entry made of an optional icon and optional text. SetSubtitleDetail chooses
 * the icon sprite from the enum value and shows the label only when the text is not blank.
 */
using Rvolution.Api.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Subtitles
{
    public class SubtitleDetail : MonoBehaviour
    {
        [SerializeField] private Sprite _subtitleVotesSprite;
        [SerializeField] private Sprite _subtitleRatingSprite;
        [SerializeField] private Sprite _subtitleDownloadsSprite;
        [SerializeField] private Sprite _subtitleSafeSprite;
        [SerializeField] private Sprite _subtitleDeafSprite;
        [SerializeField] private Sprite _subtitleAISprite;

        [SerializeField] private Image _subtitleDetailIcon;
        [SerializeField] private Text _subtitleDetailText;

        /// <summary>
        /// Icon and text are both reset on every call, so an instance can be reused for a different
        /// detail.
        /// </summary>
        public void SetSubtitleDetail(SubtitleDetailIconEnum subtitleDetailIconEnum, string text)
        {
            SetSubtitleDetailIcon(subtitleDetailIconEnum);
            SetSubtitleDetailText(text);
        }
            
        private void SetSubtitleDetailText(string text)
        {
            // Null, empty or whitespace-only text hides the label, which leaves an icon-only entry
            // such as the AI marker.
            if (string.IsNullOrWhiteSpace(text))
                _subtitleDetailText.gameObject.SetActive(false);
            else
            {
                _subtitleDetailText.text = text;
                _subtitleDetailText.gameObject.SetActive(true);
            }
        }
        
        private void SetSubtitleDetailIcon(SubtitleDetailIconEnum subtitleDetailIconEnum)
        {
            // The icon is activated first and then hidden again for None or any unknown value, so
            // a text-only entry like "Forced" shows no icon.
            _subtitleDetailIcon.gameObject.SetActive(true);
            
            switch (subtitleDetailIconEnum)
            {
                case SubtitleDetailIconEnum.Votes:
                    _subtitleDetailIcon.sprite = _subtitleVotesSprite;
                    break;
                case SubtitleDetailIconEnum.AI:
                    _subtitleDetailIcon.sprite = _subtitleAISprite;
                    break;
                case SubtitleDetailIconEnum.Safe:
                    _subtitleDetailIcon.sprite = _subtitleSafeSprite;
                    break;
                case SubtitleDetailIconEnum.IsHearingImpairedCompliant:
                    _subtitleDetailIcon.sprite = _subtitleDeafSprite;
                    break;
                case SubtitleDetailIconEnum.Downloads:
                    _subtitleDetailIcon.sprite = _subtitleDownloadsSprite;
                    break;
                case SubtitleDetailIconEnum.Rating:
                    _subtitleDetailIcon.sprite = _subtitleRatingSprite;
                    break;
                case SubtitleDetailIconEnum.None:
                default:
                    _subtitleDetailIcon.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
