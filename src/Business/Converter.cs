/*
 * Static helpers that turn media metadata into normalized names and theme resource paths.
 * SplitAndCleanup flattens a name, GetHeaderRessourceForAutoMode picks a header sprite from the
 * height and container, and GetSynopsisImagePathFromSeenState maps a seen state to a synopsis
 * image. Resource paths are built under "component/Themes/", and null means no matching image.
 */
namespace Assets.Scripts.Business
{
    using System.Linq;
    using Assets.Scripts.Components.EditMedia;

    using Rvolution.Api.Common;

    public class Converter
    {
        /// <summary>
        /// Lowercases, drops spaces, hyphens and underscores, then keeps only the text after the
        /// last '/'. Example: "Movies/Star-Wars_Ep 1" gives "starwarsep1". Backslashes are not
        /// treated as separators.
        /// </summary>
        public static string SplitAndCleanup(string name)
        {
            if (name == null)
            {
                return null;
            }

            name = name.ToLowerInvariant();
            name = name.Replace(" ", string.Empty);
            name = name.Replace("-", string.Empty);
            name = name.Replace("_", string.Empty);
            name = name.Split('/').Last();
            return name;
        }

        /// <summary>
        /// A height above 1088 wins over any container and picks the 8K header, even for a null
        /// container. Otherwise the container is lowercased and stripped of dots, hyphens and
        /// spaces before matching, so "Blu-ray 3D" becomes "bluray3d" and "M2TS" maps to the BluRay
        /// header. Unlisted names containing "3d" get the generic 3D header; anything else returns
        /// null.
        /// </summary>
        public static string GetHeaderRessourceForAutoMode(string container, int width, int height)
        {
            if (height > 1088)
            {
                return "component/Themes/Headers/" + MediaDictionary.AdditionalItemTypeList[AdditionalItemType.EightK.ToString()].SpriteName;
            }
            
            if (container == null)
            {
                return null;
            }

            container = container.ToLowerInvariant();
            container = container.Replace(".", "").Replace("-", "").Replace(" ", "");
            switch (container)
            {
                case "bluray3d":
                    container = MediaDictionary.AdditionalItemTypeList[AdditionalItemType.BluRay3D.ToString()].SpriteName;
                    break;
                case "mkv3d":
                    container = MediaDictionary.AdditionalItemTypeList[AdditionalItemType.MKV3d.ToString()].SpriteName;
                    break;
                case "m2ts":
                case "bluray":
                    container = MediaDictionary.AdditionalItemTypeList[AdditionalItemType.BluRay.ToString()].SpriteName;
                    break;
                case "dvd":
                    container = MediaDictionary.AdditionalItemTypeList[AdditionalItemType.VcdDvd.ToString()].SpriteName;
                    break;
                default:
                    if (container.Contains("3d"))
                    {
                        container = MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Video3D.ToString()].SpriteName;
                        break;
                    }
                    return null;
            }

            return "component/Themes/Headers/" + container;
        }

        /// <summary>
        /// NotSeen and NotAvailable share the unseen image. Any other enum value leaves result
        /// null, and null is returned.
        /// </summary>
        public static string GetSynopsisImagePathFromSeenState(SeenState state)
        {
            string result = null;
            switch (state)
            {
                case SeenState.Seen:
                    result = "component/Themes/Synopsis/Seen";
                    break;
                case SeenState.Ongoing:
                    result = "component/Themes/Synopsis/Ongoing";
                    break;
                case SeenState.NotSeen:
                case SeenState.NotAvailable:
                    result = "component/Themes/Synopsis/Unseen";
                    break;
            }
            return string.IsNullOrEmpty(result) ? null : result;
        }
    }
}
