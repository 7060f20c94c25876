/*
 * Per-playback switches for demo trailers, disc menus and resuming, all on by default, plus
 * optional scene timers that stay null unless given; the timers cannot be changed after
 * construction.
 */
using Assets.Scripts.Helpers.AnalyseHelpers;
using UnityEngine;
using Media = Rvolution.Api.Common.Media;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class PlayBackOptions
    {
        public bool DemoTrailerAllowed { get; set; }
        public bool BlurayMenuAllowed { get; set; }
        public bool ResumePlayingAllowed { get; set; }
        public SceneTimers SceneTimers { get; private set; }

        public PlayBackOptions(bool demoTrailerAllowed = true, bool blurayMenuAllowed = true,
            bool resumePlayingAllowed = true, SceneTimers sceneTimers = null)
        {
            DemoTrailerAllowed = demoTrailerAllowed;
            BlurayMenuAllowed = blurayMenuAllowed;
            ResumePlayingAllowed = resumePlayingAllowed;
            SceneTimers = sceneTimers;
        }
    }
}
