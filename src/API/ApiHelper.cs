/*
 * Maps the common API's Media, Menu and Button models into this app's own types, and maps the
 * local MenuType back out for requests. The public Convert overloads for Media and Menu are the
 * entry points; they hand nested values, enums and button arrays to private overloads. Picture
 * hashes become image URLs sized from the current theme settings on RvolutionBusiness.Instance, so
 * the URLs depend on those settings being loaded when Convert runs. Enum conversions throw
 * ArgumentOutOfRangeException for any value they do not list, and null objects map to null.
 */
using Rvolution.Api.Common;
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Models;
using System.Linq;

namespace Assets.Scripts.API
{
    internal static class ApiHelper
    {
        /// <summary>
        /// Null in gives null out. The initializer runs in order, so both picture URLs are built
        /// before Type is converted. For an unlisted media type, GetPictureUrl returns null, but
        /// Convert(MediaType) then throws, so no Media comes back.
        /// </summary>
        public static Media Convert(Rvolution.Api.Common.Media from)
        {
            if (from == null)
                return null;
            return new Media
            {
                BackgroundUrl = GetPictureUrl(from.Background, PictureType.Background, from.Type),
                Actors = from.Actors,
                ReleaseDate = from.ReleaseDate,
                AllowedForChildren = from.AllowedForChildren,
                Directors = from.Directors,
                Episode = from.Episode,
                Id = from.Id,
                PosterUrl = GetPictureUrl(from.Poster, PictureType.Poster, from.Type),
                Rating100 = from.Rating100,
                Season = from.Season,
                SeenState = Convert(from.SeenState),
                Synopsis = from.Synopsis,
                TechnicalInfo = Convert(from.TechnicalInfo),
                Title = from.Title,
                TvShowName = from.TvShowName,
                Type = Convert(from.Type)
            };
        }

        /// <summary>
        /// Picks width and height from the theme's synopsis settings for the media type; Movie and
        /// Custom share the movie settings. Returns null instead of a URL when theme settings are
        /// not loaded, when the media type or picture type is not handled, or when the chosen
        /// settings are missing.
        /// </summary>
        private static string GetPictureUrl(string hash, PictureType pictureType, Rvolution.Api.Common.MediaType mediaType)
        {
            if (RvolutionBusiness.Instance.ThemeSettings == null)
            {
                return null;
            }
            SynopsisSettings synopsisSettings;
            switch (mediaType)
            {

                case Rvolution.Api.Common.MediaType.Movie:
                case Rvolution.Api.Common.MediaType.Custom:
                    synopsisSettings = RvolutionBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
                    break;
                case Rvolution.Api.Common.MediaType.TVShowEpisode:
                    synopsisSettings = RvolutionBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
                    break;
                default:
                    return null;
            }
            if (synopsisSettings == null)
            {
                return null;
            }
            var width = 0;
            var height = 0;
            switch (pictureType)
            {
                case PictureType.Poster:
                    width = synopsisSettings.PosterWidth;
                    height = synopsisSettings.PosterHeight;
                    break;
                case PictureType.Background:
                    width = synopsisSettings.BackgroundWidth;
                    height = synopsisSettings.BackgroundHeight;
                    break;
                default:
                    return null;
            }
            // The size segment is width, "x", height, an underscore and the fixed 100. For
            // example, a poster sized 300 by 450 gives pictures/300x450_100, and the hash follows
            // it under a fixed base address.
            var sizeString = string.Format("pictures/{0}x{1}_{2}", width, height, 100);
            return string.Format("http://cdn.mediacatalog.example/{0}/{1}", sizeString, hash);
        }

        /// <summary>
        /// Only the three media types the local model has are mapped; any other value throws.
        /// </summary>
        private static MediaType Convert(Rvolution.Api.Common.MediaType from)
        {
            switch (from)
            {

                    case Rvolution.Api.Common.MediaType.Movie:
                        return MediaType.Movie;
                case Rvolution.Api.Common.MediaType.Custom:
                    return MediaType.Custom;
                case Rvolution.Api.Common.MediaType.TVShowEpisode:
                    return MediaType.TVShowEpisode;
                default:
                    throw new ArgumentOutOfRangeException("from", from, null);
            }
        }

        private static TechnicalInfo Convert(Rvolution.Api.Common.TechnicalInfo from)
        {
            if (from == null)
            {
                return null;                
            }
            return new TechnicalInfo
            {
                AudioTrackTechnicalInfos = from.AudioTrackTechnicalInfos,
                Container = from.Container,
                Runtime = from.Runtime,
                Width = from.Width,
                Height = from.Height,
                Subtitles = from.Subtitles,
                VideoCodec = from.VideoCodec,
                VideoFramerate = from.VideoFramerate,
                HDR = from.HDR
            };
        }

        /// <summary>
        /// Unknown is folded into NotSeen, so the local model has no unknown state and such media
        /// show as not seen.
        /// </summary>
        private static SeenState Convert(Rvolution.Api.Common.SeenState fromSeenState)
        {
            switch (fromSeenState)
            {
                case Rvolution.Api.Common.SeenState.Seen:
                    return SeenState.Seen;
                case Rvolution.Api.Common.SeenState.Ongoing:
                    return SeenState.Ongoing;
                case Rvolution.Api.Common.SeenState.NotSeen:
                case Rvolution.Api.Common.SeenState.Unknown:
                    return SeenState.NotSeen;
                default:
                    throw new ArgumentOutOfRangeException("fromSeenState", fromSeenState, null);
            }
        }

        /// <summary>
        /// Works in the opposite direction from the other overloads: it turns the local menu type
        /// into the service's type for outgoing menu requests.
        /// </summary>
        public static Rvolution.Api.Common.MenuType Convert(MenuType requestType)
        {
            switch (requestType)
            {
                case MenuType.Menu:
                    return Rvolution.Api.Common.MenuType.Menu;
                case MenuType.Category:
                    return Rvolution.Api.Common.MenuType.Category;
                case MenuType.Item:
                    return Rvolution.Api.Common.MenuType.Item;
                default:
                    throw new ArgumentOutOfRangeException("requestType", requestType, null);
            }
        }

        /// <summary>
        /// Only Id and Buttons are carried over. A null button array stays null rather than
        /// becoming empty.
        /// </summary>
        public static Menu Convert(Rvolution.Api.Common.Menu from)
        {
            if (from == null)
                return null;
            return new Menu
            {
                Id = from.Id,
                Buttons = Convert(from.Buttons)
            };
        }

        private static Button[] Convert(Rvolution.Api.Common.Button[] buttons)
        {
            if (buttons == null)
                return null;
            // Converts each element in order, so the result has the same length and a null entry
            // stays null at its position.
            return buttons.Select(k => Convert(k)).ToArray();
        }

        /// <summary>
        /// The source Icon becomes Image. An unlisted button type throws here and aborts the whole
        /// menu conversion.
        /// </summary>
        private static Button Convert(Rvolution.Api.Common.Button button)
        {
            if (button == null)
                return null;
            return new Button()
            {
                Type = Convert(button.Type),
                Id = button.Id,
                Text = button.Text,
                Image = button.Icon,
            };
        }

        /// <summary>
        /// One-to-one mapping of the nine button kinds. A kind missing from this switch makes menu
        /// conversion throw.
        /// </summary>
        private static ButtonType Convert(Rvolution.Api.Common.ButtonType from)
        {
            switch (from)
            {
                case Rvolution.Api.Common.ButtonType.Menu:
                    return ButtonType.Menu;
                case Rvolution.Api.Common.ButtonType.Custom:
                    return ButtonType.Custom;
                case Rvolution.Api.Common.ButtonType.Movie:
                    return ButtonType.Movie;
                case Rvolution.Api.Common.ButtonType.Tvshow:
                    return ButtonType.Tvshow;
                case Rvolution.Api.Common.ButtonType.TvshowSeason:
                    return ButtonType.TvshowSeason;
                case Rvolution.Api.Common.ButtonType.TvshowEpisode:
                    return ButtonType.TvshowEpisode;
                case Rvolution.Api.Common.ButtonType.CustomGroup:
                    return ButtonType.CustomGroup;
                case Rvolution.Api.Common.ButtonType.Category:
                    return ButtonType.Category;
                case Rvolution.Api.Common.ButtonType.FirstLetterMenu:
                    return ButtonType.FirstLetterMenu;
                default:
                    throw new ArgumentOutOfRangeException("from", from, null);
            }
        }
    }

    /// <summary>
    /// Local menu entry, built by the private Convert(Button) overload from the service's button.
    /// </summary>
    public class Button
    {
        public Guid Id { get; set; }
        public string Image { get; set; }
        public ButtonType Type { get; set; }
        public string Text { get; set; }
    }
}
