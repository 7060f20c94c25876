/*
 * Describes a technical logo by its friendly name, display name, sprite name and tags. Match
 * decides whether a given name refers to it.
 */
using System;
using System.Linq;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.EditMedia
{
    public class TechnicalLogo
    {
        public string FriendlyName;
        public string DisplayName;
        public string SpriteName;
        public string[] Tags;

        /// <summary>
        /// The display name equals the friendly name, the sprite is optional, and tags default to
        /// an empty array when none are passed.
        /// </summary>
        public static TechnicalLogo Create(string friendlyName, string sprite = null, params string[] tags)
        {
            return new TechnicalLogo()
            {
                FriendlyName = friendlyName,
                DisplayName = friendlyName,
                SpriteName = sprite,
                Tags = tags
            };
        }

        /// <summary>
        /// The friendly name is the enum member's name, so it can differ from the display name
        /// shown.
        /// </summary>
        public static TechnicalLogo Create(AdditionalItemType type, string displayName, string sprite, params string[] tags)
        {
            return new TechnicalLogo()
            {
                FriendlyName = type.ToString(),
                DisplayName = displayName,
                SpriteName = sprite,
                Tags = tags
            };
        }

        public override string ToString()
        {
            return FriendlyName;
        }

        /// <summary>
        /// Returns true when a cleaned tag equals name as given, when the friendly name equals name
        /// ignoring case, or when the cleaned sprite name equals name's lower-case form.
        /// </summary>
        public bool Match(string name)
        {
            if (Tags != null && Tags.Any(tag => Business.Converter.SplitAndCleanup(tag) == name))
            {
                return true;
            }

            if (FriendlyName.ToLowerInvariant() == name.ToLowerInvariant() || Business.Converter.SplitAndCleanup(SpriteName) == name.ToLowerInvariant())
            {
                return true;
            }

            return false;
        }
    }
}
