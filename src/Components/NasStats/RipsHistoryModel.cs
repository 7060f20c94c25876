/*
 * Carries one rip entry's elapsed time, drive-qualified path and status to its list element.
 */
using System;
using Rvolution.Api.Common;
namespace Assets.Scripts.Components.NasStats
{
    public class RipsHistoryModel
    {
        public TimeSpan TimeSinceRipped;
        public string TitleRipped;
        public string Status;
    }
}
