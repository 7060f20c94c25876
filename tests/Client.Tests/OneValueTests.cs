using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers.Soundtrack;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// One thing under one value: the batch operation that the menu bar opens the selection menu
    /// with reaches the menu's switch, up to what the server stand-in saves. (The item kind and
    /// the saving choice are run by the browse jobs' tests: BrowseJobTests.)
    /// </summary>
    public class OneValueTests
    {
        [Fact]
        public void GroupOperationOpenedByTheBar_IsSavedAsAGroupRequest()
        {
            using var server = StandIn.Start();
            var controller = new GameObject("RvolutionController");
            controller.SetActive(false);
            controller.AddComponent<RvolutionController>().enabled = false;
            controller.AddComponent<SoundtrackHelperComponent>().enabled = false;
            controller.SetActive(true);
            RvolutionBusiness.Instance.Settings = new Settings();
            var saga = server.State.Groups.Single(k => k.Title == "Blue Orbit Saga");
            var holder = new GameObject("selection");
            holder.SetActive(false);
            var menu = holder.AddComponent<MultipleSelectionMenuComponent>();
            menu.enabled = false;
            menu.ScrollList = holder.AddComponent<ScrollListMultipleSelection>();
            menu.ScrollList.enabled = false;
            menu.ScrollList.ScrollRect = holder.GetComponent<ScrollRect>();
            menu.ScrollList.ScrollRect.content = new GameObject("content").AddComponent<RectTransform>();
            menu.ScrollList.Clear();
            var picked = new Button { Id = new Guid("00000000-0000-4000-8000-000000000101") };
            menu.ScrollList.GetModels().Add(new MultipleSelectionElementModel { Button = picked, IsSelected = true });
            menu.ScrollList.GetModels().Add(new MultipleSelectionElementModel { Button = new Button { Id = new Guid("00000000-0000-4000-8000-000000000104") } });
            menu.MenuModel = new Rvolution.Api.Common.Menu { Id = saga.Id };
            holder.SetActive(true);
            // The value MultipleSelectionHelper.AddToGroup opens the menu with; the menu saves on
            // the "yes" of a popup view that is not written, so its save runs here.
            menu.MultipleSelectionContext = MenuTypeMultipleSelection.Add;

            menu.StartCoroutine((IEnumerator)typeof(MultipleSelectionMenuComponent)
                .GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null));
            BrowseJobTests.RunUntil(() => saga.Items.Contains(picked.Id), 10);

            Assert.Equal(new[] { "00000000-0000-4000-8000-000000000101", "00000000-0000-4000-8000-000000000102", "00000000-0000-4000-8000-000000000103" },
                saga.Items.Select(k => k.ToString()).OrderBy(k => k));
        }
    }
}
