/*
 * Fills a scroll list with the autorip history fetched from the cloud for one token. SetToken must
 * run before Start; without a token the object destroys itself. Start clears the list, loads the
 * element prefab and fetches the history. On success it adds the entries newest first and selects
 * the first one; on any failure or missing history the list stays empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Components.NasStats
{
    public class RipsHistoryComponent : MonoBehaviour
    {
        [SerializeField] private RipsHistoryScrollList _scrollList;

        private Tokens _token;

        public void SetToken(Tokens token)
        {
            _token = token;
        }

        IEnumerator Start()
        {
            if (_token == null)
            {
                Destroy(gameObject);
                yield break;
            }
            
            _scrollList.Clear();
            _scrollList.Init(Resources.Load("ContextualViews/NasStats/RipsHistoryElement") as GameObject, this);
            
            GetAutoripHistoryResult result = null;
            // The callback stores the response, and the yield waits for the request coroutine to
            // finish before result is read.
            yield return RvolutionCloudClient.GetAutoripHistory(_token.Token, _token.DateTimeAssignationTicks, (response) => result = response);

            if (result == null || result.ErrorCode != ErrorCode.Success || result.AutoripHistory == null)
            {
                yield break;
            }

            var autoripModels = new List<RipsHistoryModel>();

            foreach (var autoripHistory in result.AutoripHistory.OrderByDescending(k => k.DateTimeTicks))
            {
                // Example: drive letter D and file name disc.iso give D:\disc.iso. The stored
                // ticks are read as a DateTime and subtracted from the current UTC time.
                autoripModels.Add(new RipsHistoryModel()
                {
                    TitleRipped = autoripHistory.DriveLetter + ":\\" + autoripHistory.FileName,
                    Status = autoripHistory.ErrorCode,
                    TimeSinceRipped = DateTime.UtcNow - new DateTime(autoripHistory.DateTimeTicks)
                });
            }
            
            _scrollList.Add(autoripModels.ToArray());
            _scrollList.SelectFirstElement();
        }

    }
}
