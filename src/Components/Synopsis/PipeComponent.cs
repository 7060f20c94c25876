/*
 * Marker type identifying separator objects placed between audio tracks.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    public class PipeComponent : MonoBehaviour
    {
    }
}
