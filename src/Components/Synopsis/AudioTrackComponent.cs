/*
 * Shows one audio track: a two-letter language code, a main codec logo with channel text, and an
 * optional "core" section when the commercial format names two codecs. SetAudioTrack splits the
 * format into _mainFormat and _coreFormat and fills the texts. It then yields to SetLogos, which
 * maps each format to a resource path and loads the sprite from a bundle through
 * RvolutionBusiness. The two format fields carry state from SetAudioTrack to SetLogos, so the
 * logos always follow the latest call. Both are coroutines and only run when a caller iterates or
 * starts them.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.TechnicalInformation;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class AudioTrackComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _language;
        [SerializeField]
        private Image _mainLogo;
        [SerializeField]
        private Text _mainChannels;
        [SerializeField]
        private GameObject _coreSection;
        [SerializeField]
        private Image _coreLogo;
        [SerializeField]
        private Text _coreChannels;

        /// <summary>
        /// Format names kept between SetAudioTrack and SetLogos. _coreFormat is empty whenever the
        /// core section is hidden.
        /// </summary>
        private string _mainFormat;
        private string _coreFormat;

        public IEnumerator SetAudioTrack(AudioTrackTechnicalInfo audioTrackTechnicalInfo)
        {
            // A null language gives null text through the null-conditional, and the emptiness
            // check below then skips the truncation.
            _language.text = audioTrackTechnicalInfo.Language?.ToUpperInvariant();
            if (!string.IsNullOrEmpty(_language.text))
            {
                // Keeps the first two characters, so "FRENCH" becomes "FR".
                _language.text = _language.text.Substring(0, 2);
            }

            // A commercial format joined by " with " or " + " describes two codecs, so the section
            // for the second one is enabled.
            if (audioTrackTechnicalInfo.FormatCommercial != null
                && (audioTrackTechnicalInfo.FormatCommercial.Contains(" with ") || audioTrackTechnicalInfo.FormatCommercial.Contains(" + ")))
            {
                _coreSection.SetActive(true);
                var formats =
                    audioTrackTechnicalInfo.FormatCommercial.Split(new[] {" with ", " + "},
                        System.StringSplitOptions.RemoveEmptyEntries);
                // The part after the separator becomes the main format and the part before it the
                // core. For example, "A with B" gives main "B" and core "A".
                _mainFormat = formats[1];
                _coreFormat = formats[0];
                // Main channel text also takes the dynamic object count into account, while the
                // core shows the plain converted channel count.
                _mainChannels.text =
                    TechnicalInfoHelper.ComputeDynamicMainAudioChannel(audioTrackTechnicalInfo.Channels,
                        audioTrackTechnicalInfo.NumberOfDynamicObjects);
                _coreChannels.text = TechnicalInfoHelper.ConvertAudioTrackChannels(audioTrackTechnicalInfo.Channels);
            }
            else
            {
                _coreSection.SetActive(false);
                // Falls back to Format when FormatCommercial is null, empty or whitespace.
                _mainFormat = string.IsNullOrWhiteSpace(audioTrackTechnicalInfo.FormatCommercial)
                    ? audioTrackTechnicalInfo.Format
                    : audioTrackTechnicalInfo.FormatCommercial;
                _coreFormat = string.Empty;
                _mainChannels.text = TechnicalInfoHelper.ConvertAudioTrackChannels(audioTrackTechnicalInfo.Channels);
            }
            // The coroutine finishes only after the logo loads, so a caller yielding on
            // SetAudioTrack sees the icons already set.
            yield return SetLogos();
        }

        private IEnumerator SetLogos()
        {
            yield return SetIcon(GetLogoFromFormat(_mainFormat), _mainLogo);
            // The core logo is loaded only while the core section is active, which SetAudioTrack
            // decides.
            if (_coreSection.activeSelf)
            {
                yield return SetIcon(GetLogoFromFormat(_coreFormat), _coreLogo);
            }
        }

        /// <summary>
        /// Leaves the image unchanged on an empty path or when no sprite comes back, so whatever
        /// sprite was there before stays visible.
        /// </summary>
        protected IEnumerator SetIcon(string logoResources, Image spriteToSet)
        {
            if (string.IsNullOrWhiteSpace(logoResources))
            {
                yield break;
            }

            Sprite s = null;

            // The sprite arrives through the callback, and s stays null if the callback never
            // assigns it.
            yield return
                RvolutionBusiness.Instance.GetSpriteFromBundle(logoResources, sprite => s = sprite);
            if (s != null)
            {
                spriteToSet.sprite = s;
            }
        }

        /// <summary>
        /// Matches a format name exactly and case-sensitively to a sprite path, and several
        /// spellings share one path. Unknown names are logged as errors and return "", which
        /// SetIcon treats as nothing to load.
        /// </summary>
        private string GetLogoFromFormat(string format)
        {
            switch (format)
            {
                case "Dolby Atmos":
                    return "ContextualViews/Synopsis/AudioCodecs/dolby_atmos";
                case "Dolby TrueHD":
                    return "ContextualViews/Synopsis/AudioCodecs/dolby_truehd";
                case "Dolby Digital":
                case "AC-3":
                case "E-AC-3":
                    return "ContextualViews/Synopsis/AudioCodecs/dolby_digital";
                case "Dolby Digital Plus":
                    return "ContextualViews/Synopsis/AudioCodecs/dolby_digital_plus";
                case "DTS-HD Master Audio":
                case "DTS-HD MA":
                    return "ContextualViews/Synopsis/AudioCodecs/dts_hd_ma";
                case "DTS-HD High Resolution Audio":
                case "DTS-HD HRA":
                    return "ContextualViews/Synopsis/AudioCodecs/dts_hd_hra";
                case "DTS:X":
                    return "ContextualViews/Synopsis/AudioCodecs/dtsx";
                case "DTS":
                    return "ContextualViews/Synopsis/AudioCodecs/dts";
                case "DTS-ES Matrix":
                    return "ContextualViews/Synopsis/AudioCodecs/dts_es_matrix";
                case "DTS Express":
                    return "ContextualViews/Synopsis/AudioCodecs/dts_express";
                case "DTS-ES Discrete":
                    return "ContextualViews/Synopsis/AudioCodecs/dts_es_discrete";
                case "AAC":
                    return "ContextualViews/Synopsis/AudioCodecs/aac";
                case "MP3":
                case "MPEG Audio":
                    return "ContextualViews/Synopsis/AudioCodecs/mp3";
                case "WMA":
                    return "ContextualViews/Synopsis/AudioCodecs/wma";
                case "PCM":
                case "ADPCM":
                    return "ContextualViews/Synopsis/AudioCodecs/pcm";
                case "Vorbis":
                    return "ContextualViews/Synopsis/AudioCodecs/mp3";
                case "HE-AAC":
                    return "ContextualViews/Synopsis/AudioCodecs/he-aac";
                case "HE-AACv2":
                    return "ContextualViews/Synopsis/AudioCodecs/he-aac-v2";
                case "Monkey's Audio":
                    return "ContextualViews/Synopsis/AudioCodecs/monkey-audio-ape";
                case "Opus":
                    return "ContextualViews/Synopsis/AudioCodecs/opus";
                case "FLAC":
                    return "ContextualViews/Synopsis/AudioCodecs/flac";
                case "Auro-3D":
                    return "ContextualViews/Synopsis/AudioCodecs/auro_3D";
                default:
                    Debug.LogError("Audio codec : " + format);
                    return "";
            }
        }
    }
}
