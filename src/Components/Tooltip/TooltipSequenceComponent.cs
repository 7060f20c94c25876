/*
 * Creates the tooltip instances and keeps track of them by their Tooltips id, so this component
 * shows each id at most once. DisplayTooltip starts a coroutine that loads the tooltip prefab and
 * fills in its text, target and side. DisplaySequence loads several tooltips in order, hides all
 * but the first and links each one to the next through NextElement. When the last one loses focus,
 * it unregisters sequenceId from TooltipController. ClearTooltip and ClearSequence destroy the
 * instances and remove them from the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.ToolTips;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;

namespace Assets.Scripts.Components.Tooltip
{
    public class TooltipSequenceComponent : MonoBehaviour
    {
        /// <summary>
        /// Created lazily by Start, DisplayTooltip or DisplaySequence, whichever runs first.
        /// ClearTooltip, ClearSequence and GetLastTooltip expect it to exist already.
        /// </summary>
        private Dictionary<Tooltips, TooltipComponent> _visibleTooltips;
        public TooltipSequences sequenceId;

        // Use this for initialization
        void Start()
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void DisplayTooltip(Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }

            // The ID is only recorded once the prefab has loaded, so two calls made before that
            // can both start a coroutine; the one that finishes later discards its instance.
            if (!_visibleTooltips.ContainsKey(tooltipId))
            {
                StartCoroutine(DisplayToolTipCoroutine(tooltipId, target, position));
            }
        }

        private IEnumerator DisplayToolTipCoroutine(Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            TooltipComponent tooltip = null;
            // Waits for the prefab load. The callback sets tooltip; if it stays null, the
            // coroutine ends.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<TooltipComponent>("ContextualViews/PopupWindows/Tooltip", result => tooltip = result);
            if (tooltip == null) yield break;
            if (_visibleTooltips.ContainsKey(tooltipId))
            {
                Destroy(tooltip.gameObject);
                yield break;
            }

            // The text is the enum name with "Tooltips." in front of it.
            tooltip.TooltipText.text = "Tooltips." + tooltipId;
            tooltip.GameObjectTarget = target;
            tooltip.Position = position;
            _visibleTooltips.Add(tooltipId, tooltip);
        }

        public IEnumerator DisplaySequence(List<SequenceElement> elements, TooltipComponent previousTool)
        {
            if (_visibleTooltips == null)
            {
                _visibleTooltips = new Dictionary<Tooltips, TooltipComponent>();
            }
            // previousTool lets a new sequence continue after an existing tooltip. In that case
            // the first new element becomes its NextElement instead of taking focus on start.
            TooltipComponent previous = previousTool;
            foreach (var element in elements)
            {
                // An id that is already shown is skipped, so it does not join the chain and does
                // not change previous.
                if (!_visibleTooltips.ContainsKey(element.Tooltip))
                {
                    TooltipComponent tooltip = null;
                    yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<TooltipComponent>("ContextualViews/PopupWindows/Tooltip", result => tooltip = result);
                    // If a load fails, the rest of the sequence stops: the tooltips created so far
                    // stay registered, and no unregister listener is added.
                    if (tooltip == null) yield break;
                    tooltip.gameObject.name += element.Tooltip.ToString();
                    tooltip.TooltipText.text = "Tooltips." + element.Tooltip;
                    tooltip.GameObjectTarget = element.Target;
                    tooltip.Position = element.Position;
                    tooltip.IsPartOfSequence = true;

                    tooltip.SetVisible(false);

                    // The first tooltip created, when nothing comes before it, takes focus on
                    // start and is shown. The later ones stay hidden until focus reaches them.
                    if (previous == null)
                    {
                        tooltip.view.FocusOnStart = true;
                        tooltip.SetVisible(true);
                    }
                    else
                    {
                        previous.NextElement = tooltip;
                    }

                    previous = tooltip;
                    _visibleTooltips.Add(element.Tooltip, tooltip);
                }
            }

            // previous is the last tooltip created, or previousTool if none was created. It is
            // null only when both are null.
            if (previous != null)
            {
                previous.view.OnFocusOut.AddListener(() =>
                {
                    TooltipController.Instance.UnRegisterTooltipSequence(sequenceId);
                });
            }
        }

        public void ClearTooltip(Tooltips tooltipId)
        {
            // An unknown id is ignored.
            if (_visibleTooltips.ContainsKey(tooltipId))
            {
                Destroy(_visibleTooltips[tooltipId].gameObject);
                _visibleTooltips.Remove(tooltipId);
            }
        }

        public void ClearSequence()
        {
            // Destroys every tracked tooltip, including those added by DisplayTooltip, not only
            // those from the sequence.
            foreach (var tool in _visibleTooltips)
            {
                Destroy(tool.Value.gameObject);
            }
            _visibleTooltips.Clear();
        }

        /// <summary>
        /// Returns null when nothing is tracked, because LastOrDefault then gives a default pair.
        /// </summary>
        public TooltipComponent GetLastTooltip()
        {
            //Dictionary et LastOrDefault() qui ne prend pas le bon ordre :(
            return _visibleTooltips.LastOrDefault().Value;
        }
    }
}
