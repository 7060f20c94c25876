/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using Assets.Scripts.Business;
using UnityEngine;

namespace Assets.Scripts.Components.CustomCategories
{
    public class CategoryPlacerHolderComponent : MonoBehaviour
    {
    }
}
