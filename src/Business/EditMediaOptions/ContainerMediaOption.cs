/*
 * Edits the container string in a media's technical info and offers MediaDictionary.ContainerList
 * as choices. Value returns the stored container unchanged.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class ContainerMediaOption : AbstractMediaOption, IChoicesMediaOption
  {
    public ContainerMediaOption(Media media) : base(media)
    {
    }

    public override EditMediaOptionButtonType ButtonType
    {
      get { return EditMediaOptionButtonType.Choices; }
    }

    public override bool IsVisible
    {
      get { return true; }
    }

    public override string Logo
    {
      get { return "ContextualViews/icons/128x128/edit-option-container"; }
    }

    public override string Name
    {
      get { return "EditMedia.Container"; }
    }

    public override object Value
    {
      get { return _media.TechnicalInfo.Container; }
    }

    public Dictionary<string, TechnicalLogo> GetChoices()
    {
      return MediaDictionary.ContainerList;
    }


    public override bool SetValue(object value)
    {
      try
      {
        // A non-string value becomes null through the as cast, and the method still returns true.
        _media.TechnicalInfo.Container = (value as string);
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
