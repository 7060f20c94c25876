/*
 * Edits which demo trailers play with a media, kept as an ordered array of DemoTrailerAssociation
 * held by this option rather than on the Media. The constructor takes the catalogue of all demo
 * trailers and the current associations. Value exposes the associated paths by Position. SetValue
 * rebuilds the associations from chosen paths that exist in the catalogue and numbers them from 0,
 * and callers read the result back through GetDemoTrailersAssociated. The media's
 * IsDemoTrailerEnabled flag separates an explicit "none" from an empty list, which shows as
 * "Auto".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business.EditMediaOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class DemoTrailersMediaOption : AbstractMediaOption, IChoicesMediaOption
  {
    #region FIELDS

    /// <summary>
    /// Catalogue that SetValue matches chosen paths against; paths missing from it are dropped.
    /// </summary>
    private DemoTrailerModel[] _allDemoTrailers;
    /// <summary>
    /// Current associations. SetValue replaces the whole array and never edits it in place.
    /// </summary>
    private DemoTrailerAssociation[] _demoTrailersAssociated;

    #endregion

    #region CONSTRUCTORS

    public DemoTrailersMediaOption(Media media, DemoTrailerModel[] allDemoTrailers, DemoTrailerAssociation[] demoTrailersAssociated) : base(media)
    {
      _allDemoTrailers = allDemoTrailers;
      _demoTrailersAssociated = demoTrailersAssociated;
    }

    #endregion

    #region PROPERTIES

    public override EditMediaOptionButtonType ButtonType
    {
      get { return EditMediaOptionButtonType.EditableListWithDemoTrailerPicker; }
    }

    public override string DisplayValue
    {
      get
      {
        // Disabled trailers show "None" whatever associations remain, because the explicit-none
        // case in SetValue leaves them untouched.
        if (_media.IsDemoTrailerEnabled == false)
        {
          return "None";
        }

        if (Value == null)
        {
          return "Auto";
        }

        // An empty association list means no explicit choice and shows as "Auto".
        if ((Value as string[]).Any() == false)
        {
          return "Auto";
        }

        string displayValue = "";

        foreach (var episode in Value as string[])
        {
          // Each path shows as a bare file name. The text after the last '<' or '>' is kept,
          // backslashes become slashes, and the extension is dropped, so "<box>C:\movies\clip.mp4"
          // shows as "clip".
          var boxPath = Path.GetFileNameWithoutExtension(episode.Split('<', '>').Last().Replace('\\', '/'));

          displayValue += boxPath + ", ";
        }

        if (displayValue.LastIndexOf(',') != -1)
        {
          displayValue = displayValue.Substring(0, displayValue.LastIndexOf(','));
        }

        // Text over 60 characters is cut to 60, then back to the last full name, and " [...]" is
        // appended.
        if (displayValue.Length > 60)
        {
          displayValue = displayValue.Substring(0, 60);

          if (displayValue.LastIndexOf(',') != -1)
          {
            displayValue = displayValue.Substring(0, displayValue.LastIndexOf(','));
          }
          displayValue += " [...]";
        }
        return displayValue;
      }
    }

    public override bool IsVisible
    {
      get { return true; }
    }

    public override string Logo
    {
      get { return "ContextualViews/icons/128x128/edit-option-trailer"; }
    }

    public override string Name
    {
      get { return LocalizationComponent.TranslateText("EditMedia.DemoTrailers"); }
    }

    public override object Value
    {
      get
      {
        List<string> listChoice = new List<string>();

        // Order comes from Position rather than array order, so the associations may be stored
        // unsorted.
        foreach (DemoTrailerAssociation inDemoTrailerAssociation in _demoTrailersAssociated.OrderBy(k => k.Position).ToList())
        {
          listChoice.Add(inDemoTrailerAssociation.Path);
        }

        return listChoice.ToArray();
      }
    }

    public override bool SetValue(object value)
    {
      try
      {
        var inDemoTrailersChoicesPath = value as string[];

        // A single "[EXPLICITLY_NONE]" entry only disables trailers and keeps the previous
        // associations. A null value throws on Length and returns false.
        if (inDemoTrailersChoicesPath.Length == 1 && inDemoTrailersChoicesPath[0] == "[EXPLICITLY_NONE]")
        {
          _media.IsDemoTrailerEnabled = false;
          return true;
        }

        List<DemoTrailerAssociation> toSet = new List<DemoTrailerAssociation>();

        var index = 0;

        foreach (var path in inDemoTrailersChoicesPath)
        {
          // SingleOrDefault throws when two catalogue entries share a path. That ends in the
          // catch, which returns false with nothing changed.
          var matchingDemoTrailers = this._allDemoTrailers.Where(k => k.Path == path).SingleOrDefault();
          if (matchingDemoTrailers != null)
          {
            toSet.Add(new DemoTrailerAssociation()
            {
              Id = matchingDemoTrailers.Id,
              Hash = matchingDemoTrailers.Hash,
              Path = matchingDemoTrailers.Path,
              Position = index
            });
            // Position counts only matched paths, so skipped paths leave no gaps: ["p1",
            // "unknown", "p2"] gives positions 0 and 1.
            index++;
          }
        }

        this._demoTrailersAssociated = toSet.ToArray();
        // Any list other than the explicit-none marker re-enables trailers, even an empty one,
        // which then shows as "Auto".
        _media.IsDemoTrailerEnabled = true;
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Returns the array that the last successful SetValue built, or the constructor's array if
    /// none has run.
    /// </summary>
    public DemoTrailerAssociation[] GetDemoTrailersAssociated()
    {
      return _demoTrailersAssociated;
    }

    #endregion

    #region METHODS

    /// <summary>
    /// Offers the image and text item types, keyed as "EditMedia.&lt;type&gt;" and taken from the
    /// additional item table.
    /// </summary>
    public Dictionary<string, TechnicalLogo> GetChoices()
    {
      Dictionary<string, TechnicalLogo> choicesDictionnary = new Dictionary<string, TechnicalLogo>();
      //Picture
      choicesDictionnary.Add("EditMedia." + AdditionalItemType.Image,
        MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Image.ToString()]);

      //Text
      choicesDictionnary.Add("EditMedia." + AdditionalItemType.Text,
        MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Text.ToString()]);
      return choicesDictionnary;
    }

    #endregion
  }
}
