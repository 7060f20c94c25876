/*
 * Edit-media option for the media title, edited in a single-line input field. Value returns the
 * stored title unchanged, and SetValue stores the given value as a string, so anything that is not
 * a string becomes null while the call still returns true.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class TitleMediaOption : AbstractMediaOption
    {
        public TitleMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.InputFieldSingleLine; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-title"; }
        }

        public override string Name
        {
            get { return "EditMedia.Title"; }
        }

        public override object Value
        {
            get { return _media.Title; }
        }

        public override bool SetValue(object value)
        {
            try
            {
                _media.Title = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
