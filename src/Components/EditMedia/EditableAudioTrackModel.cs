/*
 * Holds one audio track, the component that owns it, and whether it is being moved.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.EditMedia
{
    public class EditableAudioTrackModel
    {
        public AudioTrackTechnicalInfo AudioTrack;
        public EditableAudioTracksComponent ControllerComponent;
        public bool IsMoving;
    }
}
