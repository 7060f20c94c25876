/*
 * Lets the user pick which kind of additional item a media carries (text, image or video), and
 * hides the choice for trailers. Choices are keyed by localization keys of the form
 * "EditMedia.<type>". SetValue accepts such a key back and parses only the part after the last dot
 * into AdditionalItemType. DisplayValue prefers a translation of that key and falls back to the
 * display name in MediaDictionary.AdditionalItemTypeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  internal class AdditionalItemMediaOption : AbstractMediaOption, IChoicesMediaOption
  {
    public AdditionalItemMediaOption(Media media) : base(media)
    {
    }

    public override EditMediaOptionButtonType ButtonType
    {
      get { return EditMediaOptionButtonType.AdditionnalItems; }
    }

    public override bool IsVisible
    {
      get
      {
        if (_media.Type == MediaType.Trailer)
        {
          return false;
        }
        return true;
      }
    }

    public override string Logo
    {
      get { return "ContextualViews/icons/128x128/edit-option-additional-top-banner"; }
    }

    /// <summary>
    /// The name is returned as the raw localization key, unlike options that translate it here.
    /// </summary>
    public override string Name
    {
      get { return "EditMedia.AdditionalItem"; }
    }

    public override object Value
    {
      get { return _media.AdditionalItem; }
    }

    public override string DisplayValue
    {
      get
      {
        string key = "EditMedia." + _media.AdditionalItem;
        string displayName = LocalizationComponent.TranslateText(key);
        // TranslateText returning the key unchanged is treated as "no translation", so the
        // dictionary's display name is used instead.
        if (displayName.Equals(key))
        {
          displayName = MediaDictionary.AdditionalItemTypeList[_media.AdditionalItem.ToString()].DisplayName;
        }
        return displayName;
      }
    }

    /// <summary>
    /// Offers the three types in the order text, image, video. The keys must keep the
    /// "EditMedia.&lt;type&gt;" form so that SetValue can parse them back.
    /// </summary>
    public Dictionary<string, TechnicalLogo> GetChoices()
    {
      Dictionary<string, TechnicalLogo> choicesDictionnary = new Dictionary<string, TechnicalLogo>();
      //Text
      choicesDictionnary.Add("EditMedia." + AdditionalItemType.Text,
        MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Text.ToString()]);

      //Picture
      choicesDictionnary.Add("EditMedia." + AdditionalItemType.Image,
        MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Image.ToString()]);

      //Video
      choicesDictionnary.Add("EditMedia." + AdditionalItemType.Video,
        MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Video.ToString()]);
      return choicesDictionnary;
    }

    public override bool SetValue(object value)
    {
      try
      {
        AdditionalItemType additionnalItemType;
        // For "EditMedia.Image" the last segment "Image" parses to AdditionalItemType.Image. A
        // null value throws on Split and ends in the catch, which returns false.
        bool result =
          Enum.TryParse(
            ((value as string).Split('.').LastOrDefault()), out additionnalItemType);
        // The assignment happens before the result is returned. On a failed parse the default
        // AdditionalItemType value is stored and false is returned.
        this._media.AdditionalItem = additionnalItemType;

        return result;
      }
      catch
      {
        return false;
      }
    }

    private string[] ConvertEnumToTraductableText(Type enumType, String ToAddBefore)
    {
      String[] names = Enum.GetNames(enumType);
      if (names != null)
      {
        for (int i = 0; i < names.Length; i++)
        {
          names[i] = ToAddBefore + names[i];
        }
      }

      return names;
    }
  }
}
