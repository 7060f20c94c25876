/*
 * Checks a set of references and logs an error naming the GameObject when any is null.
 */
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Helpers
{
    public class ComponentHelper
    {
        public static bool CheckReferences(GameObject gameObject, params object[] toVerify)
        {
            string message = "Le GameObject {0} contient un script qui manque des propriétés assignables";
            if (toVerify.Any(k => k == null))
            {
                Debug.LogError(string.Format(message, gameObject.name));
                // True means at least one reference is missing; an empty list gives false.
                return true;
            }

            return false;
        }
    }
}
