/*
 * Holds a soundtrack id, a default-soundtrack flag, a button and whether that button needs
 * updating.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers.Soundtrack
{
    internal class NextSoundtrack
    {
        public string SoundtrackId { get; set; }
        public bool IsDefaultSoundtrack { get; set; }
        public Button CurrentButton { get; set; }
        public bool NeedToUpdateButton { get; set; }
    }
}
