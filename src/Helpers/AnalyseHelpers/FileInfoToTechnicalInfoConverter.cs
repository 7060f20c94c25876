using Assets.Scripts.Framework;
using Rvolution.Api.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TechnicalInfo = Rvolution.Api.Common.TechnicalInfo;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    public class FileInfoToTechnicalInfoConverter
    {
        private FileInfo _fileInfo;
        private TechnicalInfo _technicalInfo;

        /// <summary>
        /// The converter used for getting information about video file
        /// </summary>
        /// <param name="fileInfo">Infos coming from MediaInfo</param>
        public FileInfoToTechnicalInfoConverter(FileInfo fileInfo)
        {
            _fileInfo = fileInfo;
            _technicalInfo = new TechnicalInfo();
        }

        /// <summary>
        /// Builds the result once per call and fills it in place, so calling this twice runs the
        /// setters again on the same object. With no file info, an empty TechnicalInfo comes back
        /// and its type stays unset.
        /// </summary>
        public TechnicalInfo GetResult()
        {
            if (_fileInfo == null)
            {
                return _technicalInfo;
            }
            // Video goes first because it may set Container to "3D". Audio and subtitles only
            // touch their own fields.
            SetVideoStreamProperties();
            SetAudioStreamProperties();
            SetSubtitleProperties();
            _technicalInfo.TechnicalInfoType = TechnicalInfoTypeEnum.MediaFile;
            return _technicalInfo;
        }

        /// <summary>
        /// Initialisation des pistes audio.
        /// </summary>
        private void SetAudioStreamProperties()
        {
            // If there are no streams or no audio list, this assigns null rather than an empty
            // array.
            _technicalInfo.AudioTrackTechnicalInfos = _fileInfo.StreamDetails?.Audios?.Select(k => new AudioTrackTechnicalInfo()
            {
                Index = k.Index,
                Format = k.Format,
                FormatCommercial = k.FormatCommercial,
                FormatProfile = k.FormatProfile,
                Channels = k.Channels,
                NumberOfDynamicObjects = k.NumberOfDynamicObjects,
                BedChannelCount = k.BedChannelCount,
                Language = k.Language
            }).ToArray();
        }
        /// <summary>
        /// Initialisation des pistes de subtitles. Est dans le contenu multimédia.
        /// </summary>
        private void SetSubtitleProperties()
        {
            var madeList = new List<string>();
            if (_fileInfo?.StreamDetails?.Subtitles != null)
            {
                madeList.AddRange(_fileInfo.StreamDetails.Subtitles.Select(k => k.Language));
            }
            // Blank languages are dropped and duplicates are removed. For example, "fr", "", "fr",
            // "en" becomes "fr, en". With no subtitles the result is an empty string, not null.
            _technicalInfo.Subtitles = string.Join(", ", madeList.Where(k => !string.IsNullOrWhiteSpace(k)).Distinct().ToArray());
        }

        /// <summary>
        /// Initialisation des propriétés vidéo.
        /// </summary>
        private void SetVideoStreamProperties()
        {
            // Only the first video stream is read. Any others are ignored.
            var video = _fileInfo.StreamDetails?.Videos?.FirstOrDefault();
            if (video == null)
            {
                return;
            }
            _technicalInfo.ScanType = video.ScanType;
            _technicalInfo.VideoCodec = video.Codec;
            _technicalInfo.VideoFramerate = video.FrameRate;

            // Runtime is only overwritten when the duration parses.
            int? runtime = ParseRuntime.ParseRun(video.Duration);
            if (runtime != null)
                _technicalInfo.Runtime = (int)runtime;
            int witdh;
            // A missing or non-numeric value leaves 0, and 0 means unknown for the ratio and
            // definition helpers.
            int.TryParse(video.Width,out witdh);
            _technicalInfo.Width = witdh;
            int height;
            int.TryParse(video.Height, out height);
            _technicalInfo.Height = height;
            int colorDepth;
            int.TryParse(video.ColorDepth, out colorDepth);
            _technicalInfo.VideoColorDepth = colorDepth;
            _technicalInfo.HDR = video.HDR;
            int multiViewCount;
            int.TryParse(video.MultiViewCount, out multiViewCount);
            // A view count of 2 or more marks the file as 3D. Otherwise Container is left
            // untouched.
            if (multiViewCount > 1)
            {
                _technicalInfo.Container = "3D";
            }



        }

        /// <summary>
        ///     Calcul le ratio d'aspect de la vidéo
        /// </summary>
        /// <param name="width">Largeur de la vidéo</param>
        /// <param name="height">Hauteur de la vidéo</param>
        /// <returns>Retourne le ratio d'aspect du fichier vidéo.</returns>
        public static string GetCinemaAspectRatio(int width, int height)
        {
            // Zero or negative sizes give null, which avoids dividing by zero.
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            // Two decimals, with the comma swapped for a point so cultures that use a decimal
            // comma print the same thing. For example, 1920x800 gives "2.40:1".
            return $"{width / (float)height:0.00}:1".Replace(",", ".");
        }

        /// <summary>
        ///     Calcul la définition de la vidéo
        /// </summary>
        /// <param name="width">Largeur de la vidéo</param>
        /// <param name="height">Hauteur de la vidéo</param>
        /// <param name="scanType">Type de scan</param>
        /// <returns>Retourne la définition du fichier vidéo.</returns>
        public static string GetDefinition(int width, int height, string scanType)
        {
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            // The checks run in order and the first match wins. The height tests catch cropped
            // widths, so 1440x1080 gives "1080p".
            if (width < 1280)
            {
                return "sd";
            }
            if ((width < 1920 && height != 1080 && height != 1088) || height == 720)
                // NE PAS PRENDRE EN COMPTE le 720p2 qui a les memes dimensions que le 720p
                return "720p";
            // Only the exact string "Interlaced" gives the "i" suffix. Any other scan type, null
            // included, gives "p".
            if (width < 3840 || height == 1080 || height == 1088)
                return "1080" + (scanType == "Interlaced" ? "i" : "p");
            // 3840 up to 4095 wide is "uhd", 4096 up to 7679 is "4k", and anything wider is "8k".
            if (width < 4096)
                return "uhd";
            if (width < 7680)
                return "4k";
            return "8k";
        }
    }
}
