/*
 * Holds one key component, set in the inspector, for each button of the virtual remote. These
 * cover transport, colour, navigation, volume, page, digit, subtitle, audio, power and close keys.
 * There is no logic here; each field only refers to a VirtualRemoteKeyComponent in the scene.
 */
using UnityEngine;

namespace Assets.Scripts.Components.VirtualRemote
{
    public class VirtualRemoteKeyboardComponent: MonoBehaviour
    {
        /// <summary>
        /// The fields are public so that Unity serializes them and each key can be assigned in the
        /// inspector. Any field left unassigned stays null.
        /// </summary>
        public VirtualRemoteKeyComponent Prev;
        public VirtualRemoteKeyComponent Play;
        public VirtualRemoteKeyComponent Next;
        public VirtualRemoteKeyComponent Rvolution;
        public VirtualRemoteKeyComponent Repeat;
        public VirtualRemoteKeyComponent Red;
        public VirtualRemoteKeyComponent Green;
        public VirtualRemoteKeyComponent Yellow;
        public VirtualRemoteKeyComponent Blue;
        public VirtualRemoteKeyComponent Home;
        public VirtualRemoteKeyComponent Info;
        public VirtualRemoteKeyComponent Menu;
        public VirtualRemoteKeyComponent Back;
        public VirtualRemoteKeyComponent Up;
        public VirtualRemoteKeyComponent Down;
        public VirtualRemoteKeyComponent Left;
        public VirtualRemoteKeyComponent Right;
        public VirtualRemoteKeyComponent Ok;
        public VirtualRemoteKeyComponent Power;
        public VirtualRemoteKeyComponent Zoom;
        public VirtualRemoteKeyComponent Delete;
        public VirtualRemoteKeyComponent ThreeD;
        public VirtualRemoteKeyComponent VolUp;
        public VirtualRemoteKeyComponent VolDown;
        public VirtualRemoteKeyComponent AspRatio;
        public VirtualRemoteKeyComponent VolMute;
        public VirtualRemoteKeyComponent PageUp;
        public VirtualRemoteKeyComponent PageDown;
        /// <summary>
        /// The ten digit keys, declared from 1 to 9 and then 0.
        /// </summary>
        public VirtualRemoteKeyComponent Keycode_1;
        public VirtualRemoteKeyComponent Keycode_2;
        public VirtualRemoteKeyComponent Keycode_3;
        public VirtualRemoteKeyComponent Keycode_4;
        public VirtualRemoteKeyComponent Keycode_5;
        public VirtualRemoteKeyComponent Keycode_6;
        public VirtualRemoteKeyComponent Keycode_7;
        public VirtualRemoteKeyComponent Keycode_8;
        public VirtualRemoteKeyComponent Keycode_9;
        public VirtualRemoteKeyComponent Keycode_0;
        public VirtualRemoteKeyComponent Subtitle;
        public VirtualRemoteKeyComponent Audio;
        public VirtualRemoteKeyComponent Close;
    }
}
