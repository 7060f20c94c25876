/*
 * Builds the row of audio tracks shown in the synopsis. It reuses AudioTrackComponent children
 * already under this object and instantiates new ones, separated by pipe objects, when more are
 * needed. SelectTracksToDisplay picks at most two tracks, or three when the last menu is the
 * reader, and can pull forward a track in the interface language. Leftover children from a longer
 * previous list are destroyed after the loop. With no tracks, the logo is hidden and every
 * container child is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class AudioTracksComponent : MonoBehaviour
    {
        [SerializeField]
        private AudioTrackComponent _audioTrackPrefab;
        [SerializeField]
        private GameObject _pipe;
        [SerializeField]
        private GameObject _audioTracksContainer;
        [SerializeField]
        private Image _audioTracksLogo;

        /// <summary>
        /// Snapshots taken at each SetValue call. Components instantiated during the loop are not
        /// added to them.
        /// </summary>
        AudioTrackComponent[] _audioTrackComponents;
		PipeComponent[] _pipeComponents;

        public IEnumerator SetValue(AudioTrackTechnicalInfo[] audioTracks)
        {
            if (null == audioTracks || !audioTracks.Any())
            {
                _audioTracksLogo.enabled = false;
                CleanAllAudioTracks();
                yield break;
            }
            _audioTracksLogo.enabled = true;

            _audioTrackComponents = GetComponentsInChildren<AudioTrackComponent>();
            _pipeComponents = GetComponentsInChildren<PipeComponent>();

            int index = 0;

            var tracksSelectedToDisplay = SelectTracksToDisplay(audioTracks);
            foreach (var audioTrack in tracksSelectedToDisplay)
            {
                // Past the end of the existing components, a pipe is placed before each new track
                // except at index 0, then a new track is instantiated in the container.
                if (index >= _audioTrackComponents.Length)
                {
                    if (index != 0)
                    {
                        Instantiate(_pipe, _audioTracksContainer.transform);
                    }
                    var newAudioTrackComponent = Instantiate(_audioTrackPrefab, _audioTracksContainer.transform);
                    yield return newAudioTrackComponent.SetAudioTrack(audioTrack);
                }
                else
                {
                    yield return _audioTrackComponents[index].SetAudioTrack(audioTrack);
                }

                index++;
            }

            // Components left over from a previous, longer list are destroyed together with the
            // pipe that precedes each one.
            for (int j = index; j < _audioTrackComponents.Length; j++)
            {
                Destroy(_audioTrackComponents[j].gameObject);
				Destroy (_pipeComponents[j-1].gameObject);
            }
        }

        List<AudioTrackTechnicalInfo> SelectTracksToDisplay(AudioTrackTechnicalInfo[] audioTracks)
        {
            int audioTrackCountNeeded = 2;
            // The reader menu shows three tracks, and every other menu shows two.
            if (MenuManagerComponent.Instance.LastMenuComponent.MenuModel.Code == MenuCode.Reader)
            {
                audioTrackCountNeeded = 3;
            }

            var resultAudioTrack = new List<AudioTrackTechnicalInfo>();

            var userInterfaceLanguage = new System.Globalization.CultureInfo((RvolutionBusiness.Instance.Settings.InterfaceLanguage)).TwoLetterISOLanguageName.ToLowerInvariant();

            // Finds the first track in the interface language that lies beyond the visible count,
            // meaning one that would otherwise be cut off. With 2 needed, only indices 2 and up
            // qualify.
            var userLanguageAudioTrack = audioTracks.Select((value, index) => new { value, index }).FirstOrDefault(k => k.value.Language?.ToLowerInvariant() == userInterfaceLanguage && k.index > audioTrackCountNeeded -1)?.value;

            if (userLanguageAudioTrack != null)
            {
                var audioTracksWithoutUserLanguage = audioTracks.Where(k => k != userLanguageAudioTrack).ToArray();
                resultAudioTrack.AddRange(audioTracksWithoutUserLanguage);
                // Reinserts that track at index audioTrackCountNeeded - 1, the last visible slot,
                // clamped to the list size.
                resultAudioTrack.Insert(Math.Min(resultAudioTrack.Count, audioTrackCountNeeded -1), userLanguageAudioTrack);
            }
            else
            {
                resultAudioTrack.AddRange(audioTracks);
            }

            // The sort by UserIndex runs after the insertion. OrderBy is stable, so the position
            // built above only decides ties, and Take then keeps the first audioTrackCountNeeded.
            resultAudioTrack = resultAudioTrack.OrderBy(k => k.UserIndex).ToList();
            return resultAudioTrack.Take(audioTrackCountNeeded).ToList();
        }

        void CleanAllAudioTracks()
        {
            // Removes every child, both pipes and tracks.
            foreach (Transform child in _audioTracksContainer.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
