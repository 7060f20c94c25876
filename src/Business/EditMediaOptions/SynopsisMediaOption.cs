/*
 * Edit-media option for the synopsis: Value returns a short preview rather than the full text,
 * while SetValue stores the full string it is given.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class SynopsisMediaOption : AbstractMediaOption
    {
        public SynopsisMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.SynopsisField; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-synopsis"; }
        }

        public override string Name
        {
            get { return "EditMedia.Synopsis"; }
        }

        public override object Value
        {
            get
            {
                // A null media or blank synopsis gives an empty string. Text over 60 characters is
                // cut to 60 and " [...]" appended, so a 100-character synopsis becomes 66
                // characters.
                string synopsis = _media?.Synopsis;
                if (string.IsNullOrWhiteSpace(synopsis))
                {
                    return "";
                }
                if (synopsis.Length > 60)
                {
                    synopsis = synopsis.Substring(0, 60);
                    synopsis += " [...]";
                }
                return synopsis;
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                // Anything that is not a string is stored as null and still reports success.
                _media.Synopsis = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
