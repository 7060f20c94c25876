using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Models.MenuBar;
using Newtonsoft.Json.Linq;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Button = Rvolution.Api.Common.Button;

namespace Client.Tests
{
    /// <summary>
    /// One thing under one value: the item kind, batch operation and saving choice that one file
    /// sets reach the other file's switch, up to the request it sends (a listener of the test
    /// records the requests and answers nothing).
    /// </summary>
    public class OneValueTests
    {
        [Fact]
        public void MovieButton_GetsItsContext_OpensItsSynopsis_AndReachesThePlayPath()
        {
            using var server = new Recorder();
            Controller();
            new GameObject("menus").AddComponent<MenuManagerComponent>();
            var movie = new Button { Type = ButtonType.Movie, Id = Guid.NewGuid() };
            var actor = new GameObject("movie").AddComponent<ActorButtonComponent>();
            actor.Button = movie;

            actor.Refresh();
            actor.OnSelect();
            server.WaitFor(1);
            var holder = actor.GetComponent<MenuBarContextHolder>();
            RvolutionController.Instance.PlaySelected(holder.Source as Button);
            var requests = server.WaitFor(2);

            Assert.Equal(MenuBarContextsEnum.MovieButton, holder.ContextType);
            Assert.Equal(new[] { ("/api/1.2/Media", movie.Id), ("/api/1.2/Media", movie.Id) }, requests.Select(r => (r.Path, (Guid)r.Body["Id"])));
        }

        [Fact]
        public void GroupOperationOpenedByTheBar_IsSavedAsAGroupRequest()
        {
            using var server = new Recorder();
            Controller();
            var holder = new GameObject("selection");
            holder.SetActive(false);
            var menu = holder.AddComponent<MultipleSelectionMenuComponent>();
            menu.enabled = false;
            menu.ScrollList = holder.AddComponent<ScrollListMultipleSelection>();
            menu.ScrollList.enabled = false;
            menu.ScrollList.ScrollRect = holder.GetComponent<ScrollRect>();
            menu.ScrollList.ScrollRect.content = new GameObject("content").AddComponent<RectTransform>();
            menu.ScrollList.Clear();
            var picked = new Button { Id = Guid.NewGuid() };
            menu.ScrollList.GetModels().Add(new MultipleSelectionElementModel { Button = picked, IsSelected = true });
            menu.ScrollList.GetModels().Add(new MultipleSelectionElementModel { Button = new Button { Id = Guid.NewGuid() } });
            menu.MenuModel = new Rvolution.Api.Common.Menu { Id = Guid.NewGuid() };
            holder.SetActive(true);
            // The value MultipleSelectionHelper.AddToGroup opens the menu with; the menu saves on
            // the "yes" of a popup view that is not written, so its save runs here.
            menu.MultipleSelectionContext = MenuTypeMultipleSelection.Add;

            menu.StartCoroutine((IEnumerator)typeof(MultipleSelectionMenuComponent)
                .GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null));
            var request = Assert.Single(server.WaitFor(1));

            Assert.Equal("/api/1.2/MultipleAddToGroup", request.Path);
            Assert.Equal(menu.MenuModel.Id, (Guid)request.Body["GroupId"]);
            Assert.Equal(new[] { picked.Id }, request.Body["ItemIds"].Select(k => (Guid)k));
        }

        [Fact]
        public void SavingChoiceOfTheSettings_NeverKeepsNoFilter_AlwaysSendsTheMenuSort()
        {
            using var server = new Recorder();
            Controller();
            var seen = new Button { Id = Guid.NewGuid(), SeenState = SeenState.Seen, Text = "a" };
            var unseen = new Button { Id = Guid.NewGuid(), SeenState = SeenState.NotSeen, Text = "b" };
            var model = new Rvolution.Api.Common.Menu { Name = MenuName.Movies, Code = MenuCode.Default, Buttons = new[] { seen, unseen } };
            FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = new Dictionary<string, MenuSortAndFilters>
            {
                { "Movies", new MenuSortAndFilters { Sort = "ByPosition", DisabledFilters = new List<string> { "Seen" } } }
            };

            // The keys GeneralSettingsSection stores for its choices.
            RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters = SaveMenusSortAndFiltersEnum.Never.ToString();
            var never = FilteringAndSortingHelper.SortAndFilterButtonsFromServerMenu(model);
            RvolutionBusiness.Instance.Settings.SaveMenusSortAndFilters = SaveMenusSortAndFiltersEnum.Always.ToString();
            var always = FilteringAndSortingHelper.SortAndFilterButtonsFromServerMenu(model);
            var holder = new GameObject("menu");
            holder.SetActive(false);
            var menu = holder.AddComponent<ScrollMenuComponent>();
            menu.enabled = false;
            menu.MenuModel = model;
            holder.SetActive(true);
            menu.SortMethod = "ByNameASC";
            var request = Assert.Single(server.WaitFor(1));

            Assert.Equal(new[] { seen, unseen }, never);
            Assert.Equal(new[] { unseen }, always);
            Assert.Equal("/api/1.2/SetMenuSortAndFilters", request.Path);
            Assert.Equal("ByNameASC", (string)request.Body["MenuSortAndFilters"]["Sort"]);
        }

        /// <summary>The controller as in its prefab: woken disabled, with its soundtrack helper.</summary>
        private static void Controller()
        {
            var holder = new GameObject("RvolutionController");
            holder.SetActive(false);
            holder.AddComponent<RvolutionController>().enabled = false;
            holder.AddComponent<SoundtrackHelperComponent>().enabled = false;
            holder.SetActive(true);
            RvolutionBusiness.Instance.Settings = new Settings();
        }

        /// <summary>
        /// Points the configured server at a listener of this machine that records each request
        /// and answers with an empty body; disposing it resets the engine and the business state.
        /// </summary>
        private sealed class Recorder : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly ConcurrentQueue<(string Path, JObject Body)> _requests = new ConcurrentQueue<(string, JObject)>();

            public Recorder()
            {
                RvolutionBusiness.Reset();
                EngineLoop.Reset();
                var port = FreePort();
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                _listener.Start();
                RvolutionBusiness.Instance.Configuration.Ip = "127.0.0.1";
                RvolutionBusiness.Instance.Configuration.Port = port;
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context;
                        try
                        {
                            context = _listener.GetContext();
                        }
                        catch (HttpListenerException)
                        {
                            return;
                        }
                        var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        _requests.Enqueue((context.Request.Url.AbsolutePath, JObject.Parse(body)));
                        context.Response.Close();
                    }
                });
            }

            /// <summary>Runs frames until the given number of requests came (10 s at most).</summary>
            public List<(string Path, JObject Body)> WaitFor(int count)
            {
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (_requests.Count < count && DateTime.UtcNow < deadline)
                {
                    EngineLoop.RunFrame();
                    Thread.Sleep(10);
                }
                // A few more frames: a request sent by mistake after the awaited ones shows.
                for (var i = 0; i < 20; i++)
                {
                    EngineLoop.RunFrame();
                    Thread.Sleep(10);
                }
                return _requests.ToList();
            }

            public void Dispose()
            {
                _listener.Stop();
                FilteringAndSortingHelper.MenuSortAndFiltersByMenuName = null;
                RvolutionBusiness.Reset();
                EngineLoop.Reset();
            }

            private static int FreePort()
            {
                using var probe = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                probe.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)probe.LocalEndPoint).Port;
            }
        }
    }
}
