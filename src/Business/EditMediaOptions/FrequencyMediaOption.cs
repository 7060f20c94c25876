/*
 * Edit-media option for the video frame rate, offered as choices. GetChoices returns the shared
 * MediaDictionary.FramerateList. Value and SetValue read and write TechnicalInfo.VideoFramerate as
 * a string.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class FrequencyMediaOption : AbstractMediaOption, IChoicesMediaOption
    {
        public FrequencyMediaOption(Media media) : base(media) { }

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
            get { return "ContextualViews/icons/128x128/edit-option-frequency"; }
        }

        public override string Name
        {
            get { return "EditMedia.Frequency"; }
        }

        public override object Value
        {
            get { return _media.TechnicalInfo.VideoFramerate; }
        }

        public Dictionary<string, TechnicalLogo> GetChoices()
        {
            return MediaDictionary.FramerateList;
        }

        public override bool SetValue(object value)
        {
            try
            { 
                // A value that is not a string is stored as null and the call still reports
                // success.
                _media.TechnicalInfo.VideoFramerate = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
