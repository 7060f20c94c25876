/*
 * Pushes an updated episode button into this list without rebuilding it. The model whose button id
 * matches is updated in place. The pooled row bound to that id is then refreshed. If no model
 * matches, nothing changes. If no row shows it, only the model changes and the row picks up the
 * new data when it is next bound.
 */
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Components.Menu.SeasonDetails
{
    public class ScrollListEpisodeTitle : ScrollListComponent<EpisodeTitleElement, SeasonDetailsMenu>
    {
        public void UpdateEpisodeTitleButton(Button button)
        {
            EpisodeTitleElement model = GetModels().FirstOrDefault(k => k.Button.Id == button.Id);

            if (model == null)
                return;

            model.Button = button;
            model.Title = button.Text;
            model.SeenState = button.SeenState;

            List<AbstractScrollListElementComponent<EpisodeTitleElement, SeasonDetailsMenu>> pool = this.GetPool();
            if (pool == null)
                return;

            pool.FirstOrDefault(k => k.Model.Button.Id == button.Id)?.Refresh();
        }

    }
}
