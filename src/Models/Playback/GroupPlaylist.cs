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
        /// Takes the buttons in their menu order, or shuffled when isRandom is set. isLooping is
        /// taken in the caller's form; the play overlay plays the list once and reads no loop flag.
        /// </summary>
        public GroupPlaylist(IEnumerable<Button> buttons, bool isLooping, bool isRandom)
        {
            MediasToPlay = new List<Button>(buttons);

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
    }
}
