/*
 * Same pattern as the actor block: a singular or plural localized title, up to two director names
 * joined by commas, and "NC" when the array is null.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class DirectorsComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _directorsTitle;
        [SerializeField]
        private Text _directorsList;

        public void SetValue(string[] directors)
        {
            //Director
            if (_directorsTitle)
            {
                var actorKey = "Synopsis.Director";
                // Two or more names switch to the "Synopsis.Directors" key, even though the list
                // shows only the first two.
                if (directors != null && directors.Count() > 1)
                {
                    actorKey += "s";
                }
                _directorsTitle.text = actorKey.UseLocalization().ToUpperInvariant();
            }

            if (directors == null)
            {
                _directorsList.text = "NC";
            
            }
            else
            {
                _directorsList.text = string.Join(", ", directors.Take(2).ToArray());
            }
        }
    }
}
