/*
 * Edit-media option for the director list, shown as an editable list. Value hands out the media's
 * Directors array and SetValue stores the string array it is given. DisplayValue joins the names
 * with ", " and shortens long text to whole names.
 */
using System;
using Assets.Scripts.Components;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class DirectorsMediaOption : AbstractMediaOption
    {
        public DirectorsMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.EditableList; }
        }

        public override string DisplayValue
        {
            get
            {
                if (_media.Directors == null || _media.Directors.Length == 0)
                {
                    return "";
                }
                string tempStr = "";
                foreach (string str in _media.Directors)
                {
                    tempStr += str + ", ";
                }
                // Cuts at the last comma, dropping the trailing ", ": {"A", "B"} builds "A, B, "
                // and becomes "A, B".
                tempStr = tempStr.Substring(0, tempStr.LastIndexOf(','));

                // Text over 60 characters is cut to 60, then back to the last comma so no name is
                // shown half, and " [...]" is appended. For example, a 70-character list whose
                // last comma before position 60 is at index 52 keeps its first 52 characters.
                if (tempStr.Length > 60)
                {
                    tempStr = tempStr.Substring(0, 60);
                    // A first name that fills the 60 characters has no comma; the cut is then kept as is.
                    int lastComma = tempStr.LastIndexOf(',');
                    if (lastComma >= 0)
                    {
                        tempStr = tempStr.Substring(0, lastComma);
                    }
                    tempStr += " [...]";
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
            get { return "ContextualViews/icons/128x128/edit-option-directors"; }
        }

        public override string Name
        {
            get { return LocalizationComponent.TranslateText("EditMedia.Directors"); }
        }

        public override object Value
        {
            get { return _media.Directors; }
        }

        public override bool SetValue(object value)
        {
            try
            {
                // 'as' yields null for anything but a string array, so a value of another type
                // clears the list and still returns true.
                _media.Directors = value as string[];
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
