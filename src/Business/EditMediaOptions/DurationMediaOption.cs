/*
 * Edit-media option for the running time, which the media stores as whole seconds in
 * TechnicalInfo.Runtime. Value formats it as hours and two-digit minutes, and SetValue accepts
 * only a boxed int.
 */
using System;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class DurationMediaOption : AbstractMediaOption
    {
        public DurationMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.DurationField; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-duration"; }
        }

        public override string Name
        {
            get { return "EditMedia.Duration"; }
        }

        public override object Value
        {
            get
            {
                // Days are folded into hours and seconds are dropped: 93784 seconds is 1 day 2 h 3
                // min 4 s and shows as "26:03".
                var SessionTime = TimeSpan.FromSeconds(
                    _media.TechnicalInfo.Runtime);

                return string.Format("{0}:{1:D2}",
                    SessionTime.Hours + SessionTime.Days * 24,
                    SessionTime.Minutes);
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                // Any other type, including long or string, returns false and leaves Runtime
                // unchanged.
                if (!(value is int))
                {
                    return false;
                }
                _media.TechnicalInfo.Runtime = (int) value;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Setting value for Duration failed => " + ex.Message);
                return false;
            }
        }
    }
}
