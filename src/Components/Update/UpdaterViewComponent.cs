/*
 * Runs an update screen from start to install. StartUpdateDownload records the target version,
 * starts the fade-in and looping dot animations, fills the title and version texts, builds a
 * changelog list, and starts the download coroutine. The download callbacks write _progressMax and
 * _progress, which Update reads each frame to drive the slider and percentage text until _done is
 * set. After the bytes arrive, the screen cross-fades to the install panel. InstallNow, which is
 * accepted only after _done, fades out the groups, writes the bytes to _installerPath and passes
 * that path to UpdateHelper.Install. Regaining focus after _done quits the application.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using JsonFx.Json;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using Time = UnityEngine.Time;

namespace Assets.Scripts.Components.Update
{
    public class UpdaterViewComponent : MonoBehaviour
    {
        /// <summary>
        /// Handed to NavigationController only after the changelog has been built without error.
        /// </summary>
        [SerializeField]
        private GameObject _selectableOnReady;

        [SerializeField]
        private AnimationCurve _curveBlink;

        [SerializeField]
        private AnimationCurve _curveDotSlider;

        [SerializeField]
        private AnimationCurve _curveDots;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _versions;

        [SerializeField]
        private Transform[] _dots;


        /// <summary>
        /// Faded in one after another at start, then faded out the same way on install.
        /// </summary>
        [SerializeField]
        private CanvasGroup[] _canvasGroups;

        [SerializeField]
        private Slider _downloadProgressSlider;

        [SerializeField]
        private Slider _dotSlider;

        [SerializeField]
        private Text _downloadProgressText;

        [SerializeField]
        private GameObject _pleaseWaitChangelog;

        [SerializeField]
        private Transform _changelogContent;

        [SerializeField]
        private CanvasGroup _logosAreaVcsGroup;

        [SerializeField]
        private CanvasGroup _downloadAreaCvsGroup;

        [SerializeField]
        private CanvasGroup _installInfoCvsGroup;

        /// <summary>
        /// Written by the download callbacks and read by Update. Until OnStart fires, _progressMax
        /// stays 0, so Update shows empty text.
        /// </summary>
        private float _progress;

        private float _progressMax;

        /// <summary>
        /// Once set, this stops Update, lets InstallNow proceed and makes a focus gain quit the
        /// application.
        /// </summary>
        private bool _done;

        private string _targetVersion;

        private string _installerPath;

        /// <summary>
        /// Holds the whole package in memory. It is written to disk only in InstallNowCoroutine.
        /// </summary>
        private byte[] _downloadData;

        private void SetMainTitle()
        {
            // Fills the first placeholder of the translated title with a fixed application name.
            _title.text = string.Format(LocalizationComponent.TranslateText("UpdaterView.Title"), "R_video");
        }

        private void SetVersions()
        {
            // Placeholder 0 receives UnityVersion.Version and placeholder 1 receives the version
            // being downloaded.
            _versions.text = string.Format(LocalizationComponent.TranslateText("UpdaterView.Versions"), UnityVersion.Version, _targetVersion);
        }

        private void RetrieveChangelog()
        {
            string application = string.Empty;

            // Only this one application value, compared case-insensitively, gets a changelog. Any
            // other value shows the empty message and returns, which also skips the navigation
            // hand-off that happens at the end of parsing.
            if (UpdateHelper.Instance.Application.ToLowerInvariant() == "r_video")
            {
                application = "video";
            }
            else
            {
                _pleaseWaitChangelog.GetComponent<Text>().text = LocalizationComponent.TranslateText("Messages.ChangelogEmpty");
                return;
            }
            
            // Any culture other than fr-FR falls back to en-US, and the chosen culture also picks
            // the section headings.
            var culture = RvolutionBusiness.Instance.Configuration.LastCultureUsed == "fr-FR" ? "fr-FR" : "en-US";
            // Keeps everything before the last dot, so 2.5.13 becomes 2.5. _targetVersion must
            // contain a dot, or Substring receives -1 and throws.
            var beginVersion = _targetVersion.Substring(0, _targetVersion.LastIndexOf("."));
            
            string urlToRetrieve = $"https://updates.example/Changelog?application={application}&culture={culture}&version={beginVersion}";
            
            byte[] data = null;
            WebRequestHelper wrh = new WebRequestHelper();
            // This request runs directly on the calling path, so StartUpdateDownload does not
            // reach the download coroutine until it returns.
            data = wrh.GetData(urlToRetrieve);

            // Null data leaves the waiting text untouched. An empty string shows the waiting text
            // but builds no lines.
            if (data != null)
            {
                string stringData = Encoding.UTF8.GetString(data);
                _pleaseWaitChangelog.SetActive(true);

                if (!string.IsNullOrEmpty(stringData))
                {
                    ParseAndGenerateLinesFromData(stringData, culture);
                }
            }
        }

        private void EmptyLine()
        {
            // Adds a blank entry that serves as a spacer between changelog blocks.
            var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
            gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(string.Empty);
        }

        /// <summary>
        /// Builds the list in a fixed order: Title, Features, Improvements, Fixes, Various. Each
        /// non-blank section adds a heading, a blank line, one entry for each line split on the
        /// newline character, and a closing blank line. Any exception switches the waiting text to
        /// the empty message and skips navigation.
        /// </summary>
        private void ParseAndGenerateLinesFromData(string data, string culture)
        {
            try
            {
                var model = JsonReader.Deserialize<ChangelogModel>(data);

                // A null model returns with the waiting text still visible and without the
                // navigation hand-off.
                if (model == null)
                {
                    return;
                }

                if (!string.IsNullOrWhiteSpace(model.Title))
                {
                    var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(model.Title);

                    EmptyLine();
                }

                if (!string.IsNullOrWhiteSpace(model.Features))
                {
                    var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Nouveautés" : "Features");

                    EmptyLine();

                    foreach (var line in model.Features.Split('\n'))
                    {
                        var gmoLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        gmoLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }

                    EmptyLine();
                }

                if (!string.IsNullOrWhiteSpace(model.Improvements))
                {
                    var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Améliorations" : "Improvements");

                    EmptyLine();

                    foreach (var line in model.Improvements.Split('\n'))
                    {
                        var gmoLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        gmoLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }

                    EmptyLine();
                }

                if (!string.IsNullOrWhiteSpace(model.Fixes))
                {
                    var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Corrections" : "Fixes");

                    EmptyLine();

                    foreach (var line in model.Fixes.Split('\n'))
                    {
                        var gmoLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        gmoLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }

                    EmptyLine();
                }

                if (!string.IsNullOrWhiteSpace(model.Various))
                {
                    var gmo = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    gmo.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Divers" : "Miscellanous");

                    EmptyLine();

                    foreach (var line in model.Various.Split('\n'))
                    {
                        var gmoLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        gmoLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }

                    EmptyLine();
                }
                
                // The waiting text is hidden only after every section has been added.
                _pleaseWaitChangelog.SetActive(false);

            }
            catch
            {
                _pleaseWaitChangelog.GetComponent<Text>().text = LocalizationComponent.TranslateText("Messages.ChangelogEmpty");
                return;
            }
            NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _selectableOnReady);


        }



        private void Update()
        {
            if (_done)
            {
                return;
            }

            // Covers the time before OnStart reports a length, and any non-number values, by
            // showing an empty label instead of dividing by zero.
            if (float.IsNaN(_progress) || float.IsNaN(_progressMax) || _progressMax <= 0f)
            {
                _downloadProgressText.text = "";
                return;
            }

            // Eases the slider toward the real ratio. For example, 50 units received out of 200
            // gives a target of 0.25.
            _downloadProgressSlider.normalizedValue = Mathf.Lerp(_downloadProgressSlider.normalizedValue, _progress / _progressMax, Time.deltaTime * 8f);

            var msg = LocalizationComponent.TranslateText("UpdaterView.DownloadProgress");
            // Turns a translated format item written as "{0: N1" into "{0:N1", so the percentage
            // formats with one decimal: a value of 0.4237 shows as 42.4.
            msg = msg.Replace("{0: N1", "{0:N1");

            _downloadProgressText.text = string.Format(msg, _downloadProgressSlider.normalizedValue * 100);
        }

        IEnumerator StartDownloadCoroutine()
        {
            var baseUpdateLocation = UpdateHelper.Instance.GetUpdateLocation();
            var fileName = UpdateHelper.Instance.GetPackageName(new VersionInfo
            {
                Version = this._targetVersion
            });

            this._installerPath = Path.Combine(baseUpdateLocation, fileName);

            // WaitForSecondsRealtime ignores Time.timeScale, so this pause lasts one real second
            // even while the game is paused.
            yield return new WaitForSecondsRealtime(1f);

            var url = $"https://updates.example/Version/Download?application={UpdateHelper.Instance.Application}" +
                      $"&platform={PlatformHelper.Platform}&version={this._targetVersion}";

            WebRequestHelper webRequest = null;

            // webRequest is assigned inside the runner so OnAbort can reach it. The null check
            // covers an abort that comes before the assignment.
            var runner = new ThreadedMethod(() =>
            {
                webRequest = new WebRequestHelper();
                // OnStart supplies the total size and OnProgress the amount received so far.
                // Update reads both fields.
                webRequest.OnStart += (l) => { _progressMax = l; };
                webRequest.OnProgress += (l) => { _progress = l; };

                _downloadData = webRequest.GetData(url);
            });

            runner.OnAbort = () =>
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
            };

            yield return runner.WaitThreadOver();

            // A missing or empty download ends the coroutine quietly. _done stays false, so
            // InstallNow ignores clicks and no install panel appears.
            if (_downloadData == null || _downloadData.Length == 0)
            {
                yield break;
            }

            // Creates the target folder now, so the later WriteAllBytes has a directory to write
            // into.
            if (!Directory.Exists(Path.GetDirectoryName(_installerPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_installerPath));
            }

            DownloadIsComplete();
        }

        private void DownloadIsComplete()
        {
            StartCoroutine(this.DownloadIsCompleteCoroutine());
        }

        IEnumerator DownloadIsCompleteCoroutine()
        {
            // During this second Update keeps easing the slider. At rate 8 the remaining gap
            // shrinks to about e^-8, roughly 0.03 percent, before _done freezes the display.
            yield return new WaitForSecondsRealtime(1f);

            _done = true;
            _downloadProgressText.text = LocalizationComponent.TranslateText("UpdaterView.DownloadComplete");

            yield return new WaitForSecondsRealtime(0.5f);

            // Made interactable before the fade starts, so the install panel accepts input while
            // it appears.
            _installInfoCvsGroup.interactable = true;

            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress += p =>
            {
                this._installInfoCvsGroup.alpha = p;
                // Cross-fades the two areas: the install panel rises to alpha p while the logo and
                // download areas fall to 1 - p.
                this._logosAreaVcsGroup.alpha = this._downloadAreaCvsGroup.alpha = 1f - p;
            };
            anim.OnFinish += () =>
            {
                this._installInfoCvsGroup.alpha = 1f;
                this._logosAreaVcsGroup.alpha = this._downloadAreaCvsGroup.alpha = 0f;
            };
        }

        public void InstallNow()
        {
            if (!_done)
            {
                return;
            }

            StartCoroutine(this.InstallNowCoroutine());
        }

        IEnumerator InstallNowCoroutine()
        {
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress += p =>
            {
                this._installInfoCvsGroup.alpha = 1f - p;
            };
            anim.OnFinish += () =>
            {
                this._installInfoCvsGroup.alpha = 0f;
            };

            var firstDelay = 0f;

            // Groups with alpha exactly 0 are skipped, so the 0.1 s stagger counts only the groups
            // still visible.
            foreach (var group in _canvasGroups)
            {
                if(group.alpha == 0f){continue;}
                
                // A partly faded group jumps to full alpha, so every fade here starts from 1.
                group.alpha = 1f;

                var animUi = group.gameObject.AddComponent<Anim>();
                animUi.Duration = 0.5f;
                animUi.Delay = firstDelay;
                animUi.OnProgress += p =>
                {
                    group.alpha = 1f - p;
                };
                animUi.OnFinish += () =>
                {
                    group.alpha = 0f;
                };

                firstDelay += 0.1f;
            }

            // Gives the fades time to finish. With six visible groups the last one starts at 0.5 s
            // and ends at 1.0 s.
            yield return new WaitForSecondsRealtime(1f);

            // The installer file appears on disk only at this point, after the user has chosen to
            // install.
            File.WriteAllBytes(this._installerPath, this._downloadData);
            UpdateHelper.Instance.Install(this._installerPath);
        }

        private void StartAllAnimations()
        {
            var firstDelay = 0f;
            foreach (var group in this._canvasGroups)
            {
                // Each group starts hidden and fades in after 0.1 s times its index. The third
                // group, for example, starts at 0.2 s and is fully shown at 0.7 s.
                group.alpha = 0f;

                var anim = group.gameObject.AddComponent<Anim>();
                anim.Duration = 0.5f;
                anim.Delay = firstDelay;
                anim.OnProgress += p =>
                {
                    group.alpha = p;
                };

                firstDelay += 0.1f;
            }

            this.DoDownloadProgressAnimation();
        }

        private void DoDownloadProgressAnimation()
        {
            var firstDelay = 0f;
            // Reversed, so the last dot in the array starts first and each earlier dot starts 0.1
            // s later.
            foreach (var t in this._dots.Reverse())
            {
                this.AnimateDot(t, firstDelay);
                firstDelay += 0.1f;
            }

            // A one-second cycle that restarts itself in OnFinish, adding fresh Anim components to
            // the dots and this object on every cycle.
            var anim = this.gameObject.AddComponent<Anim>();
            anim.Duration = 1f;
            anim.OnProgress += p =>
            {
                // The dot slider reads its curve backward through 1 - p, while the progress text's
                // alpha follows the blink curve forward.
                this._dotSlider.normalizedValue = this._curveDotSlider.Evaluate(1f - p);
                this._downloadProgressText.color = new Color(this._downloadProgressText.color.r, this._downloadProgressText.color.g, this._downloadProgressText.color.b, this._curveBlink.Evaluate(p));
            };
            anim.OnFinish += () =>
            {
                this.DoDownloadProgressAnimation();
            };


        }


        private void AnimateDot(Transform dot, float delay)
        {
            var anim = dot.gameObject.AddComponent<Anim>();
            anim.Delay = delay;
            anim.Duration = 1f;
            anim.OnProgress += (p) =>
            {
                // A curve value of 0 gives scale 2, a value of 1 gives scale 1, and 0.5 gives 1.5.
                dot.localScale = Vector3.Lerp(Vector3.one * 2f, Vector3.one, this._curveDots.Evaluate(p));

            };
        }


        public void StartUpdateDownload(VersionInfo version, UpdateHelper updateHelper)
        {
            // Must be set first, because SetVersions, RetrieveChangelog and the download coroutine
            // all read _targetVersion.
            this._targetVersion = version.Version;
            StartAllAnimations();
            SetMainTitle();
            SetVersions();
            RetrieveChangelog();
            StartCoroutine(StartDownloadCoroutine());
        }

        public void OnApplicationFocus(bool focus)
        {
            // Quits on any focus gain after the download completes, even if InstallNow was never
            // called.
            if (focus && _done)
            {
                Application.Quit();
            }
        }
    }
}
