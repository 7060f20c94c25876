/*
 * Edit-media option for the HDR formats. The media keeps them as one string in TechnicalInfo.HDR.
 * Value splits that string into known format names with GetHdrList and joins them with ", ", while
 * SetValue writes back whatever string it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class HDRMediaOption : AbstractMediaOption
    {
        public HDRMediaOption(Media media) : base(media) { }
        
        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.HDRField; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-hdr"; }
        }

        public override string Name
        {
            get { return "EditMedia.HDR"; }
        }

        public override object Value
        {
            get
            {
                return String.Join(", ", GetHdrList(_media.TechnicalInfo.HDR));
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.HDR = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tests each name in turn and removes it from the text once found. "HDR10+" must be
        /// removed before the "HDR10" test, or "HDR10+" alone would also list "HDR10". For example,
        /// "Dolby Vision HDR10" gives "Dolby Vision, HDR10". A null or blank value gives an empty
        /// list, so Value is "". Text naming none of the formats gives "SDR".
        /// </summary>
        private List<string> GetHdrList(string hdrValue)
        {
            List<string> hdrList = new List<string>();

            if (string.IsNullOrWhiteSpace(hdrValue))
            {
                return hdrList;
            }
            if (hdrValue.Contains("Dolby Vision"))
            {
                hdrValue = hdrValue.Replace("Dolby Vision", "");
                hdrList.Add("Dolby Vision");
            }
            if (hdrValue.Contains("HDR10+"))
            {
                hdrValue = hdrValue.Replace("HDR10+", "");
                hdrList.Add("HDR10+");
            }
            if (hdrValue.Contains("HDR10"))
            {
                hdrValue = hdrValue.Replace("HDR10", "");
                hdrList.Add("HDR10");
            }
            if (hdrValue.Contains("HLG"))
            {
                hdrList.Add("HLG");
            }
            if (hdrList.Count == 0)
            {
                hdrList.Add("SDR");
            }
            return hdrList;
        }
    }
}
