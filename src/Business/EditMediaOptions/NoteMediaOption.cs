/*
 * Edit-media option for the rating held in Rating100. Value returns it as stored, DisplayValue
 * appends a percent sign so 85 shows as "85%", and SetValue accepts only a boxed int.
 */
using System;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class NoteMediaOption : AbstractMediaOption
    {
        public NoteMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.NoteField; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-rating"; }
        }

        public override string Name
        {
            get {  return "EditMedia.Note"; }
        }

        public override object Value
        {
            get { return _media.Rating100; }
        }

        public override string DisplayValue
        {
            get { return _media.Rating100.ToString() + "%"; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override bool SetValue(object value)
        {
            try
            {
                // Any other type returns false and leaves the rating unchanged; any int is stored
                // as given.
                if (!(value is int))
                {
                    return false;
                }
                _media.Rating100 = (int) value;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Setting value for Note failed => " + ex.Message);
                return false;
            }
        }
    }
}
