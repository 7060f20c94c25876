/*
 * Fetches a media item's categories through VelmeLin while a LoadingItem is held, and drops
 * disabled ones. It then writes a singular or plural localized title and a comma-separated list of
 * localized names. If no category array comes back, the list shows "NC". For null media it only
 * clears the list and stops, leaving the title as it was.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class CategoriesComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _categoriesTitle;
        [SerializeField]
        private Text _categoriesList;

        public IEnumerator SetValue(Media media)
        {
            _categoriesList.text = null;
            if (media == null)
            {
                yield break;
            }

            ItemCategoriesResult result = null;
            // Series query ItemType.MediaSeries, and every other media type is queried as a movie.
            var typeMedia = ItemType.MediaMovie;
            if (media.Type == MediaType.TvSeries)
            {
                typeMedia = ItemType.MediaSeries;
            }

            // The using block spans the yield, so the LoadingItem is disposed only after the
            // request coroutine completes.
            using (new LoadingItem())
            {
                yield return
                    VelmeLin.GetAssociatedCategories(media.Id, typeMedia,
                        k => result = k);
            }
            if (result != null)
            {
                // The null-conditionals keep a missing category array null, which later produces
                // "NC" instead of an empty list.
                result.AssociatedCategories = result.AssociatedCategories?.Where(k => !k.IsDisabled)?.ToArray();
            }

            //Categories
            if (_categoriesTitle)
            {
                var categoriestKey = "Synopsis.Categorie";
                // Two or more enabled categories switch to the plural key "Synopsis.Categories".
                if (result?.AssociatedCategories != null && result.AssociatedCategories.Count() > 1)
                {
                    categoriestKey += "s";
                }
                _categoriesTitle.text = categoriestKey.UseLocalization().ToUpperInvariant();
            }

            if (result?.AssociatedCategories != null)
            {
                _categoriesList.text = string.Join(", ", result.AssociatedCategories.Select(k => k.Name.UseLocalization()).ToArray());
            }
            else
            {
                _categoriesList.text = "NC";
            }
        }
    }
}
