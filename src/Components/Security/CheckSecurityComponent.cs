/*
 * MonoBehaviour with no fields or methods declared.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Security
{
    public class CheckSecurityComponent : MonoBehaviour
    {
    }
}
