using Assets.Scripts.Business;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    /// <summary>
    /// Generateur de fausses informations techniques sur un fichier passé en paramètre
    /// Permet de gérer les contenus natifs
    /// </summary>
    public class TechnicalInformationFaker
    {
        /// <summary>
        /// Génère de fausses informations techniques sur un media Iso
        /// </summary>
        /// <param name="contextualMediaPath">Chemin vers un media Iso</param>
        /// <returns>Fausses informations techniques simulant un media calqué sur la taille iso passé en paramètre</returns>
        public Rvolution.Api.Common.TechnicalInfo GetFakeDiskInfosForIso(string contextualMediaPath)
        {
            // The same language list is used for both the fake audio tracks and the subtitles.
            var twoLetterIsoLanguages = GetFakeCultureLanguage();
            // The size is converted from bytes to GiB by three divisions by 1024. For example, 8
            // 589 934 592 bytes gives 8.0.
            var sizeInGigaOctet = AnalyseHelper.GetFileSizeInByte(contextualMediaPath) / 1024d / 1024d / 1024d;
            TechnicalInfo technicalInfo = null;
            // Images under 10 GiB are treated as DVDs, and larger ones as Blu-ray variants.
            if (sizeInGigaOctet < 10)
            {
                technicalInfo = GetFakeDvdInfos(twoLetterIsoLanguages);
            }
            else
            {
                technicalInfo = GetFakeBlurayInfos(contextualMediaPath, sizeInGigaOctet, twoLetterIsoLanguages);
            }
            return technicalInfo;
        }

        private string GetFakeCultureLanguage()
        {
            // The settings language must be a valid culture name, or the CultureInfo constructor
            // throws.
            var primaryLanguage = new CultureInfo(RvolutionBusiness.Instance.Settings.Language).TwoLetterISOLanguageName.ToLowerInvariant();
            if (primaryLanguage.Equals("en"))
            {
                return primaryLanguage;
            }
            // Gives "xx, en" for any language other than English, so English is always present.
            // The ", " separator has to match the one used for splitting in
            // GetFakeAudioTrackInfos.
            return primaryLanguage += ", en";
        }

        /// <summary>
        /// Génère de fausses informations techniques sur un media Blu-Ray Standard, 3D, 4K
        /// </summary>
        /// <param name="contextualMediaPath">Chemin vers un media Iso</param>
        /// <param name="sizeInGigaOctet">Taille de l'iso</param>
        /// <param name="twoLetterIsoLanguages">Langue du système</param>
        /// <returns>Fausses informations techniques simulant un media calqué sur la taille iso passé en paramètre</returns>
        private TechnicalInfo GetFakeBlurayInfos(string contextualMediaPath, double sizeInGigaOctet, string twoLetterIsoLanguages)
        {
            // Name tags are checked before size, and the order matters. UHD wins over 4K, 4K over
            // 3D, and size is only the fallback.
            var upperCaseFileName = GetFileNameAndParentFolderToUpper(contextualMediaPath);
            if (IsNameContainsUHDTag(upperCaseFileName))
            {
                return GetFakeUHDMovieInfos(twoLetterIsoLanguages, "UHD");
            }
            if (IsNameContains4KTag(upperCaseFileName))
            {
                return GetFakeUHDMovieInfos(twoLetterIsoLanguages, "4K");
            }
            if (upperCaseFileName.Contains("3D"))
            {
                return GetFakeBluRay3DInfos(twoLetterIsoLanguages);
            }
            // Images over 55 GiB are assumed to be 4K HDR even without a tag in the name.
            if (sizeInGigaOctet > 55) // On prend 55 pour avoir une marge d'erreur pour plus de sécurité. Limite théorique =>  66
            {
                return GetFakeBluRay4kHDRInfos(twoLetterIsoLanguages);
            }
            return GetFakeStandardBluRayInfos(twoLetterIsoLanguages);
        }

        private bool IsNameContainsUHDTag(string name)
        {
            return name.Contains("UHD") || name.Contains("ULTRAHD") || name.Contains("ULTRA-HD");
        }
        private bool IsNameContains4KTag(string name)
        {
            // A plain substring match, so any name containing "2160" or "4096" counts, wherever it
            // appears.
            return name.Contains("4K") || name.Contains("2160") || name.Contains("3840") || name.Contains("4096");
        }

        /// <summary>
        /// Retourne le nom de fichier et le dossier parent en MAJUSCULE
        /// </summary>
        /// <param name="filename">Fichier contenant un dossier parent</param>
        /// <returns></returns>
        private string GetFileNameAndParentFolderToUpper(string filename)
        {
            // The parent folder is included so that tags in the folder name count as well as those
            // in the file name. A path with no directory gives a null or empty parent name.
            var parentFolderName = Path.GetFileName(Path.GetDirectoryName(filename));
            var containerFilename = Path.GetFileNameWithoutExtension(filename);
            if (parentFolderName != null)
            {
                // The joined path uses the platform separator. Only substring checks rely on this
                // value.
                return Path.Combine(parentFolderName, containerFilename).ToUpper();
            }
            if (containerFilename != null)
            {
                return containerFilename.ToUpper();
            }
            return string.Empty;
        }

        /// <summary>
        /// Retourne les informations audio track simulées en fonction des paramètres passés
        /// </summary>
        /// <param name="format">Format audio de la piste</param>
        /// <param name="channels">Nombre de canaux audio (5.1, 11.1 etc...)</param>
        /// <param name="twoLetterIsoLanguages">Langues du media audio</param>
        /// <returns>Retourne un tableau d'informations sur les audio tracks</returns>
        static AudioTrackTechnicalInfo[] GetFakeAudioTrackInfos(string format, string channels, string twoLetterIsoLanguages, string numberOfDynamicObjets, string bedChannelCount)
        {
            // With no languages there are no tracks, and the result is null rather than an empty
            // array.
            if (string.IsNullOrEmpty(twoLetterIsoLanguages))
            {
                return null;
            }
            // One track per language, all with the same format and channels. For example, "fr, en"
            // gives two tracks.
            return twoLetterIsoLanguages.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries).Select(k => new AudioTrackTechnicalInfo()
            {
                Format = format,
                FormatCommercial = format,
                Channels = channels,
                NumberOfDynamicObjects = numberOfDynamicObjets,
                BedChannelCount = bedChannelCount,
                Language = k.Trim()
            }).ToArray();
        }



        /// <summary>
        /// Retourne de fausses informations techniques sur un DVD
        /// </summary>
        /// <param name="twoLetterIsoLanguages">Langue du media audio et sous-titres</param>
        /// <returns>Informations techniques sur un DVD</returns>
        private TechnicalInfo GetFakeDvdInfos(string twoLetterIsoLanguages)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoCodec = "MPEG-2",
                VideoFramerate = "50.00",
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                Width = 640,
                Height = 360,
                Container = "DVD",
                TechnicalInfoType = TechnicalInfoTypeEnum.DiskImage,
                AudioTrackTechnicalInfos = GetFakeAudioTrackInfos("Dolby Digital", "5.1", twoLetterIsoLanguages, "", "")
            };
            return technicalInfo;
        }

        /// <summary>
        /// Retourne de fausses informations techniques sur un Blu-Ray standard
        /// </summary>
        /// <param name="twoLetterIsoLanguages">Langue du media audio et sous-titres</param>
        /// <returns>Informations techniques sur un Blu-Ray standard</returns>
        private TechnicalInfo GetFakeStandardBluRayInfos(string twoLetterIsoLanguages)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                Width = 1920,
                Height = 1080,
                Container = "Blu-ray",
                TechnicalInfoType = TechnicalInfoTypeEnum.DiskImage,
                AudioTrackTechnicalInfos = GetFakeAudioTrackInfos("DTS-HD MA", "5.1", twoLetterIsoLanguages, "", "")
            };
            return technicalInfo;
        }

        /// <summary>
        /// Retourne de fausses informations techniques sur un Blu-Ray 4K
        /// </summary>
        /// <param name="twoLetterIsoLanguages">Langue du media audio et sous-titres</param>
        /// <returns>Informations techniques sur un Blu-Ray 4K</returns>
        private TechnicalInfo GetFakeBluRay4kHDRInfos(string twoLetterIsoLanguages)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoCodec = "HEVC",
                VideoFramerate = "23.976",
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                Width = 3840,
                Height = 2160,
                HDR = "HDR",
                Container = "Blu-ray",
                TechnicalInfoType = TechnicalInfoTypeEnum.DiskImage,
                AudioTrackTechnicalInfos = GetFakeAudioTrackInfos("Dolby Atmos", "", twoLetterIsoLanguages,"11","1")
            };
            return technicalInfo;
        }

        /// <summary>
        /// Retourne de fausses informations techniques sur un Blu-Ray 3D
        /// </summary>
        /// <param name="twoLetterIsoLanguages">Langue du media audio et sous-titres</param>
        /// <returns>Informations techniques sur un Blu-Ray 3D</returns>
        private TechnicalInfo GetFakeBluRay3DInfos(string twoLetterIsoLanguages)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                Width = 1920,
                Height = 1080,
                Container = "Blu-ray 3D",
                TechnicalInfoType = TechnicalInfoTypeEnum.DiskImage,
                AudioTrackTechnicalInfos = GetFakeAudioTrackInfos("DTS-HD MA", "5.1", twoLetterIsoLanguages, "", "")
            };
            return technicalInfo;
        }

        /// <summary>
        /// The definition argument is not used, so the UHD and 4K tags give identical results.
        /// </summary>
        private TechnicalInfo GetFakeUHDMovieInfos(string twoLetterIsoLanguages, string videoDefinition)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                Width = 3840,
                Height = 2160,
                Container = "Blu-ray",
                TechnicalInfoType = TechnicalInfoTypeEnum.DiskImage,
                AudioTrackTechnicalInfos = GetFakeAudioTrackInfos("DTS-HD MA", "5.1", twoLetterIsoLanguages, "", "")
            };
            return technicalInfo;
        }
    }
}
