/*
 * Edits a media's actor list as a string array and shows it as one comma-separated line. Long
 * lists are cut back to whole names near 60 characters.
 */
using System;
using Assets.Scripts.Components;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class ActorsMediaOption : AbstractMediaOption
  {
    public ActorsMediaOption(Media media) : base(media)
    {
    }

    public override EditMediaOptionButtonType ButtonType
    {
      get { return EditMediaOptionButtonType.EditableList; }
    }

    public override string DisplayValue
    {
      get
      {
        // A null or empty actor array shows as an empty string, so the loop below always has at
        // least one name.
        if (_media.Actors == null || _media.Actors.Length == 0)
        {
          return "";
        }

        object value = Value;
        String displayValue = "";
        foreach (string actor in (value as String[]))
        {
          displayValue = displayValue + (actor + ", ");
        }
        // Every actor is followed by ", ", so cutting at the last comma drops the trailing
        // separator: {"A","B"} gives "A, B, " and then "A, B".
        displayValue = displayValue.Substring(0, displayValue.LastIndexOf(','));
        // Text longer than 60 characters is cut to 60, then back to the last complete name, and "
        // [...]" is appended.
        if (displayValue.Length > 60)
        {
          displayValue = displayValue.Substring(0, 60);
          // If the first 60 chars hold no comma, the cut at 60 is kept as is.
          int lastComma = displayValue.LastIndexOf(',');
          if (lastComma >= 0)
          {
            displayValue = displayValue.Substring(0, lastComma);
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
      get { return "ContextualViews/icons/128x128/edit-option-actors"; }
    }

    public override string Name
    {
      get { return
          LocalizationComponent.TranslateText("EditMedia.Actors");
      }
    }

    public override object Value
    {
      get { return _media.Actors; }
    }

    public override bool SetValue(object value)
    {
      // A non-array value is stored as null rather than failing, because the as cast yields null
      // instead of throwing.
      try
      {
        _media.Actors = (value as string[]);
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
