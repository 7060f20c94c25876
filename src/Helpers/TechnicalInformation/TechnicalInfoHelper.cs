/*
 * Makes sure a media item has a technical-info object, and builds short audio-track labels from
 * track data. ConvertAudioTrackToString takes a two-letter language prefix, then adds format and
 * channel pairs, using ConvertAudioTrackChannels for channel counts and
 * ComputeDynamicMainAudioChannel for object-based layouts.
 */
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using System;

namespace Assets.Scripts.Helpers.TechnicalInformation
{
    public class TechnicalInfoHelper
    {
        
        /// <summary>
        /// Does nothing for a null media; otherwise it only creates an empty TechnicalInfo when
        /// none is set.
        /// </summary>
        public void MergeTechnicalInformationAndTrueMediaInfoFromMedia(Media media)
        {
            if (media == null)
            {
                return;
            }

            if (media.TechnicalInfo == null)
            {
                media.TechnicalInfo = new TechnicalInfo();
            }
        }
        
        /// <summary>
        /// Removes any "Object Based" text, then maps a channel count to a layout, e.g. "6" gives
        /// "5.1"; unlisted values come back unchanged. channels must not be null.
        /// </summary>
        public static string ConvertAudioTrackChannels(string channels)
        {
            channels = channels.Replace("Object Based", "");
            
            switch (channels)
            {
                case "1":
                    return "1.0";
                case "2":
                    return "2.0";
                case "3":
                    return "2.1";
                case "6":
                    return "5.1";
                case "7":
                    return "6.1";
                case "8":
                    return "7.1";
                default:
                    return channels;
            }
        }

        /// <summary>
        /// LFE is fixed at 1, surrounds are the objects beyond the core count minus one, capped at
        /// 6, and the rest are heights. E.g. core "8", objects "10": surrounds = min(6, 10 - 7) =
        /// 3, heights = 7, giving "7.1.3".
        /// </summary>
        public static string ComputeDynamicMainAudioChannel(string coreChannels, string NumberOfDynamicObjects)
        {
            if (string.IsNullOrWhiteSpace(NumberOfDynamicObjects))
                return string.Empty;
            int coreChannelsInt, NumberOfDynamicObjectsInt;
            // The non-short-circuit & runs both TryParse calls, so both out variables are assigned
            // before the arithmetic below.
            bool conversionSuccessful = int.TryParse(coreChannels, out coreChannelsInt) & int.TryParse(NumberOfDynamicObjects, out NumberOfDynamicObjectsInt);
            int numberOfLFE = 1;
            int numberOfSurrounds = Math.Min(6, NumberOfDynamicObjectsInt - (coreChannelsInt - 1));
            int numberOfHeadClosedphones = NumberOfDynamicObjectsInt - numberOfSurrounds;

            return conversionSuccessful ? $"{numberOfHeadClosedphones}.{numberOfLFE}.{numberOfSurrounds}" : string.Empty;
        }
        
        /// <summary>
        /// E.g. "Dolby TrueHD with Dolby Atmos", language "eng", channels "8", objects "10" gives
        /// "EN / Dolby Atmos / 7.1.3 / Dolby TrueHD / 7.1".
        /// </summary>
        public static string ConvertAudioTrackToString(AudioTrackTechnicalInfo audioTrackTechnicalInfo)
        {
            //e.g. "EN / AAC / 2.0"
            var audioTrackString = audioTrackTechnicalInfo.Language?.ToUpperInvariant();
            // A non-empty language needs at least two characters or Substring throws; a null
            // language makes the label start with " / ".
            if (!string.IsNullOrEmpty(audioTrackString))
            {
                audioTrackString = audioTrackString.Substring(0, 2);
            }
            
            if (audioTrackTechnicalInfo.FormatCommercial != null && (audioTrackTechnicalInfo.FormatCommercial.Contains(" with ") || audioTrackTechnicalInfo.FormatCommercial.Contains(" + ")))
            {
                string[] audioStrs = audioTrackTechnicalInfo.FormatCommercial.Split(new string[] { " with ", " + " }, StringSplitOptions.RemoveEmptyEntries);
                audioTrackString += $" / {audioStrs[1]} / {ComputeDynamicMainAudioChannel(audioTrackTechnicalInfo.Channels, audioTrackTechnicalInfo.NumberOfDynamicObjects)}";
                audioTrackString += $" / {audioStrs[0]} / {ConvertAudioTrackChannels(audioTrackTechnicalInfo.Channels)}";
            }
            else
            {
                string audioFormat = string.IsNullOrWhiteSpace(audioTrackTechnicalInfo.FormatCommercial) ? audioTrackTechnicalInfo.Format : audioTrackTechnicalInfo.FormatCommercial; 
                audioTrackString += $" / {audioFormat} / {ConvertAudioTrackChannels(audioTrackTechnicalInfo.Channels)}";
            }

            

            return audioTrackString;
        }
    }
}
