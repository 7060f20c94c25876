/*
 * Edits a media's American certification by mapping rating codes such as "PG-13" to age labels
 * such as "13+". Value reads the stored code and returns its label. SetValue takes a label and
 * stores the matching code. The choice list comes from MediaDictionary.AmericanCertificationList.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  public class AmericanCertificationMediaOption : AbstractMediaOption, IChoicesMediaOption
  {
    public AmericanCertificationMediaOption(Media media) : base(media)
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
      get { return "ContextualViews/icons/128x128/icone-age-rating-128x128"; }
    }

    public override string Name
    {
      get { return "EditMedia.AmericanCertification"; }
    }

    public override object Value
    {
      get
      {
        Dictionary<string, string> associations = GetAssociations();
        // Blank codes and codes missing from the table both read back as "NR"; for example, a
        // stored "TV-G" shows as "NR".
        if (string.IsNullOrWhiteSpace(_media.AmericanCertification) || !associations.ContainsKey(_media.AmericanCertification))
        {
          return "NR";
        }
        return associations[_media.AmericanCertification];
      }
    }

    /// <summary>
    /// Builds a new table on every call. The empty code maps to "NR", so choosing "NR" stores an
    /// empty code.
    /// </summary>
    public Dictionary<string, string> GetAssociations()
    {
      Dictionary<string, string> associations = new Dictionary<string, string>();
      associations.Add("", "NR");
      associations.Add("G", "3+");
      associations.Add("TV-Y7", "7+");
      associations.Add("PG", "10+");
      associations.Add("PG-13", "13+");
      associations.Add("TV-14", "14+");
      associations.Add("R", "16+");
      associations.Add("TV-MA", "17+");
      associations.Add("NC-17", "18+");

      return associations;
    }

    public override bool SetValue(object value)
    {
      
      try
      {
        // Reverse lookup by label. A label that is not in the table, such as "21+", yields the
        // default pair, whose Key is null.
        var toSet = GetAssociations().FirstOrDefault(k => k.Value == value as string);
        // Null and empty keys both store "", so an unknown label clears the certification just as
        // "NR" does, and the method still returns true.
        _media.AmericanCertification = string.IsNullOrWhiteSpace(toSet.Key) ? "" : toSet.Key;
        return true;
      }
      catch
      {
        return false;
      }
      
    }

    /// <summary>
    /// Explicit interface implementation, so GetChoices is reachable only through an
    /// IChoicesMediaOption reference.
    /// </summary>
    Dictionary<string, TechnicalLogo> IChoicesMediaOption.GetChoices()
    {
      return MediaDictionary.AmericanCertificationList;
    }
  }
}
