using System;
using System.Collections.Generic;
using Rvolution.Api.Common;

namespace Assets.Scripts.Models.Playback
{
    /// <summary>
    /// The buttons of a group, in the order they are to be played.
    /// </summary>
    public class GroupPlaylist
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// Takes the buttons in their menu order, or shuffled when isRandom is set.
        /// </summary>
        public GroupPlaylist(IEnumerable<Button> buttons, bool isLooping, bool isRandom)
        {
            MediasToPlay = new List<Button>(buttons);
            IsLooping = isLooping;

            if (isRandom)
            {
                // Fisher-Yates shuffle.
                for (int i = MediasToPlay.Count - 1; i > 0; i--)
                {
                    int j = Random.Next(i + 1);
                    Button swap = MediasToPlay[i];
                    MediasToPlay[i] = MediasToPlay[j];
                    MediasToPlay[j] = swap;
                }
            }
        }

        public List<Button> MediasToPlay { get; private set; }

        /// <summary>
        /// The playlist starts again after its last media.
        /// </summary>
        public bool IsLooping { get; private set; }
    }
}
