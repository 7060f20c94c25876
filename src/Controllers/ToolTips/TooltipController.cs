using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Tooltip;
using Assets.Scripts.Business;
using UnityEngine;

namespace Assets.Scripts.Controllers.ToolTips
{
    /// <summary>
    /// The tooltip controller component
    /// </summary>
    public class TooltipController : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Private instance
        /// </summary>
        private static TooltipController _instance;

        /// <summary>
        /// List of TooltipSequence currently
        /// we only show one at a time max
        /// </summary>
        private Dictionary<TooltipSequences, TooltipSequenceComponent> _RunningTooltipSequences;

        /// <summary>
        /// Allow to force tutorials to complete instead of user setting
        /// </summary>
        public bool ForceTutorials;

        #endregion

        #region Properties

        /// <summary>
        /// The unique instance of this component
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static TooltipController Instance {
            get { return _instance; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Unity's start method
        /// </summary>
        private void Start()
        {
            // Instance is set in Start, so it is null to anything that reads it earlier.
            _instance = this;
            _RunningTooltipSequences = new Dictionary<TooltipSequences, TooltipSequenceComponent>();
        }

        /// <summary>
        /// Sequence has been viewed
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <returns></returns>
        public bool IsTutorialDone(TooltipSequences sequenceId)
        {
            // ForceTutorials makes every sequence count as not done. Tooltips then show again, and
            // unregistering still saves the state.
            if (ForceTutorials)
                return false;

            // Done states are stored under the enum member name, so renaming a member loses its
            // saved state.
            return RvolutionBusiness.Instance.Configuration.IsSequenceDone(sequenceId.ToString());
        }

        #region --Register sequence / tooltips / display sequence / clear tooltips/sequence--

        /// <summary>
        /// Register a sequence on a gameobject if the player never seen it
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <param name="target"></param>
        /// <param name="sequenceElements"></param>
        public void RegisterTooltipSequence(TooltipSequences sequenceId, GameObject target, List<SequenceElement> sequenceElements = null)
        {
            //Create Sequence
            var sequence = target.AddComponent<TooltipSequenceComponent>();
            //If never seen launch the sequence
            if (!IsTutorialDone(sequenceId))
            {
                // An earlier component under this id is cleared and dropped first, so the new
                // sequence is neither placed after its tooltips nor left beside it.
                if (_RunningTooltipSequences.ContainsKey(sequenceId))
                {
                    if (_RunningTooltipSequences[sequenceId] != null)
                        _RunningTooltipSequences[sequenceId].ClearSequence();
                    _RunningTooltipSequences.Remove(sequenceId);
                }

                //Get the last added tooltip for positionning
                TooltipComponent lastTooltip = null;
                // The new sequence is positioned from the last tooltip of the last entry as the
                // dictionary enumerates it.
                if (_RunningTooltipSequences.Count > 0 && _RunningTooltipSequences.LastOrDefault().Value != null)
                    lastTooltip = _RunningTooltipSequences.LastOrDefault().Value.GetLastTooltip();

                //Add the sequence to the dictionnary for management
                _RunningTooltipSequences.Add(sequenceId, sequence);
                sequence.sequenceId = sequenceId;

                //Display the sequence
                if (sequenceElements != null)
                    StartCoroutine(sequence.DisplaySequence(sequenceElements, lastTooltip));
            }
        }

        /// <summary>
        /// Unregister a tooltipsequence,  destroy all tooltips and set the save
        /// to not displaying it anymore
        /// </summary>
        /// <param name="sequenceId"></param>
        public void UnRegisterTooltipSequence(TooltipSequences sequenceId)
        {
            // Nothing happens for a sequence already marked done.
            if (!IsTutorialDone(sequenceId))
            {
                if (_RunningTooltipSequences.ContainsKey(sequenceId))
                {
                    _RunningTooltipSequences[sequenceId].ClearSequence();
                    _RunningTooltipSequences.Remove(sequenceId);
                }
                // The done state is saved even when the sequence was never registered.
                SetTutorialState(sequenceId, true);
            }
        }

        /// <summary>
        /// Display a tooltip and attach it to a target in the case
        /// the sequence has not been seen
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <param name="tooltipId"></param>
        /// <param name="target"></param>
        /// <param name="position"></param>
        public void DisplayTooltip(TooltipSequences sequenceId, Tooltips tooltipId, GameObject target, TooltipPosition position)
        {
            // Calls for done or unregistered sequences are ignored.
            if (!IsTutorialDone(sequenceId) && _RunningTooltipSequences.ContainsKey(sequenceId))
                _RunningTooltipSequences[sequenceId].DisplayTooltip(tooltipId, target, position);
        }

        /// <summary>
        /// Clear a tooltip of a sequence
        /// </summary>
        /// <param name="sequenceId"></param>
        /// <param name="tooltipId"></param>
        public void ClearTooltip(TooltipSequences sequenceId, Tooltips tooltipId)
        {
            if (!IsTutorialDone(sequenceId) && _RunningTooltipSequences.ContainsKey(sequenceId))
                _RunningTooltipSequences[sequenceId].ClearTooltip(tooltipId);
        }

        /// <summary>
        /// Clear all tooltips of target
        /// </summary>
        /// <param name="sequenceId"></param>
        public void ClearTooltips(TooltipSequences sequenceId)
        {
            // Unlike the calls above, this ignores the done state and leaves the entry registered.
            if (_RunningTooltipSequences.ContainsKey(sequenceId))
                _RunningTooltipSequences[sequenceId].ClearSequence();
        }


        #endregion

        #region --Keep state of a sequence--

        /// <summary>
        /// Set the sequence state on/off
        /// </summary>
        /// <param name="sequence"></param>
        public void SetTutorialState(TooltipSequences sequence, bool value)
        {
            // Every state change writes the configuration to file at once.
            RvolutionBusiness.Instance.Configuration.UpdateSequenceState(sequence.ToString(), value);
            Save();
        }

        /// <summary>
        /// Save the configuration
        /// </summary>
        public void Save()
        {
            //Save to file
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        #endregion

        #endregion
    }
}
