/*
 * Fills a synopsis block with a singular or plural localized actor title and a comma-separated
 * list of at most four names. When the array is null, the list shows "NC".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{
    public class ActorsComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _actorsTitle;
        [SerializeField]
        private Text _actorsList;

        public void SetValue(string[] actors)
        {
            //Actor
            if (_actorsTitle)
            {
                var actorKey = "Synopsis.Actor";
                // With two or more names the key becomes "Synopsis.Actors". An empty array keeps
                // the singular key and produces an empty list rather than "NC".
                if (actors != null && actors.Count() > 1)
                {
                    actorKey += "s";
                }
                _actorsTitle.text = actorKey.UseLocalization().ToUpperInvariant();
            }

            if (actors != null)
            {
                _actorsList.text = string.Join(", ", actors.Take(4).ToArray());
            }
            else
            {
                _actorsList.text = "NC";
            }
        }
    }
}
