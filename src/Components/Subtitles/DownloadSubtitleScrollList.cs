/*
 * A scroll list of SearchSubtitleElement models backed by DownloadSubtitleComponent, with nothing
 * added to the base list.
 */
using Assets.Scripts.Components.ScrollList;
using Rvolution.Api.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Subtitles
{
    public class DownloadSubtitleScrollList : ScrollListComponent<SearchSubtitleElement, DownloadSubtitleComponent>
    {
    }
}
