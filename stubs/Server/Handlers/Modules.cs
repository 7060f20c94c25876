// Stands in for the maker's server: home module requests.
using System;
using System.Collections.Generic;
using System.Linq;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>
        /// Showed: the enabled modules in position order (no search module when search is off);
        /// Enabled: the enabled ones; DisabledEnabled: the disabled ones, which the client offers
        /// to enable (ModulesComponent.ShowDisabledModulesAvailable); Recommended: the recommended.
        /// </summary>
        public ModulesResult Modules(ModulesRequest request)
        {
            var ordered = _state.Modules.OrderBy(m => m.Position).ThenBy(m => m.Id);
            IEnumerable<ModuleEntry> modules;
            switch (request.ModuleRequestSubSet)
            {
                case ModuleRequestSubSet.Showed:
                    modules = ordered.Where(m => m.Enabled && (request.IsSearchEnabled || m.Action != ModuleActionType.Search));
                    break;
                case ModuleRequestSubSet.Enabled:
                    modules = ordered.Where(m => m.Enabled);
                    break;
                case ModuleRequestSubSet.DisabledEnabled:
                    modules = ordered.Where(m => !m.Enabled);
                    break;
                default:
                    modules = ordered.Where(m => m.Recommended);
                    break;
            }
            return Ok(new ModulesResult { Modules = modules.Select(ModuleButtonOf).ToArray() });
        }

        /// <summary>The module whose menu the home screen shows.</summary>
        public ModuleShowcaseResult ModuleShowcase(ModuleShowcaseRequest request)
        {
            var showcase = _state.Modules.FirstOrDefault(m => m.IsShowcase);
            return showcase == null ? Fail<ModuleShowcaseResult>(ErrorCode.NotFound) : Ok(new ModuleShowcaseResult { ModuleShowcase = ModuleButtonOf(showcase) });
        }

        /// <summary>ActivationStatus is the "disabled" flag. A legacy module stays enabled.</summary>
        public SetModuleResult SetModule(SetModuleRequest request)
        {
            var module = _state.Modules.FirstOrDefault(m => m.Id == request.ModuleId);
            if (module == null)
                return Fail<SetModuleResult>(ErrorCode.NotFound);
            if (module.IsLegacy && request.ActivationStatus)
                return Fail<SetModuleResult>(ErrorCode.AccessDenied);
            module.Enabled = !request.ActivationStatus;
            return Ok(new SetModuleResult());
        }

        /// <summary>Which modules show, where, and which is showcased go back to the data file's.</summary>
        public ResetModulesResult ResetModules(ResetModulesRequest request)
        {
            var defaults = Rvolution.Server.State.Load().Modules;
            foreach (var module in _state.Modules)
            {
                var initial = defaults.FirstOrDefault(m => m.Id == module.Id);
                module.Enabled = initial?.Enabled ?? false;
                module.Position = initial?.Position ?? module.Position;
                module.IsShowcase = initial?.IsShowcase ?? false;
            }
            return Ok(new ResetModulesResult());
        }

        public SetModuleAsShowcaseResult SetModuleAsShowcase(SetModuleAsShowcaseRequest request)
        {
            if (_state.Modules.All(m => m.Id != request.ModuleId))
                return Fail<SetModuleAsShowcaseResult>(ErrorCode.NotFound);
            foreach (var module in _state.Modules)
                module.IsShowcase = module.Id == request.ModuleId;
            return Ok(new SetModuleAsShowcaseResult());
        }

        public ModulesPositionsResult ModulesPositions(ModulesPositionsRequest request)
        {
            var positions = request.Positions ?? new Dictionary<Guid, int>();
            if (positions.Keys.Any(id => _state.Modules.All(m => m.Id != id)))
                return Fail<ModulesPositionsResult>(ErrorCode.NotFound);
            foreach (var module in _state.Modules.Where(m => positions.ContainsKey(m.Id)))
                module.Position = positions[module.Id];
            return Ok(new ModulesPositionsResult());
        }

        /// <summary>Takes the item out of the "next" module (named by its text key), not out of the other modules that list it.</summary>
        public DeleteItemFromNextModuleResult DeleteItemFromNextModule(DeleteItemFromNextModuleRequest request)
        {
            var removed = _state.Modules.Where(m => m.Text == "Module.Next").Sum(m => m.Items.RemoveAll(id => id == request.Id));
            return removed == 0 ? Fail<DeleteItemFromNextModuleResult>(ErrorCode.NotFound) : Ok(new DeleteItemFromNextModuleResult());
        }

        private static ModuleButton ModuleButtonOf(ModuleEntry module)
        {
            return new ModuleButton { Id = module.Id, Text = module.Text, Icon = module.Icon, Action = module.Action, IsLegacy = module.IsLegacy };
        }
    }
}
