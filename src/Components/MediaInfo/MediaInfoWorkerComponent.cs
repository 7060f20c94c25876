/*
 * Runs mediainfo on a media file as a Unity coroutine and turns its XML output into a
 * MediaInfoResultContainer of technical details. A caller resolves a database path to a mounted
 * path. AnalyseFile then starts ProcessNewFile as a stoppable coroutine, which generates the XML,
 * parses it into per-track dictionaries, maps these to stream details, and adds external .srt
 * languages and a disc runtime. Only one analysis is tracked at a time, through _mediaId and
 * _processCoroutine: starting a new one stops the previous coroutine and kills a running mediainfo
 * process. Results reach callers through callbacks and, for runs launched through the observer,
 * the OnMediaInfoCompleted event.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Assets.Scripts.Helpers.BlurayHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using FileInfo = Assets.Scripts.Helpers.AnalyseHelpers.FileInfo;

namespace Assets.Scripts.Components.MediaInfo
{
    public class MediaInfoWorkerComponent : MonoBehaviour
    {
        #region Public static properties

        /// <summary>
        /// Assigned in Awake; if several components awake, the last one is the one exposed here.
        /// </summary>
        public static MediaInfoWorkerComponent Instance { get; private set; }

        #endregion

        #region Private properties

        /// <summary>
        /// Id of the media whose analysis is current. Abort compares against it, so an abort or a
        /// finishing run for another media does nothing. It is default(Guid) when callers leave the
        /// id out.
        /// </summary>
        private Guid _mediaId;
        /// <summary>
        /// Non-null while ProcessNewFile runs for _mediaId; Abort sets it back to null, and
        /// LaunchMediaInfoProcess(Media) polls it to learn that the run has ended.
        /// </summary>
        private StoppableCoroutine _processCoroutine;

        #endregion

        #region Unity functions

        private void Awake()
        {
            Instance = this;

            MediaInfoObserver.Instance.OnLaunchMediaInfo += LaunchMediaInfoProcess;
            MediaInfoObserver.Instance.OnAbortMediaInfo += Abort;
        }

        private void OnDestroy()
        {
            // Mirrors the subscriptions in Awake so the observer keeps no handler on a destroyed
            // component.
            MediaInfoObserver.Instance.OnLaunchMediaInfo -= LaunchMediaInfoProcess;
            MediaInfoObserver.Instance.OnAbortMediaInfo -= Abort;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Mounts the media path, starts the analysis and keeps yielding until it ends, so the
        /// mount is released only after mediainfo is done with it. A null media ends at once and
        /// raises no event.
        /// </summary>
        public IEnumerator LaunchMediaInfoProcess(Media media)
        {
            if (media == null)
            {
                yield break;
            }

            string fileName = null;

            // The mount result is disposed when the block ends, after the analysis for this media
            // has finished.
            using (MountResult result = new MountResult())
            {
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(media.Path, false, cmp =>
                                                                                                                           {
                                                                                                                               result.CopyFrom(cmp);
                                                                                                                           });
                fileName = result.MountedPath;

                // Unlike MountAndAnalyse, a null MountedPath is not checked here and goes on to
                // the analysis unchanged.
                LaunchMediaInfoProcess(media.Id, fileName, null, true);
                // The loop ends when Abort clears _processCoroutine at the end of AnalyseFile, or
                // when a newer analysis has replaced _mediaId. The check is meaningful right away
                // because AnalyseFile assigns both fields before its first yield.
                while (_processCoroutine != null && Equals(_mediaId, media.Id))
                {
                    yield return null;
                }
            }
        }

        private void LaunchMediaInfoProcess(Guid mediaId, string fileContextualPath, string container, bool isForced)
        {
            // While an internal scan runs, no analysis starts and only a notification is shown, so
            // OnMediaInfoCompleted is not raised for this request.
            if (RvolutionBusiness.Instance.InternalScan)
            {
                NotificatorComponent.Instance.Show("Messages.AnotherIdentificationRunning", NotificationType.Information);
                return;
            }

            MediaInfoResultContainer result = null;

            // StartCoroutine runs only up to the first yield before returning, so the completion
            // event fires from the result callback once the analysis has ended.
            StartCoroutine(AnalyseFile(fileContextualPath, isForced, k =>
            {
                result = k;
                MediaInfoObserver.Instance.OnMediaInfoCompleted?.Invoke(result);
            }, mediaId));
        }

        /// <summary>
        /// Same as AnalyseFile but first resolves databasePath to a mounted path that stays mounted
        /// for the whole analysis; when it resolves to null the coroutine ends without calling
        /// onResult.
        /// </summary>
        public IEnumerator MountAndAnalyse(string databasePath, bool isForced, Action<MediaInfoResultContainer> onResult, Guid mediaId = default(Guid))
        {
            using (MountResult result = new MountResult())
            {
                yield return AbstractPathHelper.Instance.GetContextualMediaPathCoroutine(databasePath, false, cmp =>
                                                                                                                      {
                                                                                                                          result.CopyFrom(cmp);
                                                                                                                      });
                if (result.MountedPath == null)
                {
                    yield break;
                }

                yield return AnalyseFile(result.MountedPath, isForced, onResult, mediaId);
            }
        }

        public IEnumerator AnalyseFile(string fileContextualPath, bool isForced, Action<MediaInfoResultContainer> onResult, Guid mediaId = default(Guid))
        {
            MediaInfoResultContainer mediaInfoResultContainer = null;

            try
            {
                // Setting _mediaId before calling Abort makes Abort's id check pass, so any
                // earlier run, whatever its media, is stopped and its mediainfo process killed
                // before the new one starts.
                _mediaId = mediaId;
                Abort(mediaId);

                _processCoroutine = this.StartStoppableCoroutine(ProcessNewFile(fileContextualPath, isForced, k => { mediaInfoResultContainer = k; }));
                yield return _processCoroutine.WaitFor();
            }
            finally
            {
                // This Abort acts only if no newer call has replaced _mediaId; it clears
                // _processCoroutine so waiters stop. onResult then receives null if ProcessNewFile
                // ended without producing a result, for example when mediainfo is not available.
                Abort(mediaId);

                onResult?.Invoke(mediaInfoResultContainer);
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// An abort for a media other than the current one is ignored. Stopping the coroutine does
        /// not end the external program, so the running mediainfo process is killed as well.
        /// </summary>
        private void Abort(Guid mediaId)
        {
            if (Equals(mediaId, _mediaId) == false)
            {
                return;
            }

            if (_processCoroutine != null)
            {
                _processCoroutine.Stop();
                StopMediaInfo();
                _processCoroutine = null;
            }
        }

        private void StopMediaInfo()
        {
            SearchAndKillMediaInfoUnix();
        }

        /// <summary>
        /// Finds mediainfo with pgrep and passes its pid to kill. Stdout is read to the end and
        /// only the last line is kept, so if several processes match, only the last pid listed is
        /// killed. With no match the pid is empty and nothing is killed. Both output streams are
        /// drained before WaitForExit so the child cannot block on a full pipe. Any exception, such
        /// as pgrep not being found, is logged and swallowed.
        /// </summary>
        private void SearchAndKillMediaInfoUnix()
        {
            try
            {
                var processInfo = new ProcessStartInfo
                                  {
                                      FileName = "pgrep", Arguments = "mediainfo", RedirectStandardOutput = true, RedirectStandardError = true,
                                      CreateNoWindow = true, UseShellExecute = false
                                  };
                Process getMediaInfoPid = Process.Start(processInfo);
                string pid = string.Empty;
                while (!getMediaInfoPid.StandardOutput.EndOfStream)
                {
                    pid = getMediaInfoPid.StandardOutput.ReadLine();
                }

                while (!getMediaInfoPid.StandardError.EndOfStream)
                {
                    UnityEngine.Debug.LogError("getMediaInfoPid error => " + getMediaInfoPid.StandardError.ReadLine());
                }

                getMediaInfoPid.WaitForExit();

                if (string.IsNullOrWhiteSpace(pid))
                {
                    return;
                }

                var processInfo2 = new ProcessStartInfo
                                   {
                                       FileName = "kill", Arguments = pid, RedirectStandardOutput = true, RedirectStandardError = true,
                                       CreateNoWindow = true, UseShellExecute = false
                                   };
                Process killMediaInfoProcessPid = Process.Start(processInfo2);
                while (!killMediaInfoProcessPid.StandardError.EndOfStream)
                {
                    UnityEngine.Debug.LogError("killMediaInfoProcess error => " + killMediaInfoProcessPid.StandardError.ReadLine());
                }

                killMediaInfoProcessPid.WaitForExit();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Failed to kill mediainfo => " + e.Message);
            }
        }

        private void SearchAndKillMediaInfoWin()
        {
        }

        private IEnumerator ProcessNewFile(string fileContextualPath, bool isMediaInfoForced, Action<MediaInfoResultContainer> onResult)
        {
            if (AbstractMediaInfoHelper.Instance.IsMediaInfoAvailable() == false)
            {
                yield break;
            }

            // With only MediaId and IsForced filled, this container is what onResult receives when
            // no media path is found or mediainfo generation fails.
            MediaInfoResultContainer mediaInfoResultContainer = new MediaInfoResultContainer
                                                                {
                                                                    MediaId = _mediaId, IsForced = isMediaInfoForced
                                                                };
            bool doesMediaInfoSucceeded = false;
            string bestMediaContextualPath = AbstractMediaInfoHelper.Instance.GetBestMediaPath(fileContextualPath);
            if (bestMediaContextualPath == null)
            {
                onResult?.Invoke(mediaInfoResultContainer);
                yield break;
            }

            yield return AbstractMediaInfoHelper.Instance.GenerateMediaInfoFile(fileContextualPath, bestMediaContextualPath, k => { doesMediaInfoSucceeded = k; });
            if (doesMediaInfoSucceeded == false)
            {
                onResult?.Invoke(mediaInfoResultContainer);
                yield break;
            }

            // The entity is null if the XML could not be parsed; GenerateFileInfo then returns a
            // FileInfo holding only MediaType.
            MediaInfoEntity mediaInfoEntity = ExtractDataFromGeneratedFile(AbstractMediaInfoHelper.Instance.ResultFilePath);
            TechnicalInfoHelper technicalInfoHelper = new TechnicalInfoHelper();
            FileInfo fileInfo = GenerateFileInfo(bestMediaContextualPath, mediaInfoEntity);
            mediaInfoResultContainer.TechnicalInfo = technicalInfoHelper.ConvertFileInfoToTechnicalInfo(fileInfo, bestMediaContextualPath);
            mediaInfoResultContainer.TechnicalInfo.Subtitles = SearchExternalSubtitles(fileContextualPath, mediaInfoResultContainer.TechnicalInfo.Subtitles);

            try
            {
                // Only .iso paths and folders get a runtime from the MPLS data, and it replaces
                // the mediainfo runtime only above 3600 seconds, so a value of 2700 leaves the
                // mediainfo runtime in place. Any failure here is logged and the result is still
                // delivered.
                if (fileContextualPath.EndsWith(".iso", StringComparison.CurrentCultureIgnoreCase) || Directory.Exists(fileContextualPath))
                {
                    MplsHelper mplsHelper = new MplsHelper();
                    mplsHelper.Init(fileContextualPath);
                    if (mplsHelper.MovieDurationInSecondRoundedToUpperMinute > 3600)
                    {
                        mediaInfoResultContainer.TechnicalInfo.Runtime = mplsHelper.MovieDurationInSecondRoundedToUpperMinute;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Echec de l'analyse du mpls " + fileContextualPath + " => " + e.Message);
            }

            onResult?.Invoke(mediaInfoResultContainer);
        }

        /// <summary>
        /// Rewrites the generated XML as text the parser below reads: it edits the header lines,
        /// drops blank lines and drops any line whose '&lt;' and '&gt;' counts differ. On a read
        /// error it writes to the console and returns an empty string.
        /// </summary>
        private string FixIssueWithUTF16(string path)
        {
            try
            {
                string[] inputLines = File.ReadAllLines(path, Encoding.UTF8);

                var resultString = new StringBuilder();

                for (int i = 0; i < inputLines.Length; i++)
                {
                    // Le number 7 est inscrit manuellement ici car il s'agit du nombre fixé de ligne
                    // dans toutes les mediaInfo xml obtenus via mediainfo de manière standard
                    if (i < 7)
                    {
                        // Clearing the default namespace makes reader.Name, Attribute("type") and
                        // XElement.Name.ToString() return plain names, which the dictionary keys
                        // and lookups such as "Format" depend on.
                        resultString.AppendLine(inputLines[i].Replace(@"xmlns=""https://mediaarea.net/mediainfo""", @"xmlns="""""));
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(inputLines[i]))
                    {
                        continue;
                    }

                    // Plusieurs '<' et '>' dans la ligne => ligne indésirable
                    if (inputLines[i].Count(c => c == '<') != inputLines[i].Count(c => c == '>'))
                    {
                        continue;
                    }

                    resultString.AppendLine(inputLines[i]);
                }

                return resultString.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("Une erreur s'est produite : " + e.Message);
            }

            return "";
        }

        /// <summary>
        /// Parses the cleaned XML into a MediaInfoEntity. General, Video and Menu tracks each merge
        /// into one dictionary, while every Audio and Text track gets its own dictionary keyed 0,
        /// 1, 2 in document order. For any key the first value seen is kept, so with two video
        /// tracks the first one's Width stays and the second only adds missing keys. Any parse
        /// error, including a track without a type attribute, is logged with the content and makes
        /// the method return null.
        /// </summary>
        private MediaInfoEntity ExtractDataFromGeneratedFile(string path)
        {
            MediaInfoEntity entity = new MediaInfoEntity
                                     {
                                         AudioProperties = new Dictionary<int, Dictionary<string, string>>(),
                                         TextProperties = new Dictionary<int, Dictionary<string, string>>(),
                                         GeneralProperties = new Dictionary<string, string>(),
                                         VideoProperties = new Dictionary<string, string>(),
                                         MenuProperties = new Dictionary<string, string>()
                                     };

            int audioIndex = 0;
            int textIndex = 0;
            string correctXmlFileContent = FixIssueWithUTF16(path);
            try
            {
                XmlReader reader = XmlReader.Create(new StringReader(correctXmlFileContent));

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "track")
                        {
                            XElement track;
                            try
                            {
                                // ReadFrom consumes the whole track element and moves the reader
                                // past it; a track that fails to read is skipped instead of ending
                                // the parse.
                                track = XNode.ReadFrom(reader) as XElement;
                            }
                            catch
                            {
                                continue;
                            }

                            if (track == null)
                            {
                                continue;
                            }

                            XAttribute el = track.Attribute("type");
                            string trackType = el.Value;

                            switch (trackType)
                            {
                                case "General":
                                {
                                    foreach (XElement generalElement in track.Elements())
                                    {
                                        if (entity.GeneralProperties.ContainsKey(generalElement.Name.ToString()) == false)
                                        {
                                            entity.GeneralProperties.Add(generalElement.Name.ToString(), generalElement.Value);
                                        }
                                    }
                                    break;
                                }
                                case "Video":
                                {
                                    foreach (XElement videoElement in track.Elements())
                                    {
                                        if (entity.VideoProperties.ContainsKey(videoElement.Name.ToString()) == false)
                                        {
                                            entity.VideoProperties.Add(videoElement.Name.ToString(), videoElement.Value);
                                        }
                                    }
                                    break;
                                }
                                case "Audio":
                                {
                                    Dictionary<string, string> audioDictionary = new Dictionary<string, string>();
                                    foreach (XElement audioElement in track.Elements())
                                    {
                                        // Children whose name contains "extra" have their own
                                        // children flattened into the same track dictionary; a key
                                        // already present, from the track or an earlier extra,
                                        // keeps its first value.
                                        if (audioElement.Name.ToString().Contains("extra"))
                                        {
                                            foreach (XElement embeddedAudioElement in audioElement.Elements())
                                            {
                                                if (audioDictionary.ContainsKey(embeddedAudioElement.Name.ToString()) == false)
                                                {
                                                    audioDictionary.Add(embeddedAudioElement.Name.ToString(), embeddedAudioElement.Value);
                                                }
                                            }

                                            continue;
                                        }

                                        if (audioDictionary.ContainsKey(audioElement.Name.ToString()) == false)
                                        {
                                            audioDictionary.Add(audioElement.Name.ToString(), audioElement.Value);
                                        }
                                    }

                                    entity.AudioProperties.Add(audioIndex, audioDictionary);
                                    audioIndex++;
                                    break;
                                }
                                case "Text":
                                {
                                    Dictionary<string, string> textDictionary = new Dictionary<string, string>();
                                    foreach (XElement textElement in track.Elements())
                                    {
                                        if (textDictionary.ContainsKey(textElement.Name.ToString()) == false)
                                        {
                                            textDictionary.Add(textElement.Name.ToString(), textElement.Value);
                                        }
                                    }

                                    entity.TextProperties.Add(textIndex, textDictionary);
                                    textIndex++;
                                    break;
                                }
                                case "Menu":
                                {
                                    foreach (XElement mediaElement in track.Elements())
                                    {
                                        if (entity.MenuProperties.ContainsKey(mediaElement.Name.ToString()) == false)
                                        {
                                            entity.MenuProperties.Add(mediaElement.Name.ToString(), mediaElement.Value);
                                        }
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Error while processing xml file. Path : {path}" + "=> " + e.Message);
                Debug.LogError(correctXmlFileContent);
                return null;
            }

            return entity;
        }

        /// <summary>
        /// MediaType starts as the upper-cased extension with its dot, e.g. ".MKV"; clip-info files
        /// become "Blu-ray" and IFO or VOB files become "DVD". With no extension it is an empty
        /// string, so the Contains checks still run.
        /// </summary>
        private FileInfo GenerateFileInfo(string fileContextualPath, MediaInfoEntity mediaInfoEntity)
        {
            FileInfo fileInfo = new FileInfo
                                {
                                    MediaType = Path.GetExtension(fileContextualPath)?.ToUpper()
                                };

            if (fileInfo.MediaType.Contains("CLPI"))
            {
                fileInfo.MediaType = "Blu-ray";
            }

            if (fileInfo.MediaType.Contains("IFO") || fileInfo.MediaType.Contains("VOB"))
            {
                fileInfo.MediaType = "DVD";
            }

            if (mediaInfoEntity == null)
            {
                return fileInfo;
            }

            fileInfo.StreamDetails = new StreamDetails();

            if (mediaInfoEntity.VideoProperties.Any())
            {
                // HDR joins two values with an underscore, so a file lacking both gives "_".
                // Duration takes whichever of the video and general durations is longer.
                StreamDetailsVideo video = new StreamDetailsVideo
                                           {
                                               FrameRate = GetVideoParameter("FrameRate", mediaInfoEntity),
                                               Codec = GetVideoParameter("Format", mediaInfoEntity),
                                               HDR = GetVideoParameter("HDR_Format_String", mediaInfoEntity) + "_" + GetVideoParameter("transfer_characteristics", mediaInfoEntity),
                                               Height = GetVideoParameter("Height", mediaInfoEntity),
                                               Width = GetVideoParameter("Width", mediaInfoEntity),
                                               Duration = GetBestDuration(GetVideoParameter("Duration_String2", mediaInfoEntity), GetGeneralParameter("Duration_String2", mediaInfoEntity)),
                                               ColorDepth = GetVideoParameter("BitDepth", mediaInfoEntity),
                                               MultiViewCount = GetVideoParameter("MultiView_Count", mediaInfoEntity)
                                           };
                fileInfo.StreamDetails.Videos.Add(video);
            }

            if (mediaInfoEntity.AudioProperties.Any())
            {
                // The loop index doubles as the dictionary key, which holds because
                // ExtractDataFromGeneratedFile numbers audio and text tracks from 0 to Count-1
                // without gaps.
                for (int audioIndex = 0; audioIndex < mediaInfoEntity.AudioProperties.Count; audioIndex++)
                {
                    StreamDetailsAudio audio = new StreamDetailsAudio
                                               {
                                                   Index = audioIndex,

                                                   Format = GetAudioParameter(audioIndex, "Format", mediaInfoEntity),
                                                   FormatCommercial = GetAudioParameter(audioIndex, "Format_Commercial", mediaInfoEntity),
                                                   FormatProfile = GetAudioParameter(audioIndex, "Format_Profile", mediaInfoEntity),
                                                   NumberOfDynamicObjects = GetAudioParameter(audioIndex, "NumberOfDynamicObjects", mediaInfoEntity),
                                                   BedChannelCount = GetAudioParameter(audioIndex, "BedChannelCount", mediaInfoEntity),

                                                   Language = GetAudioParameter(audioIndex, "Language", mediaInfoEntity),
                                                   Channels = GetAudioParameter(audioIndex, "Channels", mediaInfoEntity)
                                               };
                    // Falls back to the "Channel_s_" key when "Channels" is missing or blank.
                    if (string.IsNullOrWhiteSpace(audio.Channels))
                    {
                        audio.Channels = GetAudioParameter(audioIndex, "Channel_s_", mediaInfoEntity);
                    }

                    fileInfo.StreamDetails.Audios.Add(audio);
                }
            }

            if (mediaInfoEntity.TextProperties.Any())
            {
                for (int subtitleIndex = 0; subtitleIndex < mediaInfoEntity.TextProperties.Count; subtitleIndex++)
                {
                    StreamDetailsSubtitle subtitle = new StreamDetailsSubtitle();
                    subtitle.Language = GetTextParameter(subtitleIndex, "Language", mediaInfoEntity);

                    fileInfo.StreamDetails.Subtitles.Add(subtitle);
                }
            }

            return fileInfo;
        }

        /// <summary>
        /// Returns whichever duration string parses to more seconds, and the video one on a tie:
        /// video 5400 and general 5520 gives the general string. When one side cannot be parsed,
        /// the other string is returned as is, even if it failed to parse too.
        /// </summary>
        private string GetBestDuration(string durationFromVideo, string durationFromGeneral)
        {
            int? generalSec = Framework.ParseRuntime.ParseRun(durationFromGeneral);
            if (generalSec == null)
            {
                return durationFromVideo;
            }

            int? videoSec = Framework.ParseRuntime.ParseRun(durationFromVideo);
            if (videoSec == null)
            {
                return durationFromGeneral;
            }

            if (videoSec.Value < generalSec.Value)
            {
                return durationFromGeneral;
            }

            return durationFromVideo;
        }

        /// <summary>
        /// A missing key yields an empty string, never null; the Text and Audio variants need an
        /// index that exists in their dictionaries.
        /// </summary>
        private string GetGeneralParameter(string searchingParam, MediaInfoEntity mediaInfoEntity)
        {
            return mediaInfoEntity.GeneralProperties.ContainsKey(searchingParam) ? mediaInfoEntity.GeneralProperties[searchingParam] : "";
        }

        private string GetTextParameter(int indexList, string searchingParam, MediaInfoEntity mediaInfoEntity)
        {
            return mediaInfoEntity.TextProperties[indexList].ContainsKey(searchingParam) ? mediaInfoEntity.TextProperties[indexList][searchingParam] : "";
        }

        private string GetVideoParameter(string searchingParam, MediaInfoEntity mediaInfoEntity)
        {
            return mediaInfoEntity.VideoProperties.ContainsKey(searchingParam) ? mediaInfoEntity.VideoProperties[searchingParam] : "";
        }

        private string GetAudioParameter(int indexList, string searchingParam, MediaInfoEntity mediaInfoEntity)
        {
            return mediaInfoEntity.AudioProperties[indexList].ContainsKey(searchingParam) ? mediaInfoEntity.AudioProperties[indexList][searchingParam] : "";
        }

        /// <summary>
        /// Merges the mediainfo subtitle list with the languages of .srt files next to the media.
        /// Both sides are upper-cased and compared, and the result is joined with ", ": "fr, en"
        /// plus local "en" and "de" gives "FR, EN, DE". Spaces split entries too, so a multi-word
        /// entry becomes separate words.
        /// </summary>
        private string SearchExternalSubtitles(string fileContextualPath, string mediaInfoSubtitles)
        {
            string[] localSubtitles = GetLocalExternalSubtitles(fileContextualPath);
            List<string> fullSubtitlesList = mediaInfoSubtitles.ToUpperInvariant().Split(new[]
                                                                                         {
                                                                                             ',', ' '
                                                                                         }, StringSplitOptions.RemoveEmptyEntries)
                                                               .ToList();

            foreach (string localSubtitle in localSubtitles)
            {
                if (fullSubtitlesList.Contains(localSubtitle.ToUpperInvariant()) == false)
                {
                    fullSubtitlesList.Add(localSubtitle.ToUpperInvariant());
                }
            }

            return string.Join(", ", fullSubtitlesList);
        }

        /// <summary>
        /// Looks for sibling files named after the media with a language code before .srt: for
        /// "Movie.mkv", the files "Movie.fr.srt" and "Movie.en-US.srt" give "fr" and "en", because
        /// the region part is matched but dropped. The extension test is case-sensitive, so ".SRT"
        /// files are ignored.
        /// </summary>
        private string[] GetLocalExternalSubtitles(string fileContextualPath)
        {
            string[] fileNames = Directory.GetFiles(Path.GetDirectoryName(fileContextualPath)).Select(k => Path.GetFileName(k)).ToArray();
            string[] srtFileNamesInFolder = fileNames.Where(k => Path.GetExtension(k) == ".srt").ToArray();
            string subtitleWithLangugePattern =
                Regex.Escape(Path.GetFileNameWithoutExtension(fileContextualPath)) + @"\.([a-zA-Z]{2})(-[a-zA-Z]{2})?\.srt";

            var cultureInfoList = new List<string>();
            foreach (string subtitle in srtFileNamesInFolder)
            {
                var matchPathLang = Regex.Matches(subtitle, subtitleWithLangugePattern);
                if (matchPathLang.Count > 0)
                    cultureInfoList.Add(matchPathLang[0].Groups[1].Value);
            }

            var finalList = new List<string>();
            foreach (string s in cultureInfoList)
            {
                CultureInfo culture = null;
                try
                {
                    // A code that throws CultureNotFoundException is skipped; the rest are reduced
                    // to their two-letter ISO language name, and duplicates are removed at the
                    // end.
                    culture = CultureInfo.CreateSpecificCulture(s);
                }
                catch (CultureNotFoundException)
                {
                    continue;
                }

                if (culture != null)
                    finalList.Add(culture.TwoLetterISOLanguageName);
            }

            return finalList.Distinct().ToArray();
        }

        #endregion
    }
}
