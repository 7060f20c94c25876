/*
 * Shows statistics for the user's NAS devices: storage use of the E: partition, the health of up
 * to eight disks and the progress of disc rips. Start fetches the account tokens from
 * RvolutionCloudClient and keeps those of the NAS token type. If any remain, it requests stats for
 * the token at _index, and Update then requests again every ten seconds. Left and right input move
 * _index through the tokens with wrap-around, and only a changed index starts a new request.
 * _retrievingStats is shared by every path: it blocks overlapping requests and index changes while
 * a response is pending. OnSubmit opens the rips history popup for the selected token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Controllers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.NAS;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NasStats
{
    public class NasStatsComponent : MonoBehaviour
    {
        [SerializeField]
        private Slider _storageInfoSlider;
        [SerializeField]
        private Text _storageInfoText;
        [SerializeField]
        private Text _nasTitleText;
        [SerializeField]
        private NasStatsDiscRipProgress[] _ripsProgress;
        [SerializeField]
        private NasStatsDiskStatus[] _disksStatus;
        [SerializeField]
        private GameObject _noNasOwnedObj;
        [SerializeField]
        private GameObject _statsObj;
        [SerializeField]
        private GameObject _noStatsObj;
        [SerializeField]
        private GameObject _arrowsObj;

        /// <summary>
        /// Index used by the last request started. It is set to -1 before the first request so that
        /// CheckIndexAndRefreshStats fetches at startup.
        /// </summary>
        private int _lastIndex;
        /// <summary>
        /// Position in _nasTokens of the NAS being displayed. Next and Previous keep it within 0 to
        /// Length - 1.
        /// </summary>
        private int _index;
        private Tokens[] _nasTokens;
        /// <summary>
        /// True from the start of a GetNasStats request until its display is done or it fails.
        /// While it is set, Next and Previous ignore input and another GetNasStats returns at once.
        /// </summary>
        private bool _retrievingStats;
        /// <summary>
        /// Seconds left before Update starts the next periodic request. GetNasStats resets it to
        /// the interval when it begins.
        /// </summary>
        private float _timerUntilNextStatsNasUpdate;
        private const float GET_NAS_STATS_INTERVAL_IN_SECONDS = 10;


        /// <summary>
        /// Fills the slider with the used fraction, (max - free) / max, so free 25 and max 100 give
        /// 0.75. Both sizes are divided by 1024² and truncated, not rounded, to two decimals before
        /// they go into the localized format. For example, free 3,000,000 gives 2.861..., times 100
        /// is 286.1, truncated to 286, shown as 2.86.
        /// </summary>
        public void SetRAIDStorageInfo(long free, long max)
        {
            _storageInfoSlider.value = (max - free) / (float)max;

            var gb = Math.Pow(1024, 2);

            var sizeFreeText = free / gb;
            var sizeMaxText = max / gb;

            _storageInfoText.text = string.Format(LocalizationComponent.TranslateText("NasStats.StorageInfo"), Math.Truncate(sizeFreeText * 100) / 100, Math.Truncate(sizeMaxText * 100) / 100);
        }

        private IEnumerator Start()
        {
            // -1 differs from the initial _index of 0, so the first CheckIndexAndRefreshStats call
            // is not skipped.
            _lastIndex = -1;
            _timerUntilNextStatsNasUpdate = GET_NAS_STATS_INTERVAL_IN_SECONDS;

            // InputsController events are static, so OnDestroy must remove these handlers.
            InputsController.OnLeft += Previous;
            InputsController.OnRight += Next;

            _statsObj.SetActive(false);
            _arrowsObj.SetActive(false);
            _noNasOwnedObj.SetActive(false);
            _nasTitleText.text = "";

            // Waits for the token request. RetrieveNasTokens always assigns _nasTokens, using an
            // empty array on failure, so the Any() check below never sees null.
            yield return RetrieveNasTokens();

            if (!_nasTokens.Any())
            {
                ShowNoNasOwnedScreen();
                yield break;
            }

            // The arrows are shown only when there is more than one NAS to cycle through.
            _arrowsObj.SetActive(_nasTokens.Length > 1);

            CheckIndexAndRefreshStats();
        }

        private void Update()
        {
            // No periodic refresh runs before Start has loaded tokens, or when there are none.
            if (_nasTokens == null || _nasTokens.Length == 0)
            {
                return;
            }

            _timerUntilNextStatsNasUpdate -= Time.deltaTime;
            // Once the countdown passes zero a request starts. GetNasStats resets the timer
            // itself, except when it returns early because another request is still in progress.
            if (_timerUntilNextStatsNasUpdate < 0)
            {
                StartCoroutine(GetNasStats());
            }
        }

        /// <summary>
        /// Starts a request only when the selected index has moved since the last one. With a
        /// single NAS, Next turns index 0 into 1, wraps it back to 0, and nothing is fetched.
        /// </summary>
        private void CheckIndexAndRefreshStats()
        {
            if (_index == _lastIndex)
            {
                return;
            }
            _lastIndex = _index;

            StartCoroutine(GetNasStats());
        }

        private void Next()
        {
            // Input is global, so this handler acts only when this component's view is the one
            // NavigationController treats as active.
            if (NavigationController.Instance.CurrentActiveView != this.GetComponent<ViewComponent>())
            {
                return;
            }

            // Blocking input while a request is pending keeps _index fixed, because GetNasStats
            // and DisplayRipsProgress read _nasTokens[_index] after the response arrives.
            if (_retrievingStats || _nasTokens == null || _nasTokens.Length == 0)
            {
                return;
            }

            // Wraps to the first NAS: with 3 tokens, index 2 becomes 3 and is reset to 0.
            _index++;
            if (_index > _nasTokens.Length - 1)
            {
                _index = 0;
            }

            CheckIndexAndRefreshStats();
        }

        private void Previous()
        {
            if (NavigationController.Instance.CurrentActiveView != this.GetComponent<ViewComponent>())
            {
                return;
            }

            if (_retrievingStats || _nasTokens == null || _nasTokens.Length == 0)
            {
                return;
            }

            // Wraps to the last NAS: with 3 tokens, index 0 becomes -1 and is set to 2.
            _index--;
            if (_index < 0)
            {
                _index = _nasTokens.Length - 1;
            }

            CheckIndexAndRefreshStats();
        }

        private void ShowNoNasOwnedScreen()
        {
            _noNasOwnedObj.SetActive(true);
        }

        /// <summary>
        /// GetTokens invokes a callback while the coroutine waits, and the callback stores the
        /// result. The result is accepted only when it is non-null, has a token list and reports
        /// success.
        /// </summary>
        private IEnumerator RetrieveNasTokens()
        {
            TokensResult resultGetTokens = null;

            yield return RvolutionCloudClient.GetTokens(k =>
            {
                resultGetTokens = k;
            });


            if (resultGetTokens != null
                && resultGetTokens.Tokens != null
                && resultGetTokens.ErrorCode == ErrorCode.Success)
            {
                // Only tokens of type "rvolutionnas" are kept, compared case-insensitively. A failed
                // call leaves an empty array, which shows the no-NAS screen.
                var tokens = resultGetTokens.Tokens.Where(k => k.TokenType.ToLowerInvariant() == "valvatronas")
                    .ToList();

                _nasTokens = tokens.ToArray();
            }
            else
            {
                _nasTokens = new Tokens[0];
            }
        }

        /// <summary>
        /// Requests and displays the stats for the NAS at _index. While the screen saver is
        /// sleeping, the request is skipped and the timer restarted, which pauses polling. The
        /// token is read before the wait. The stats and no-stats objects are toggled from the
        /// result before any content is filled in.
        /// </summary>
        private IEnumerator GetNasStats()
        {
            if (ScreenSaverComponent.Instance.IsSleeping)
            {
                _timerUntilNextStatsNasUpdate = GET_NAS_STATS_INTERVAL_IN_SECONDS;
                yield break;
            }

            if (_retrievingStats)
            {
                yield break;
            }
            _retrievingStats = true;

            // Restarting the timer here makes the ten seconds count from the start of this
            // request, whether it is periodic or caused by a NAS change.
            _timerUntilNextStatsNasUpdate = GET_NAS_STATS_INTERVAL_IN_SECONDS;

            var token = _nasTokens[_index].Token;
            GetStatsNasResult result = null;
            yield return RvolutionCloudClient.GetNASStats(token, k =>
            {
                result = k;
            });

            var statsnasLog = result?.StatNasLog;

            // A missing log and a non-success error code both count as no stats.
            bool hasStatsNas = statsnasLog != null && result.ErrorCode == ErrorCode.Success;

            _statsObj.SetActive(hasStatsNas);
            _noStatsObj.SetActive(!hasStatsNas);

            if (!hasStatsNas)
            {
                // This exit is outside the try below, so the flag must be cleared here.
                _retrievingStats = false;
                yield break;
            }

            // The title is the bare token when no host name is reported, otherwise the form "host
            // (token)".
            if (string.IsNullOrWhiteSpace(statsnasLog.Hostname))
            {
                _nasTitleText.text = token;
            }
            else
            {
                _nasTitleText.text = statsnasLog.Hostname + " (" + token + ")";
            }

            // The finally clears _retrievingStats even if a display step throws, so navigation and
            // later requests are not left blocked.
            try
            {
                DisplayRAIDStorageInfo(statsnasLog);
                DisplayDisksStatus(statsnasLog);
                DisplayRipsProgress(statsnasLog);

                // Makes this view NavigationController's current one, passing its Target, after
                // the content is filled in.
                NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), GetComponent<ViewComponent>().Target);
            }
            finally
            {
                _retrievingStats = false;
            }
        }

        /// <summary>
        /// Keeps only rips updated after the token's assignment time (compared as ticks), sorts
        /// them by drive letter and writes the filtered list back into the log. Slot i shows rip i,
        /// and slots beyond the rip count are hidden. A rip with a blank file name hides its own
        /// slot; the next rip does not move up to take its place.
        /// </summary>
        private void DisplayRipsProgress(StatNasLog statsnasLog)
        {
            statsnasLog.Rips = statsnasLog.Rips ?? new List<RipsInProgress>();
            statsnasLog.Rips = statsnasLog.Rips
                .Where(k => k.LastUpdateUTCTicks > _nasTokens[_index].DateTimeAssignationTicks)
                .OrderBy(k => k.DriveLetter)
                .ToList();

            try
            {
                for (int i = 0; i < _ripsProgress.Length; i++)
                {
                    if (i < statsnasLog.Rips.Count)
                    {
                        _ripsProgress[i].gameObject.SetActive(true);
                        var rip = statsnasLog.Rips[i];

                        if (IsMessageInvalidOrEmpty(rip))
                        {
                            _ripsProgress[i].gameObject.SetActive(false);
                            continue;
                        }

                        var ripTitle = rip.DriveLetter + ":\\" + rip.FileName;
                        // Titles longer than 25 characters are cut. D:\ followed by a 30-character
                        // file name (33 characters) keeps the prefix and the first 22 characters
                        // of the name.
                        int maxLength = 20 + 5;
                        if (ripTitle.Length > maxLength)
                        {
                            ripTitle = ripTitle.Substring(0, maxLength);
                        }
                        // Progress is formatted with the culture last used in the configuration,
                        // so the decimal separator follows that culture.
                        string ripProgress = rip.Progress.ToString(CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Configuration.LastCultureUsed)) + "%";


                        _ripsProgress[i].SetRipProgress(ripTitle, ripProgress,rip.ProgressMessage, rip.ResultMessage);
                    }
                    else
                    {
                        _ripsProgress[i].gameObject.SetActive(false);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the remaining slots from updating but is only logged, so
                // GetNasStats still goes on to set the active view.
                Debug.LogError("error display rips : " + e.Message);
            }

        }

        private bool IsMessageInvalidOrEmpty(RipsInProgress ripProgress)
        {
            return string.IsNullOrWhiteSpace(ripProgress.FileName);
        }

        /// <summary>
        /// Shows storage only for the partition whose drive name starts with "e:", in any case.
        /// With no such partition or no partition list, the slider and text keep their previous
        /// values. SingleOrDefault throws when two partitions match, which ends GetNasStats through
        /// its finally.
        /// </summary>
        private void DisplayRAIDStorageInfo(StatNasLog statsnasLog)
        {
            var raidPartition = statsnasLog.Partitions?.Where(k => k.Drive.ToLowerInvariant().StartsWith("e:")).SingleOrDefault();
            if (raidPartition != null)
            {
                SetRAIDStorageInfo(raidPartition.FreeSpace, raidPartition.TotalSpace);
            }
        }

        /// <summary>
        /// Walks eight fixed slots for disk numbers 1 to 8, so _disksStatus needs at least eight
        /// entries. Slot i shows the disk whose HardDiskNumber is i + 1 and is hidden when no such
        /// disk is reported. Disks numbered above 8 are not shown.
        /// </summary>
        private void DisplayDisksStatus(StatNasLog statsnasLog)
        {
            for (int i = 0; i < 8; i++)
            {
                var diskInfo = statsnasLog.DiskInfos?.Where(k => k.HardDiskNumber == i + 1).SingleOrDefault();
                if (diskInfo != null)
                {
                    _disksStatus[i].gameObject.SetActive(true);
                    _disksStatus[i].SetDiskStatus(i + 1, diskInfo.Health);
                }
                else
                {
                    _disksStatus[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Opens the rips history popup for the selected NAS, and does nothing when no tokens are
        /// loaded.
        /// </summary>
        public void OnSubmit()
        {
            if (_nasTokens == null || _nasTokens.Length == 0)
            {
                return;
            }
            StartCoroutine(ShowRipsHistory());
        }

        private IEnumerator ShowRipsHistory()
        {
            RipsHistoryComponent ripsHistoryComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<RipsHistoryComponent>(
                "ContextualViews/NasStats/RipsHistoryView",
                view => { ripsHistoryComponent = view; });

            // The token is read after the popup finishes loading, so it reflects _index at that
            // moment.
            ripsHistoryComponent.SetToken(_nasTokens[_index]);
        }

        /// <summary>
        /// Removes the static input handlers added in Start so that a destroyed instance is no
        /// longer called.
        /// </summary>
        private void OnDestroy()
        {
            InputsController.OnLeft -= Previous;
            InputsController.OnRight -= Next;
        }
    }
}
