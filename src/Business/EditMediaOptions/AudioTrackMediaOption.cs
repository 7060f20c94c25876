/*
 * Edits the order of a media's audio tracks. Value reads the tracks from TechnicalInfo, may move
 * one track in the interface language to a fixed slot, and then sorts by UserIndex. SetValue
 * numbers the given tracks 0, 1, 2 in array order as their UserIndex and stores the array.
 * DisplayValue lists the tracks as text through TechnicalInfoHelper, shortened near 60 characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Business.EditMediaOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers.TechnicalInformation;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class AudioTrackMediaOption : AbstractMediaOption
  {
    public AudioTrackMediaOption(Media media) : base(media)
    {
    }

    public override EditMediaOptionButtonType ButtonType
    {
      get { return EditMediaOptionButtonType.EditableListAudioTrackPicker; }
    }

    public override string DisplayValue
    {
      get
      {
        // Starts as a single space, which is also the result when there are no tracks.
        string value = " ";

        if (Value != null && (Value as AudioTrackTechnicalInfo[]).Any())
        {
          foreach (var audioTrack in (Value as AudioTrackTechnicalInfo[]))
          {
            value = value + TechnicalInfoHelper.ConvertAudioTrackToString(audioTrack) + ", ";
          }

          // Every entry ends with ", ", so cutting at the last comma removes the trailing
          // separator.
          int lastIndexOfComa = value.LastIndexOf(',');
          if (lastIndexOfComa != -1)
          {
            value = value.Substring(0, lastIndexOfComa);
          }

          // Text over 60 characters is cut to 60, then back to the last complete track, and marked
          // with " [...]".
          if (value.Length > 60)
          {
            value = value.Substring(0, 60);

            lastIndexOfComa = value.LastIndexOf(',');
            if (lastIndexOfComa != -1)
            {
              value = value.Substring(0, lastIndexOfComa);
            }

            value += " [...]";
          }
        }

        return value;
      }
    }

    public override bool IsVisible
    {
      get { return true; }
    }

    public override string Logo
    {
      get { return "ContextualViews/icons/128x128/edit-option-languages"; }
    }

    public override string Name
    {
      get { return LocalizationComponent.TranslateText("EditMedia.AudioTrack"); }
    }

    public override object Value
    {
      get
      {
        List<string> choicesList = new List<string>();
        // The tracks are reordered on every read into a new array; nothing is written back to the
        // media here.
        return GetAudioTracksOrdered(_media.TechnicalInfo.AudioTrackTechnicalInfos);
      }
    }

    /// <summary>
    /// Finds the first track whose language matches the two-letter interface language and whose
    /// index lies past the target slot, removes it, and reinserts it at that slot. Example with
    /// slot 2, a French interface and tracks [en, fr, de, es, fr]: the fr at index 1 is skipped
    /// because 1 is not above 2, so the fr at index 4 moves to index 2, giving [en, fr, fr, de,
    /// es].
    /// </summary>
    private AudioTrackTechnicalInfo[] GetAudioTracksOrdered(AudioTrackTechnicalInfo[] audioTracks)
    {
      // The target slot is index 2 for regular media and index 1 for trailers.
      int userLanguageAudioTrackPosition = 2;

      if (_media.Type == MediaType.Trailer)
      {
        userLanguageAudioTrackPosition = 1;
      }

      var unOrderedAudioTracks = new List<AudioTrackTechnicalInfo>();

      // The InterfaceLanguage setting must be a culture name that CultureInfo accepts. Both sides
      // of the match are lower-cased, so the comparison ignores case.
      var userInterfaceLanguage = new CultureInfo(RvolutionBusiness.Instance.Settings.InterfaceLanguage).TwoLetterISOLanguageName.ToLowerInvariant();

      var userLanguageAudioTrack = audioTracks.Select((value, index) => new
      {
        Value = value,
        Index = index
      }).FirstOrDefault(k => k.Value.Language.ToLowerInvariant() == userInterfaceLanguage && k.Index > userLanguageAudioTrackPosition)?.Value;

      if (userLanguageAudioTrack != null)
      {
        var tracks = audioTracks.Where(k => k != userLanguageAudioTrack).ToArray();
        unOrderedAudioTracks.AddRange(tracks);
        unOrderedAudioTracks.Insert(Math.Min(unOrderedAudioTracks.Count, userLanguageAudioTrackPosition), userLanguageAudioTrack);
      }
      else
      {
        unOrderedAudioTracks.AddRange(audioTracks);
      }

      // LINQ's OrderBy is stable, so this sort by UserIndex overrides the move above. The move
      // only changes order among tracks that share a UserIndex.
      unOrderedAudioTracks = unOrderedAudioTracks.OrderBy(k => k.UserIndex).ToList();

      return unOrderedAudioTracks.ToArray();
    }

    public override bool SetValue(object value)
    {
      try
      {
        List<AudioTrackTechnicalInfo> audioList = new List<AudioTrackTechnicalInfo>();
        int audioTrackIndex = 0;
        // UserIndex is written onto the passed objects themselves, so the array stored below
        // carries the new order numbers that Value later sorts by.
        foreach (AudioTrackTechnicalInfo audioTrackTechnicalInfo in (value as AudioTrackTechnicalInfo[]))
        {
          audioTrackTechnicalInfo.UserIndex = audioTrackIndex;
          audioList.Add(audioTrackTechnicalInfo);
          audioTrackIndex++;
        }
        _media.TechnicalInfo.AudioTrackTechnicalInfos = (value as AudioTrackTechnicalInfo[]);
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
