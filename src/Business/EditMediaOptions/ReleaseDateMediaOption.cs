/*
 * Edit-media option for the release date, which the media keeps as a nullable long passed to
 * DateTime as a tick count. Value turns it into a short date in the current UI culture, and
 * SetValue accepts only a boxed long.
 */
using System;
using Assets.Scripts.Framework.Language;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class ReleaseDateMediaOption : AbstractMediaOption
    {
        public ReleaseDateMediaOption(Media media) : base(media) { }

        public override EditMediaOptionButtonType ButtonType
        {
            get { return EditMediaOptionButtonType.DateField; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public override string Logo
        {
            get { return "ContextualViews/icons/128x128/edit-option-release-date"; }
        }

        public override string Name
        {
            get { return "EditMedia.Release"; }
        }

        public override object Value
        {
            get
            {
                // A missing date shows as 1 January 1800 rather than blank, formatted like any
                // other date.
                DateTime releaseDate = new DateTime(1800, 1, 1);
                if (_media.ReleaseDate.HasValue)
                {
                    releaseDate = new DateTime(_media.ReleaseDate.Value);
                }
                // "d" is the short date pattern, so the same date reads 1/1/1800 under en-US and
                // 01/01/1800 under fr-FR.
                return releaseDate.ToString("d", LanguageManager.Instance.CurrentCultureInfo);
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                // An int or DateTime is refused; only a long tick count is stored.
                if (!(value is long))
                {
                    return false;
                }
                _media.ReleaseDate = (long) value;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Setting value for Release Date failed => " + ex.Message);
                return false;
            }
        }
    }
}
