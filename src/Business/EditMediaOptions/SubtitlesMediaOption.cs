/*
 * Edit-media option for subtitle languages, stored in TechnicalInfo.Subtitles as a comma-separated
 * string that gains a "CUSTOM:" prefix once edited here. Value strips the prefix, splits on commas
 * and upper-cases each entry. DisplayValue joins those entries with spaces removed and shortens
 * long text. SetValue writes a new prefixed string only when the list differs from the stored one.
 */
using System;
using System.Linq;
using Assets.Scripts.Components;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class SubtitlesMediaOption : AbstractMediaOption
    {
        public SubtitlesMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.EditableListWithLanguagePicker; }
        }

        public override string DisplayValue
        {
            get
            {
                // Starts with a space, so a null or empty list shows as a single space rather than
                // an empty string.
                string tempStr = " ";
                if (Value != null && (Value as string[]).Any())
                {
                    foreach (string str in Value as string[])
                    {
                        // Spaces inside each entry are removed, because splitting the ", "
                        // separator written by SetValue leaves a leading space. For example,
                        // stored "CUSTOM:EN, FR" splits to "EN" and " FR" and displays " EN, FR".
                        tempStr += str.Replace(" ", string.Empty) + ", ";
                    }
                    tempStr = tempStr.Substring(0, tempStr.LastIndexOf(','));

                    // Same cut as the directors list but at 80 characters: back to the last comma,
                    // then " [...]".
                    if (tempStr.Length > 80)
                    {
                        tempStr = tempStr.Substring(0, 80);
                        // A first entry that fills the 80 characters has no comma; the cut is then kept as is.
                        int lastComma = tempStr.LastIndexOf(',');
                        if (lastComma >= 0)
                        {
                            tempStr = tempStr.Substring(0, lastComma);
                        }
                        tempStr += " [...]";
                    }
                }
                return tempStr;
            }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-subtitles"; }
        }

        public override string Name
        {
            get { return LocalizationComponent.TranslateText("EditMedia.Subtitles"); }
        }

        public override object Value
        {
            get
            {
                string str = _media.TechnicalInfo.Subtitles;
                if (str == null)
                {
                    return null;
                }
                // Entries are not trimmed here, so the leading spaces left by the split remain in
                // Value.
                return str.Replace("CUSTOM:", "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.ToUpperInvariant()).ToArray();
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                string[] langsArray = value as string[];
                // Compares case-insensitively with the stored text minus its prefix. An unchanged
                // list returns true without writing, so text never edited here keeps no "CUSTOM:"
                // prefix. A null input makes Join throw, which returns false.
                if (String.Join(", ", langsArray).ToUpperInvariant() == _media.TechnicalInfo.Subtitles?.Replace("CUSTOM:", "").ToUpperInvariant())
                {
                    return true;
                }
                _media.TechnicalInfo.Subtitles = "CUSTOM:" + String.Join(", ", langsArray);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
