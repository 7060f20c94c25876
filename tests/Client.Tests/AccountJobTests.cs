/*
 * Drives the client's account and connection components end to end against a StandIn server that
 * each test starts. Each view is built by hand on new GameObjects, and private serialized fields
 * are set through Fields.Set and reflection. BuildConnectView is the shared setup: it creates the
 * event system, the notificator whose Message text the tests read as _message, the disabled
 * controller and sign-in sequence, and the connect view with its drop-downs. InitConnectView then
 * adds a discovered server and runs the view's Init. LogIn and CreateAccount fill their forms and
 * wait until the auth coroutine ends or the notification text changes. The saved configuration
 * file is deleted in both the constructor and Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Scripts;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The sign-in jobs against the server stand-in: the connect view (account, server,
    /// collection), e-mail sign-in with its validation code, a new account, a password reset,
    /// the collections of an account, known accounts and the offline start from the request cache.
    /// The views' components are on plain objects with the serialized fields their code reads.
    /// </summary>
    public class AccountJobTests : IDisposable
    {
        /// <summary>
        /// Address seeded into KnowedUsers by several tests; Job14 expects creating an account with
        /// it to be refused as already registered, and Job15 treats it as a known address.
        /// </summary>
        private const string Email = "user@example.com";

        /// <summary>
        /// The notificator's Message child, assigned by BuildConnectView; tests compare it with
        /// localized texts or wait for it to change, so it is only valid after BuildConnectView has
        /// run.
        /// </summary>
        private Text _message;

        public AccountJobTests()
        {
            // Calling Dispose here removes any configuration file that an earlier test or run left
            // behind.
            Dispose();
        }

        /// <summary>The saved configuration goes: each test starts from none and leaves none.</summary>
        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so a test that never saved
            // still disposes without error.
            File.Delete(BusinessPath.Instance.ConfigurationPath);
        }

        [Fact]
        public void Job12_ManualConnect_ListsTheFoundServerAndTheAccountsCollectionAndSavesThem()
        {
            // The using declaration stops the StandIn when the test ends, including when an
            // assertion fails.
            using var server = StandIn.Start();
            var configuration = RvolutionBusiness.Instance.Configuration;
            // Registering the current AuthKey under Email makes the account drop-down offer this
            // address as a known user.
            configuration.KnowedUsers[Email] = configuration.AuthKey;
            // With no saved Ip or collection, the values checked after the reload can only come
            // from what the view's Init selected and saved.
            configuration.Ip = configuration.LastCollectionUsed = null;

            var connect = InitConnectView(server);

            Assert.Equal(Email, connect.SelectedUser.Email);
            Assert.Equal("stand-in", connect.SelectedServer.Name);
            Assert.Equal("Home collection", connect.SelectedCollection.Alias);
            Assert.True(connect.ConnectButton.interactable);
            // Resetting before reading the configuration again checks what was saved, not only
            // what the live instance held.
            RvolutionBusiness.Reset();
            var saved = RvolutionBusiness.Instance.Configuration;
            // The port is 443 because InitConnectView announces the StandIn on that port.
            Assert.Equal((StandIn.Host, 443, "stand-in", "collection-1", Email), (saved.Ip, saved.Port, saved.ServerName, saved.LastCollectionUsed, saved.Email));
        }

        [Fact]
        public void Job12_ManualConnect_AfterACancelledSignInOneBackOnlyShowsTheExitHint()
        {
            using var server = StandIn.Start();
            var configuration = RvolutionBusiness.Instance.Configuration;
            configuration.KnowedUsers[Email] = configuration.AuthKey;
            var connect = InitConnectView(server);
            // What the sequence's Start prepares: Back on its view cancels the sign-in.
            Fields.Set(connect.Parent, "_cancellable", true);

            // The wait on IsAllowedToCancel lets the cancellation settle before Back is pressed on
            // the connect view itself.
            connect.Parent.OnCancel();
            StandIn.Until(() => connect.Parent.IsAllowedToCancel);
            var exited = false;
            // OnExit would record leaving the application; the assertion expects it not to be
            // called on this first Back.
            connect.OnExit = () => exited = true;
            var view = connect.GetComponent<ViewComponent>();
            // The connect view is made the current one, so its OnCancel is the Back handled next.
            NavigationController.Instance.SetCurentlyActive(view, null);
            view.OnCancel.Invoke();

            Assert.False(exited);
            Assert.Equal(LocalizationComponent.TranslateText("Messages.ExitAppli"), _message.text);
        }

        [Fact]
        public void Job13_EmailSignIn_RefusesAWrongPasswordThenValidatesTheAccountByTheCodeItWasSent()
        {
            using var server = StandIn.Start();
            // The pin-code popup is hosted first, as signing in to the unvalidated account leads
            // to it and HostViews.TypeCode types into it.
            HostViews.PinCodePopup();
            var connect = BuildConnectView();
            var accounts = connect.AccountDropDown;
            // Init is needed before LogIn, which calls the drop-down's private TestAuth.
            accounts.Init();
            // A new account, signed up as job 14 does: the stand-in keeps the code it mails.
            CreateAccount("new@example.com", new List<string>());
            // Others holds the accounts created during the test; here that is just the one above.
            var account = server.State.Account.Others.Single();

            LogIn(accounts, account.Email, "wrong-password");
            // A refused password must leave the address out of KnowedUsers.
            Assert.DoesNotContain(account.Email, RvolutionBusiness.Instance.Configuration.KnowedUsers.Keys);

            LogIn(accounts, account.Email, "a-password");
            // The right password alone does not validate the account; it stays unvalidated until
            // the code is entered.
            Assert.False(account.Validated);
            // The code popup takes the code as the remote's number keys, one a frame.
            var failed = LocalizationComponent.TranslateText("ValidationCode.Failed");
            HostViews.TypeCode(account.ValidationCode);
            // The wait ends either on success, when the popup selects the account, or on the
            // Failed message, so a rejected code also ends the wait and is reported by the
            // assertions below.
            StandIn.Until(() => accounts.Popup.SelectedKey == account.Email || _message.text == failed);

            Assert.True(account.Validated);
            // After validation, the account's AuthKey becomes both its KnowedUsers entry and the
            // configuration's current AuthKey.
            Assert.Equal(account.AuthKey.ToString(), RvolutionBusiness.Instance.Configuration.KnowedUsers[account.Email]);
            Assert.Equal(account.AuthKey.ToString(), RvolutionBusiness.Instance.Configuration.AuthKey);
            Assert.Equal(account.Email, accounts.Popup.SelectedKey);
        }

        [Fact]
        public void Job14_CreateAccount_RegistersWithTheEulaAcceptedAndRefusesAnAddressAlreadyRegistered()
        {
            using var server = StandIn.Start();
            // The connect view is built for its notificator, whose Message text the assertions
            // read.
            BuildConnectView();
            var signedIn = new List<string>();

            CreateAccount("new@example.com", signedIn);
            // Email is already registered on the StandIn, so this second attempt must be refused
            // and leave only the first account in Others.
            CreateAccount(Email, signedIn);

            var created = Assert.Single(server.State.Account.Others);
            // Validated stays false: creating an account does not validate it; Job13 validates
            // with the mailed code.
            Assert.Equal(("new@example.com", "Alex", false), (created.Email, created.FirstName, created.Validated));
            // The expected refusal is the localized format string filled with the
            // UserAlreadyRegistered code.
            Assert.Equal(string.Format(LocalizationComponent.TranslateText("Messages.AccountAlreadyExists"), ErrorCode.UserAlreadyRegistered), _message.text);
            // The log-in form goes on with the new account's address.
            Assert.Equal("new@example.com", signedIn[0]);
        }

        [Fact]
        public void Job15_ResetPassword_SendsTheMailForAKnownAddressOnly()
        {
            using var server = StandIn.Start();
            BuildConnectView();
            // The reset component sits on its own view object; the e-mail input is its only wired
            // field.
            var holder = new GameObject("reset");
            HostViews.View(holder);
            var reset = holder.AddComponent<ResetPasswordComponent>();
            var email = holder.AddComponent<InputField>();
            Fields.Set(reset, "_emailInputField", email);
            // A frame is run so that the components added above start before they are used.
            EngineLoop.RunFrame();

            email.text = "nobody@example.com";
            // The unknown address runs the coroutine directly to its end, so its message is
            // captured first; the known address goes through ResetPassword and is awaited by the
            // message changing.
            StandIn.Run(reset.ResetPasswordCoroutine());
            var unknown = _message.text;
            email.text = Email;
            reset.ResetPassword();
            // Waiting for a change works only because the two messages differ: EmailNotSent first,
            // then EmailSent.
            StandIn.Until(() => _message.text != unknown);

            Assert.Equal(LocalizationComponent.TranslateText("SignIn.EmailNotSent"), unknown);
            Assert.Equal(LocalizationComponent.TranslateText("SignIn.EmailSent"), _message.text);
        }

        [Fact]
        public void Job16_Collections_RenameAndDeleteOnTheServerThenAddOne()
        {
            using var server = StandIn.Start();
            // The account gets the Admin role before the view is initialised, and the collection
            // actions below then run with that role.
            server.State.Account.RoleNames = new[] { "Admin" };
            var configuration = RvolutionBusiness.Instance.Configuration;
            configuration.KnowedUsers[Email] = configuration.AuthKey;
            var connect = InitConnectView(server);
            var collections = connect.CollectionDropDown;

            // The rename popup and the delete question are views: these run what they confirm.
            StandIn.Run(collections.OnRenameCollection("collection-1", "Films"));
            // The alias is read right after the rename, before the delete removes the collection.
            var renamed = server.State.Collections.Single().Alias;
            connect.DeleteCollection("collection-1");
            // The wait covers both the server's collections being emptied and the drop-down being
            // rebuilt to a single item.
            StandIn.Until(() => server.State.Collections.Count == 0 && collections.Popup.Items.Count == 1);
            // The add button of the collection tab.
            var add = collections.Popup.MultiActionTabs[0].ActionElements[0];
            // The add action must be visible once no collection is left.
            Assert.True(add.IsVisible());
            add.OnClickAction();
            // Connecting stops at the refused licence: the database step behind it creates the collection.
            StandIn.Run(new InitDatabaseAuthStep().DoWork(new AuthSequenceContext()));

            Assert.Equal("Films", renamed);
            var added = Assert.Single(server.State.Collections);
            // The new collection becomes LastCollectionUsed, and its alias is the NewCollection
            // text followed by " 2".
            Assert.Equal((configuration.LastCollectionUsed, LocalizationComponent.TranslateText("AuthView.NewCollection") + " 2"), (added.Id, added.Alias));
        }

        [Fact]
        public void Job17_KnownAccounts_AreVerifiedAndOneIsForgotten()
        {
            using var server = StandIn.Start();
            var known = RvolutionBusiness.Instance.Configuration.KnowedUsers;
            known[Email] = RvolutionBusiness.Instance.Configuration.AuthKey;
            // A random key is stored under a second address; verification against the StandIn must
            // drop that entry and keep Email.
            known["gone@example.com"] = Guid.NewGuid().ToString();
            var connect = BuildConnectView();
            connect.AccountDropDown.Init();

            // Keys are copied to an array now, because the forget step below removes Email from
            // the same dictionary.
            StandIn.Run(RvolutionBusiness.VerifyAccounts());
            var verified = RvolutionBusiness.Instance.Configuration.KnowedUsers.Keys.ToArray();
            // The forget question is a view: "Yes" runs this.
            StandIn.Run(connect.AccountDropDown.Delete(Email));

            Assert.Equal(new[] { Email }, verified);
            // Reset and reload show that forgetting the account reached the saved configuration
            // too.
            RvolutionBusiness.Reset();
            Assert.Empty(RvolutionBusiness.Instance.Configuration.KnowedUsers);
            Assert.True(connect.AccountDropDown.IsEmpty());
            Assert.Equal(LocalizationComponent.TranslateText("Messages.UserDeleted"), _message.text);
        }

        [Fact]
        public void Job18_OfflineStart_ReadsTheSettingsAnEarlierOnlineCallCached()
        {
            using var server = StandIn.Start();
            // The online call runs first so the request cache holds the settings as the StandIn
            // first served them; the callback ignores the result.
            StandIn.Run(VelmeLin.GetSettings(k => { }));
            // What the offline backup saves once its calls are cached.
            var configuration = RvolutionBusiness.Instance.Configuration;
            // PutInCache holds the current time as text; the collection and key copied next are
            // the ones the cached calls were made with.
            configuration.PutInCache = DateTime.Now.ToString();
            configuration.CacheCollection = configuration.LastCollectionUsed;
            configuration.CacheAuthKey = configuration.AuthKey;
            // The theme changes on the StandIn after caching, so a "Dark" result can only have
            // come from the cache.
            server.State.Settings.Theme = "Light";
            var connect = BuildConnectView();

            connect.OfflineConnect();
            StandIn.Until(() => RvolutionBusiness.Instance.Settings != null);

            Assert.Equal("Dark", RvolutionBusiness.Instance.Settings.Theme);
            Assert.True(RvolutionBusiness.Instance.Configuration.IsOffline);
        }

        /// <summary>Runs the connect view's Init with the LAN discovery's result given: the stand-in.</summary>
        private ConnectComponent InitConnectView(StandIn server)
        {
            var connect = BuildConnectView();
            var servers = connect.ServerDropDown;
            // _broadcastStarted is set so the drop-down treats discovery as already running; the
            // analyser added below is where the found server comes from.
            Fields.Set(servers, "_broadcastStarted", true);
            var found = new NetworkAnalyse(RvolutionBusiness.BroadcastPort);
            // Both lists are private and reached by reflection: the IpInfoResult goes into the
            // analyser's _serversIP, and the analyser goes into the drop-down's _networkAnalysers.
            var list = (List<IpInfoResult>)typeof(NetworkAnalyse).GetField("_serversIP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(found);
            // Port 443 here is the port that Job12 later finds saved.
            list.Add(new IpInfoResult { Name = "stand-in", Ip = StandIn.Host, Port = 443, ServerRuntimeType = Rvolution.Api.Common.UdpMessage.ServerRuntimeType.RvolutionNas, ServerVersion = server.State.ServerVersion, UnityVersionRequired = server.State.ServerVersion });
            ((List<NetworkAnalyse>)typeof(ConnectServerDropDown).GetField("_networkAnalysers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(servers)).Add(found);

            // The wait ends once a collection is selected, which is the last of the three
            // selections the tests assert on.
            connect.InitCoroutine();
            StandIn.Until(() => connect.SelectedCollection != null);
            return connect;
        }

        /// <summary>
        /// The connect view and its three drop-downs with the fields their code reads; the
        /// notificator and key listener of the scene; the controller (not started) with the
        /// sign-in sequence that holds the view.
        /// </summary>
        private ConnectComponent BuildConnectView()
        {
            // The event system object carries the input module and the input and navigation
            // controllers used by the views and Back handling.
            var input = new GameObject("EventSystem");
            input.AddComponent<EventSystem>();
            input.AddComponent<StandaloneInputModule>();
            input.AddComponent<InputsController>();
            input.AddComponent<NavigationController>();
            var notificator = new GameObject("Notificator");
            // The notificator starts inactive and is activated only after _container is set, so
            // its component does not wake up without it.
            notificator.SetActive(false);
            var container = Fields.Child<Transform>(notificator, "Container").gameObject;
            _message = Fields.Child<Text>(container, "Message");
            Fields.Set(notificator.AddComponent<NotificatorComponent>(), "_container", container);
            notificator.SetActive(true);

            var holder = new GameObject("RvolutionController");
            var controller = holder.AddComponent<RvolutionController>();
            // The controller and sequence are disabled so frames do not run their Start or Update;
            // the tests drive the sequence themselves.
            controller.enabled = false;
            holder.AddComponent<SoundtrackHelperComponent>();
            // Fields.SetInstance makes each the instance that the code under test finds.
            Fields.SetInstance(controller);
            var sequence = holder.AddComponent<AuthSequence>();
            sequence.enabled = false;
            Fields.Set(sequence, "_statusText", holder.AddComponent<Text>());
            Fields.Set(sequence, "_statusSlider", holder.AddComponent<Slider>());
            Fields.Set(sequence, "_viewComponent", HostViews.View(holder));
            Fields.SetInstance(sequence);
            controller.AuthSequence = sequence;

            var view = new GameObject("ConnectView");
            HostViews.View(view);
            var connect = view.AddComponent<ConnectComponent>();
            // Parent and ConnectComponent link the view and the sequence both ways; Job12's cancel
            // test reaches the sequence through connect.Parent.
            connect.Parent = sequence;
            sequence.ConnectComponent = connect;
            connect.CanvasGroup = view.AddComponent<CanvasGroup>();
            connect.ConnectButton = Fields.Child<UnityEngine.UI.Button>(view, "Connect");
            connect.OfflineButton = Fields.Child<UnityEngine.UI.Button>(view, "Offline");
            connect.AccountDropDown = DropDown<ConnectAccountDropDown>(view);
            connect.ServerDropDown = DropDown<ConnectServerDropDown>(view);
            connect.CollectionDropDown = DropDown<ConnectCollectionDropDown>(view);
            // One frame lets every component added above start before the view is returned.
            EngineLoop.RunFrame();
            return connect;
        }

        private static T DropDown<T>(GameObject view) where T : ConnectAbstractDropBox
        {
            // Each drop-down sits on a child named after its type, with a DropdownElementComponent
            // whose Button is on the same object, and a child named Popup that holds its
            // MultiActionPopup.
            var dropDown = Fields.Child<T>(view, typeof(T).Name);
            dropDown.gameObject.AddComponent<DropdownElementComponent>().Button = dropDown.gameObject.AddComponent<UnityEngine.UI.Button>();
            Fields.Child<MultiActionPopup>(dropDown.gameObject, "Popup");
            return dropDown;
        }

        /// <summary>The log-in popup on a plain object, its button joined as the account drop-down joins it.</summary>
        private void LogIn(ConnectAccountDropDown accounts, string email, string password)
        {
            var logIn = LogInForm();
            var done = false;
            // The local iterator wraps the private TestAuth so that done becomes true only after
            // TestAuth has run to its end.
            IEnumerator TestAuth(string typedEmail, string typedPassword)
            {
                yield return Invoke(accounts, "TestAuth", typedEmail, typedPassword);
                done = true;
            }

            // The lambda reads Email and Password when OnLogin fires, so TestAuth receives the
            // text set on the next lines.
            logIn.OnLogin.AddListener(() => accounts.StartCoroutine(TestAuth(logIn.Email.text, logIn.Password.text)));
            logIn.Email.text = email;
            logIn.Password.text = password;
            logIn.LogIn();
            StandIn.Until(() => done);
        }

        private static LogInComponent LogInForm()
        {
            var logIn = new GameObject("LogIn").AddComponent<LogInComponent>();
            logIn.Email = logIn.gameObject.AddComponent<InputField>();
            // Password goes on a child object, because the form's own object already holds the
            // Email field.
            logIn.Password = Fields.Child<InputField>(logIn.gameObject, "Password");
            logIn.OnLogin = new UnityEvent();
            EngineLoop.RunFrame();
            return logIn;
        }

        /// <summary>The new account form, filled and with the EULA accepted, opened from the log-in form.</summary>
        private void CreateAccount(string email, List<string> signedIn)
        {
            var form = new GameObject("NewAccount").AddComponent<NewAccountComponent>();
            // One InputField child is created per name, in the order the five assignments below
            // use them.
            var fields = new[] { "Email", "Password", "ConfirmPassword", "FirstName", "LastName" }.Select(k => Fields.Child<InputField>(form.gameObject, k)).ToArray();
            form.Email = fields[0];
            form.Password = fields[1];
            form.ConfirmPassword = fields[2];
            form.FirstName = fields[3];
            form.LastName = fields[4];
            form.ClufToggle = Fields.Child<OutlinedButtonToggleComponent>(form.gameObject, "Eula");
            // The EULA toggle's private parts are wired by hand; Toggle below then marks it
            // accepted.
            Fields.Set(form.ClufToggle, "_customButton", form.ClufToggle.gameObject.AddComponent<CustomButton>());
            Fields.Set(form.ClufToggle, "_checkBoxImage", form.ClufToggle.gameObject.AddComponent<Image>());
            Fields.Set(form.ClufToggle, "_background", Fields.Child<Image>(form.ClufToggle.gameObject, "Background"));
            form.Parent = LogInForm();
            // A successful creation fires the log-in form's OnLogin, and the listener records the
            // address the form then holds.
            form.Parent.OnLogin.AddListener(() => signedIn.Add(form.Parent.Email.text));
            EngineLoop.RunFrame();
            form.Email.text = email;
            form.Password.text = form.ConfirmPassword.text = "a-password";
            form.FirstName.text = "Alex";
            form.LastName.text = "Doe";
            form.ClufToggle.Toggle();

            // Completion is detected by the notification text changing, so each call must produce
            // a message different from the current one.
            var before = _message.text;
            form.CreateAccount();
            StandIn.Until(() => _message.text != before);
        }

        private static IEnumerator Invoke(object target, string method, params object[] args)
        {
            // Finds a private instance method by name and returns the IEnumerator it produces
            // without running it; an unknown name makes GetMethod return null and the call throw.
            return (IEnumerator)target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

    }
}
