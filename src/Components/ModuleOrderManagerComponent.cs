/*
 * Runs a keyboard-driven reorder mode for the module scroll list. StartMovingCurrentModule takes
 * the selected element and turns off normal navigation and scroll input. It sets the moving flag
 * one frame later. While the flag is set, up and down swap the element with its neighbour in the
 * pool, submit sends every pooled element's module id and index to the server, and cancel or the
 * contextual menu leave without sending. Both ways out re-enable input, raise OnMoveModuleEnded
 * and reload the list from the server. A separate ghost selection path is driven by
 * SelectThisModuleForMovement and SetCurrentMovingModuleDestination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Components {
    public class ModuleOrderManagerComponent : MonoBehaviour {
        public GameObject ModuleMoveHelp;

        /// <summary>
        /// Raised with the element about to move, after StartMovingCurrentModule has switched off
        /// the other inputs.
        /// </summary>
        public event Action<ScrollListElementModules> OnMoveModule;
        /// <summary>
        /// Raised from StopMovingCurrentModule, so it fires after a cancel and after a save
        /// attempt, whether or not the save succeeded.
        /// </summary>
        public event Action OnMoveModuleEnded;


        /// <summary>
        /// Gates the submit, up, down and menu handlers. It is set one frame after a move starts
        /// and cleared when the move stops.
        /// </summary>
        private bool _movingModuleMode;
        /// <summary>
        /// The element being moved. It is also set by a ghost selection, and
        /// OneModuleIsActuallyMoving reports whether it is non-null.
        /// </summary>
        private ScrollListElementModules _moduleToMove;
        /// <summary>
        /// Visual copy shown for a ghost selection. It is destroyed and replaced on each new
        /// selection.
        /// </summary>
        private GameObject _ghostMovingModule;

        /// <summary>
        /// The input events are static, so each handler added here is removed in OnDestroy.
        /// Otherwise they would still be called after this component is destroyed.
        /// </summary>
        private void Start() {
            InputsController.OnDown          += MoveModuleToNextIndex;
            InputsController.OnUp            += MoveModuleToPreviousIndex;
            InputsController.OnSubmit        += OnSubmitPerformed;
            InputsController.OnContextualMenu += OnContextualMenuPerformed;
            InputsController.OnCancel        += OnCancelPerformed;
        }

        private void OnDestroy() {
            InputsController.OnDown           -= MoveModuleToNextIndex;
            InputsController.OnUp             -= MoveModuleToPreviousIndex;
            InputsController.OnSubmit         -= OnSubmitPerformed;
            InputsController.OnContextualMenu -= OnContextualMenuPerformed;
            InputsController.OnCancel         -= OnCancelPerformed;
        }

        private void OnSubmitPerformed(ViewComponent viewComponentSource) {
            if (_movingModuleMode) {
                SetNewPositionsModules();
            }
        }
        
        private void OnContextualMenuPerformed() {
            if (_movingModuleMode) {
                StopMovingCurrentModule();
            }
        }
        
        /// <summary>
        /// Cancel behaves exactly like the contextual menu: it ends the move without sending
        /// positions.
        /// </summary>
        private void OnCancelPerformed() {
            OnContextualMenuPerformed();
        }

        /// <summary>
        /// Refresh fetches the module list again, so the pool is rebuilt in the server's order.
        /// Unsaved swaps are dropped, and after a successful save that order already includes them.
        /// </summary>
        private void StopMovingCurrentModule() {
            _movingModuleMode = false;
            SetActiveComponents(true);
            OnMoveModuleEnded?.Invoke();
            ModulesComponent.Instance.Refresh();
        }

        public bool MovingModuleMode() {
            return _movingModuleMode;
        }

        public void StartMovingCurrentModule() {
            // The flag only turns true at the end of the current frame. Any up, down or submit
            // event still being handled in this frame is ignored rather than taken as a move or a
            // save.
            StartCoroutine(PrepareMovingModuleMode());
            _moduleToMove = (ScrollListElementModules)ModulesComponent.Instance.ScrollModules.SelectedItem;
            SetActiveComponents(false);
            OnMoveModule?.Invoke(_moduleToMove);
        }

        /// <summary>
        /// False switches off global navigation, the root controller, the list entrance triggers
        /// and scroll dragging; true restores all four.
        /// </summary>
        private void SetActiveComponents(bool activate) {
            RootController.Instance.EventSystem.GetComponent<NavigationController>().enabled = activate;
            RootController.Instance.enabled                                                  = activate;
            ModulesComponent.Instance.SetActivationStatusForEntranceListTriggers(activate);
            ModulesComponent.Instance.SetActivationStatusForModulesScrollRect(activate);
        }

        private IEnumerator PrepareMovingModuleMode() {
            yield return new WaitForEndOfFrame();
            _movingModuleMode = true;
        }

        public void SetCurrentMovingModuleDestination(ScrollListElementModules target) {
            if (!_movingModuleMode) {
                return;
            }
            // Swaps the two pool elements by index, then scrolls to the moved element's index so
            // it stays in view.
            ModulesComponent.Instance.ScrollModules.SwitchOnlyPoolElements(_moduleToMove.Index, target.Index);
            ModulesComponent.Instance.ScrollModules.JumpToIndex(_moduleToMove.Index);
        }

        /// <summary>
        /// A null target clears the selection: the old ghost is destroyed, no new one is made, and
        /// scroll dragging comes back on. A non-null target turns dragging off while its ghost
        /// exists.
        /// </summary>
        public void SelectThisModuleForMovement(ScrollListElementModules target) {
            _moduleToMove = target;
            if (_ghostMovingModule != null) {
                Destroy(_ghostMovingModule);
                _ghostMovingModule = null;
            }
            if (target != null) {
                CreateGhost();
            }
            ModulesComponent.Instance.SetActivationStatusForModulesScrollRect(target == null);
        }

        private void CreateGhost() {
            // Loads the ghost prefab from Resources and parents it under this object. It copies
            // the moved element's computed grid size and icon sprite so the ghost matches the
            // element.
            _ghostMovingModule = (GameObject)Instantiate(Resources.Load("Prefabs/Buttons/ModuleGhost"), transform);
            _ghostMovingModule.GetComponent<RectTransform>().sizeDelta = _moduleToMove.GetComponent<GridElement>().GetCalculatedSize();
            _ghostMovingModule.transform.Find("Icon").GetComponent<Image>().sprite = _moduleToMove.Icon.sprite;

        }

        public ScrollListElementModules GetCurrentMovingModule() {
            return _moduleToMove;
        }

        public bool OneModuleIsActuallyMoving() {
            return _moduleToMove != null;
        }

        private void MoveModuleToNextIndex() {
            if (!_movingModuleMode) {
                return;
            }
            // The last index in the model list cannot move further down. With 5 modules, an
            // element at index 4 stays put, while one at index 2 swaps with index 3.
            if (_moduleToMove.Index == ModulesComponent.Instance.ScrollModules.GetModelsCount() - 1) {
                return;
            }
            ModulesComponent.Instance.ScrollModules.SwitchOnlyPoolElements(_moduleToMove.Index, _moduleToMove.Index + 1);
            ModulesComponent.Instance.ScrollModules.JumpToIndex(_moduleToMove.Index);
            ModulesComponent.Instance.ScrollModules.CheckDisplayedElements();
        }

        private void MoveModuleToPreviousIndex() {
            if (!_movingModuleMode) {
                return;
            }
            // Index 0 cannot move further up, so up does nothing there.
            if (_moduleToMove.Index == 0) {
                return;
            }
            ModulesComponent.Instance.ScrollModules.SwitchOnlyPoolElements(_moduleToMove.Index, _moduleToMove.Index - 1);
            ModulesComponent.Instance.ScrollModules.JumpToIndex(_moduleToMove.Index);
            ModulesComponent.Instance.ScrollModules.CheckDisplayedElements();
        }

        /// <summary>
        /// Records each pooled element's module id with its current index, which reflects the swaps
        /// made so far. Dictionary.Add throws if two pool elements carry the same module id.
        /// </summary>
        public void SetNewPositionsModules() {
            List<AbstractScrollListElementComponent<ModulesElement, ModulesComponent>> pool = ModulesComponent.Instance.ScrollModules.GetPool();
            Dictionary<Guid, int> positions = new Dictionary<Guid, int>();

            foreach (AbstractScrollListElementComponent<ModulesElement, ModulesComponent> elem in pool) {
                positions.Add(elem.Model.Module.Id, elem.Index);
            }

            StartCoroutine(SetNewPositionsModulesCoroutine(positions));
        }

        private IEnumerator SetNewPositionsModulesCoroutine(Dictionary<Guid, int> positions) {
            Rvolution.Api.Common.Results.ModulesPositionsResult result = null;
            // The result only arrives through the callback. If the callback never runs it stays
            // null, which is reported as a failure.
            yield return VelmeLin.UpdateModulesPositions(positions, k => result = k);

            if (result == null || result.ErrorCode != Rvolution.Api.Common.ErrorCode.Success) {
                NotificatorComponent.Instance.Show("Module.MoveFailed", NotificationType.Error);
            } else {
                NotificatorComponent.Instance.Show("Module.MoveSuccess", NotificationType.Information);
            }
            // The move ends whatever the outcome, re-enabling input and reloading the list.
            StopMovingCurrentModule();
        }
    }
}
