/*
 * Edits the video codec string in a media's technical info and offers the entries of
 * MediaDictionary.CodecVideoList as choices. Value returns the stored codec directly.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class CodecVideoMediaOption : AbstractMediaOption, IChoicesMediaOption
  {
    public CodecVideoMediaOption(Media media) : base(media)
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
      get { return "ContextualViews/icons/128x128/edit-option-video-codec"; }
    }

    public override string Name
    {
      get { return "EditMedia.CodecVideo"; }
    }

    public override object Value
    {
      get { return _media.TechnicalInfo.VideoCodec; }
    }

    public Dictionary<string, TechnicalLogo> GetChoices()
    {
      return MediaDictionary.CodecVideoList;
    }

    public override bool SetValue(object value)
    {
      try
      {
        // A non-string value is stored as null, since the as cast does not throw, and the method
        // still reports success.
        _media.TechnicalInfo.VideoCodec = (value as string);
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
