/*
 * Drives a slide-in virtual remote panel that finds players on the local network, lets the user
 * pick one, and binds each on-screen key to a command sent to the chosen player. Discovery runs
 * two network analyses side by side, waits three seconds, and merges their results by IP into
 * _rvolutionDevices. That list feeds both the automatic first choice and the selection popup.
 * Choosing a player sets the shared client Target and VirtualRemoteModel, then InitializeKeyboard
 * rebinds the keys to that model's command set. Opening and closing slide Container horizontally
 * with two tweens, whose completion handlers set the visibility flags and view focus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Assets.Scripts.Business;
using Assets.Scripts.Business.NetworkAnalyses;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.VirtualRemote
{
    /// <summary>
    /// Expects a ViewComponent on the same GameObject, which Start looks up when none is assigned
    /// and which gains or loses focus when the panel finishes opening or closing.
    /// </summary>
    public class VirtualRemoteComponent : MonoBehaviour
    {
        /// <summary>Container.</summary>
        public GameObject Container;

        /// <summary>Remote keyboard.</summary>
        public VirtualRemoteKeyboardComponent RemoteKeyboard;

        /// <summary>Selected player.</summary>
        public Text SelectedPlayer;

        /// <summary>Switch button.</summary>
        public Button SwitchButton;

        /// <summary>On open tween.</summary>
        private TweenRectTransform _onOpen;

        /// <summary>On close tween.</summary>
        private TweenRectTransform _onClose;

        /// <summary>Boolean that indicates if the virtual remote is visible or not.</summary>
        private bool _isShowing;

        /// <summary>The view component.</summary>
        private ViewComponent _viewComponent;

        /// <summary>The content rect transform.</summary>
        private RectTransform _contentRectTransform;

        /// <summary>Rvolution devices.</summary>
        private List<Player4KInfoResult> _rvolutionDevices;

        /// <summary>The network analyse.</summary>
        private RvolutionNetworkAnalyse _networkAnalyse;

        /// <summary>The UPnP network analyse.</summary>
        private UPnPNetworkAnalyse _upnpNetworkAnalyse;

        /// <summary>Boolean that indicates if the search is running.</summary>
        private bool _searchRunning;

        /// <summary>
        /// Gets a boolean indicating whether this VirtualRemoteComponent is visible.
        /// </summary>
        /// <value>True if this VirtualRemoteComponent is visible, false if not.</value>
        public bool IsVisible { get; set; }

        /// <summary>Gets the width of the slide content.</summary>
        /// <value>The width of the slide content.</value>
        public float SlideContentWidth
        {
            // Depends on _contentRectTransform, which Start assigns; both the closed position and
            // the close tween target use this width.
            get { return _contentRectTransform.rect.width; }
        }

        /// <summary>
        /// Starts this VirtualRemoteComponent.
        /// </summary>
        private void Start()
        {
            // Looked up only if nothing has assigned it yet; OnClose, CloseEnd and OpenEnd all
            // rely on it.
            if (_viewComponent == null)
            {
                _viewComponent = gameObject.GetComponent<ViewComponent>();
            }

            _contentRectTransform = Container.GetComponent<RectTransform>();
            // Parks the panel fully off-screen to the left: anchored x becomes minus its own
            // width, the same position CloseAnimation targets, so the panel starts closed.
            _contentRectTransform.anchoredPosition = new Vector2(
                -SlideContentWidth,
                _contentRectTransform.anchoredPosition.y);

            // Tweens are set up after the position is fixed, so the close target reads the same
            // width.
            InstanciateTweens();

            // Binds the Close key, and the other keys too if VirtualRemoteModel already holds a
            // known model, before any player has been found.
            InitializeKeyboard();

            // Runs discovery without a popup; its result fills SelectedPlayer the first time.
            SearchPlayers();
        }

        /// <summary>
        /// Converts the value to a display value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Display value.</returns>
        private string ToDisplayValue(string value)
        {
            // Drops everything from the first '(' on, then one more character (the space before
            // it), so a popup label "2# Name (addr)" becomes "2# Name".
            var displayValueWithoutTranslation = value.Split('(')[0];
            return displayValueWithoutTranslation.Substring(0, displayValueWithoutTranslation.Length - 1);
        }

        /// <summary>Switch the interactable attribute.</summary>
        /// <param name="interactable">Interactable boolean.</param>
        private void SetSwitchButtonInteractable(bool interactable)
        {
            // Toggles the component's enabled flag, so the button stops reacting to clicks while a
            // search runs.
            SwitchButton.enabled = interactable;
        }

        /// <summary>Search for renvetec players on LAN.</summary>
        /// <param name="showPopup">Show popup boolean.</param>
        private void SearchPlayers(bool showPopup = false)
        {
            // Each call starts a new coroutine; overlapping ones end at once through the
            // _searchRunning guard.
            StartCoroutine(SearchPlayersCoroutine(showPopup));
        }

        /// <summary>Coroutine to search for renvetec players on LAN.</summary>
        /// <param name="showPopup">Show popup boolean.</param>
        /// <returns>Function IEnumerator</returns>
        private IEnumerator SearchPlayersCoroutine(bool showPopup)
        {
            // A second search started during the three-second wait exits here without showing any
            // popup, even when showPopup is true.
            if (_searchRunning)
            {
                yield break;
            }

            try
            {
                // Cleared only by the finally of the second try block, after the wait.
                _searchRunning = true;

                SetSwitchButtonInteractable(false);

                // The previous analysis is closed before it is replaced, so only one of each kind
                // is held at a time.
                if (_networkAnalyse != null)
                {
                    _networkAnalyse.Close();
                }

                _networkAnalyse = new RvolutionNetworkAnalyse();
                _networkAnalyse.StartBroadcast();

                if (_upnpNetworkAnalyse != null)
                {
                    _upnpNetworkAnalyse.Close();
                }

                _upnpNetworkAnalyse = new UPnPNetworkAnalyse();
                _upnpNetworkAnalyse.StartBroadcast();
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the coroutine still waits and then collects from
                // whichever analyses were created.
                Debug.LogException(ex);
            }

            // Discovery window: both broadcasts get three seconds to collect answers before their
            // results are read.
            yield return new WaitForSeconds(3);

            try
            {
                // The list is replaced rather than merged into, so players that stopped answering
                // drop out of later popups.
                _rvolutionDevices = new List<Player4KInfoResult>();

                if (_networkAnalyse != null)
                {
                    // Devices are de-duplicated by Ip with a linear scan; this analysis is read
                    // first, so its entry wins when both report the same address.
                    foreach (Player4KInfoResult device in _networkAnalyse.PlayerDiscovered)
                    {
                        if (!_rvolutionDevices.Any(d => d.Ip == device.Ip))
                        {
                            _rvolutionDevices.Add(device);
                        }
                    }
                }

                if (_upnpNetworkAnalyse != null)
                {
                    // UPnP results only add addresses that the first analysis did not report.
                    foreach (Player4KInfoResult device in _upnpNetworkAnalyse.PlayerDiscovered)
                    {
                        if (!_rvolutionDevices.Any(d => d.Ip == device.Ip))
                        {
                            _rvolutionDevices.Add(device);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {
                // Cleared even when collection throws, so later searches are not blocked.
                _searchRunning = false;
            }

            SetSwitchButtonInteractable(true);

            // Get first device only on init.
            if (string.IsNullOrEmpty(SelectedPlayer.text))
            {
                // Reached only while SelectedPlayer is empty, in practice on the first completed
                // search; later searches leave the chosen player alone. If the fallback message
                // below is non-empty, later searches skip this block as well.
                if (_rvolutionDevices.Any())
                {
                    // Takes the first device in discovery order, not the IP-sorted order the popup
                    // uses, so it need not match popup entry "1#".
                    Player4KInfoResult device = _rvolutionDevices.First();
                    // The same IPAddress conversion builds the popup keys, so Target values set
                    // here and there have the same dotted form.
                    string value = new IPAddress(device.Ip).ToString();

                    // The model is set before InitializeKeyboard so the keys receive the matching
                    // command set.
                    RvolutionRemoteControlClient.VirtualRemoteModel = GetRemoteName(device.Name);
                    InitializeKeyboard();

                    RvolutionRemoteControlClient.Target = value;
                    // This label has the "1# " prefix but no address suffix, unlike popup labels.
                    SelectedPlayer.text = $"1# {device.Name}";
                }
                else
                {
                    SelectedPlayer.text = LocalizationComponent.TranslateText("VirtualRemote.StartRvolutionService");
                }
            }

            if (showPopup)
            {
                // The popup opens only after the list is rebuilt, so it shows the fresh results.
                ShowPlayersList();
            }
        }

        /// <summary>Get the remote name based on the player name.</summary>
        /// <param name="playerName">The player name.</param>
        /// <returns>Remote name</returns>
        private string GetRemoteName(string playerName)
        {
            // Unknown names, and null (a switch on a null string falls to default), map to
            // "Remote4k", the same model as the first four names listed; exactly one name maps to
            // "RemoteHDR".
            switch (playerName)
            {
                case "ZAP005":
                case "ZAP006":
                case "ZAP007":
                case "Renvetec":
                    return "Remote4k";
                case "Renvetec 4K HDR":
                    return "RemoteHDR";
                case "Renvetec Player Neo":
                case "Renvetec Player Reference":
                case "Renvetec Player Signature":
                case "R_volution PlayerOne":
                    return "RemoteDolbyVision";
                default:
                    return "Remote4k";
            }
        }

        /// <summary>Show players list.</summary>
        public void ShowPlayersList()
        {
            // A null list means no search has finished yet; null and empty lists both lead to the
            // no-players message.
            if (_rvolutionDevices != null && _rvolutionDevices.Any())
            {
                StartCoroutine(ShowPlayersListCoroutine());
            }
            else
            {
                ShowNoPlayersFoundMessage();
            }
        }

        /// <summary>Coroutine to show renvetec players list.</summary>
        /// <returns>Function IEnumerator</returns>
        private IEnumerator ShowPlayersListCoroutine()
        {
            var playersListPopup = new ActionPopup();

            var items = new Dictionary<string, object>();

            var index = 1;
            // Entries are sorted by numeric Ip and numbered from 1 in that order. The dotted
            // address is the key, so the selection handler receives an address.
            foreach (Player4KInfoResult device in _rvolutionDevices.OrderBy(ip => ip.Ip))
            {
                var ip = new IPAddress(device.Ip);
                // Dictionary.Add rejects a repeated key; the de-duplication by Ip in
                // SearchPlayersCoroutine keeps the keys distinct.
                items.Add(ip.ToString(), $"{index}# {device.Name} ({ip})");
                index++;
            }

            playersListPopup.Fill(items, LocalizationComponent.TranslateText("VirtualRemote.PlayerChoice"));
            playersListPopup.LookforTextInChildren = false;
            playersListPopup.SelectedValueTarget = null;

            // Runs on each selection and updates Target, the model, the key bindings and the label
            // from the chosen address.
            playersListPopup.SelectedValueChanged += delegate(string value)
            {
                RvolutionRemoteControlClient.Target = value;
                // Finds the name by comparing dotted strings; if no device matches, FirstOrDefault
                // yields null and GetRemoteName falls back to "Remote4k".
                RvolutionRemoteControlClient.VirtualRemoteModel = GetRemoteName(_rvolutionDevices
                    .Where(device => new IPAddress(device.Ip).ToString().Equals(value)).Select(device => device.Name)
                    .FirstOrDefault());

                InitializeKeyboard();
                // SelectedValue is the label built above; ToDisplayValue trims its trailing
                // address part.
                SelectedPlayer.text = ToDisplayValue((string)playersListPopup.SelectedValue);
            };

            // A header and a refresh button are shown beneath the player entries.
            playersListPopup.ActionElements = new List<UiElement>
            {
                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "VirtualRemote.Actions"
                },
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "VirtualRemote.RefreshList",
                    OnClickAction = () =>
                    {
                        // Starts a search that reopens this list after the three-second wait, then
                        // closes the current one; if a search is already running, no new list
                        // appears.
                        SearchPlayers(true);
                        playersListPopup.Close();
                    }
                }
            };

            // With nothing selected the popup picks its default key; otherwise a key still present
            // in Items is reselected.
            if (playersListPopup.SelectedKey == null)
            {
                playersListPopup.SetDefaultSelectedKey();
            }
            else if (playersListPopup.Items.ContainsKey(playersListPopup.SelectedKey))
            {
                playersListPopup.SetSelectedKey(playersListPopup.SelectedKey, true);
            }

            playersListPopup.Show(true);

            // Keeps the coroutine alive until the popup closes.
            yield return playersListPopup.WaitForClose();
        }

        /// <summary>Show no players found message.</summary>
        private void ShowNoPlayersFoundMessage()
        {
            // The label is overwritten even if a player was chosen earlier.
            SelectedPlayer.text = LocalizationComponent.TranslateText("VirtualRemote.StartRvolutionService");
            StartCoroutine(ShowNoPlayersFoundMessageCoroutine());
        }

        /// <summary>Coroutine to show no players found message.</summary>
        /// <returns>Function IEnumerator</returns>
        private IEnumerator ShowNoPlayersFoundMessageCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            // The popup arrives through the callback; if instancing yields nothing, confirmPop
            // stays null and the coroutine stops.
            yield return
                Prefabs.Instance
                    .InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>(
                        "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup",
                        result => confirmPop = result);

            if (confirmPop == null)
            {
                yield break;
            }

            var destroyButton = new List<SimpleFlexibleQuestionButtonModel>();
            // Refresh is preselected and runs a search that ends either in the player list or in
            // this message again.
            destroyButton.Add(
                new SimpleFlexibleQuestionButtonModel
                {
                    DefaultSelected = true,
                    OnSelected = () => SearchPlayers(true),
                    AnswerValue = "VirtualRemote.RefreshList"
                });
            // The OK button has no action of its own.
            destroyButton.Add(
                new SimpleFlexibleQuestionButtonModel
                {
                    AnswerValue = "Button.Ok"
                });
            confirmPop.Init(
                destroyButton.ToArray(),
                "VirtualRemote.PlayerChoice",
                "VirtualRemote.StartRvolutionService",
                confirmPop.DestroyThis);

            yield return confirmPop.WaitForClose();
        }

        /// <summary>Send a remote IR command to the player.</summary>
        /// <param name="command">The IR command.</param>
        private void Press(string command)
        {
            // A command configured under this name takes priority and is sent with no result
            // callback, so failures on that path raise no notification and start no new search.
            var data = RvolutionBusiness.Instance.Configuration.GetCustomRemoteCommands(command);
            if (!string.IsNullOrEmpty(data))
            {
                StartCoroutine(RvolutionRemoteControlClient.SendCustomCommand(data, 3));
                return;
            }

            StartCoroutine(
                RvolutionRemoteControlClient.Press(
                    command,
                    3,
                    result =>
                    {
                        // Any result other than Success shows an error and starts a silent search;
                        // the selected player and label stay as they are, because SelectedPlayer
                        // is no longer empty.
                        if (result != ErrorCode.Success)
                        {
                            NotificatorComponent.Instance.Show(
                                "VirtualRemote.UnableToReachPlayer",
                                NotificationType.Error);
                            SearchPlayers();
                        }
                    }));
        }

        /// <summary>Initialize keyboard.</summary>
        private void InitializeKeyboard()
        {
            // The Close key is bound for every model, and it closes only under the focus rule in
            // OnClose.
            RemoteKeyboard.Close.TouchButton.OnShortPressAction = () => OnClose();

            // Only the three names GetRemoteName returns are handled; any other value leaves the
            // previous key bindings in place.
            switch (RvolutionRemoteControlClient.VirtualRemoteModel)
            {
                case "Remote4k":
                case "RemoteHDR":
                    // These two models share one binding set.
                    InitializeKeyboardHdrAnd4k();
                    break;
                case "RemoteDolbyVision":
                    InitializeKeyboardDolbyVision();
                    break;
            }
        }

        /// <summary>Initialize keyboard HDR and 4k.</summary>
        private void InitializeKeyboardHdrAnd4k()
        {
            // Each key sends a named command; Repeat is the only key sent as a bare number.
            RemoteKeyboard.Prev.TouchButton.OnShortPressAction = () => Press("PREV");
            RemoteKeyboard.Play.TouchButton.OnShortPressAction = () => Press("PLAY");
            RemoteKeyboard.Next.TouchButton.OnShortPressAction = () => Press("NEXT");
            RemoteKeyboard.Rvolution.TouchButton.OnShortPressAction = () => Press("KEYCODE_F3");
            RemoteKeyboard.Repeat.TouchButton.OnShortPressAction = () => Press("280");
            RemoteKeyboard.Red.TouchButton.OnShortPressAction = () => Press("KEYCODE_F6");
            RemoteKeyboard.Green.TouchButton.OnShortPressAction = () => Press("KEYCODE_F7");
            RemoteKeyboard.Yellow.TouchButton.OnShortPressAction = () => Press("KEYCODE_F10");
            RemoteKeyboard.Blue.TouchButton.OnShortPressAction = () => Press("KEYCODE_F5");
            RemoteKeyboard.Home.TouchButton.OnShortPressAction = () => Press("HOME");
            RemoteKeyboard.Menu.TouchButton.OnShortPressAction = () => Press("MENU");
            RemoteKeyboard.Back.TouchButton.OnShortPressAction = () => Press("BACK");
            RemoteKeyboard.Up.TouchButton.OnShortPressAction = () => Press("UP");
            RemoteKeyboard.Down.TouchButton.OnShortPressAction = () => Press("DOWN");
            RemoteKeyboard.Left.TouchButton.OnShortPressAction = () => Press("LEFT");
            RemoteKeyboard.Right.TouchButton.OnShortPressAction = () => Press("RIGHT");
            RemoteKeyboard.Ok.TouchButton.OnShortPressAction = () => Press("OK");
            RemoteKeyboard.Power.TouchButton.OnShortPressAction = () => Press("POWER");
            RemoteKeyboard.Zoom.TouchButton.OnShortPressAction = () => Press("KEYCODE_TV");
            RemoteKeyboard.Delete.TouchButton.OnShortPressAction = () => Press("KEYCODE_DEL");
            RemoteKeyboard.AspRatio.TouchButton.OnShortPressAction = () => Press("KEYCODE_F11");
            RemoteKeyboard.ThreeD.TouchButton.OnShortPressAction = () => Press("KEYCODE_F8");
            RemoteKeyboard.VolUp.TouchButton.OnShortPressAction = () => Press("VOL_UP");
            RemoteKeyboard.VolDown.TouchButton.OnShortPressAction =
                () => Press("VOL_DOWN");
            RemoteKeyboard.Info.TouchButton.OnShortPressAction = () => Press("INFO");
            RemoteKeyboard.VolMute.TouchButton.OnShortPressAction =
                () => Press("VOL_MUTE");
            RemoteKeyboard.PageUp.TouchButton.OnShortPressAction = () => Press("KEYCODE_PAGE_UP");
            RemoteKeyboard.PageDown.TouchButton.OnShortPressAction = () => Press("KEYCODE_PAGE_DOWN");
            RemoteKeyboard.Keycode_0.TouchButton.OnShortPressAction = () => Press("KEYCODE_0");
            RemoteKeyboard.Keycode_1.TouchButton.OnShortPressAction = () => Press("KEYCODE_1");
            RemoteKeyboard.Keycode_2.TouchButton.OnShortPressAction = () => Press("KEYCODE_2");
            RemoteKeyboard.Keycode_3.TouchButton.OnShortPressAction = () => Press("KEYCODE_3");
            RemoteKeyboard.Keycode_4.TouchButton.OnShortPressAction = () => Press("KEYCODE_4");
            RemoteKeyboard.Keycode_5.TouchButton.OnShortPressAction = () => Press("KEYCODE_5");
            RemoteKeyboard.Keycode_6.TouchButton.OnShortPressAction = () => Press("KEYCODE_6");
            RemoteKeyboard.Keycode_7.TouchButton.OnShortPressAction = () => Press("KEYCODE_7");
            RemoteKeyboard.Keycode_8.TouchButton.OnShortPressAction = () => Press("KEYCODE_8");
            RemoteKeyboard.Keycode_9.TouchButton.OnShortPressAction = () => Press("KEYCODE_9");
            RemoteKeyboard.Subtitle.TouchButton.OnShortPressAction = () => Press("KEYCODE_CAPTIONS");
            RemoteKeyboard.Audio.TouchButton.OnShortPressAction = () => Press("KEYCODE_MEDIA_AUDIO_TRACK");
        }

        /// <summary>Initialize keyboard Dolby Vision.</summary>
        private void InitializeKeyboardDolbyVision()
        {
            // Covers the same keys as the shared set, each sending an eight-character hex string
            // instead of a name; a custom command configured for that string still takes priority
            // in Press.
            RemoteKeyboard.Prev.TouchButton.OnShortPressAction = () => Press("EC1F4040");
            RemoteKeyboard.Play.TouchButton.OnShortPressAction = () => Press("EC534040");
            RemoteKeyboard.Next.TouchButton.OnShortPressAction = () => Press("EC1E4040");
            RemoteKeyboard.Rvolution.TouchButton.OnShortPressAction = () => Press("EC134040");
            RemoteKeyboard.Repeat.TouchButton.OnShortPressAction = () => Press("EC464040");
            RemoteKeyboard.Red.TouchButton.OnShortPressAction = () => Press("EC574040");
            RemoteKeyboard.Green.TouchButton.OnShortPressAction = () => Press("EC0A4040");
            RemoteKeyboard.Yellow.TouchButton.OnShortPressAction = () => Press("EC414040");
            RemoteKeyboard.Blue.TouchButton.OnShortPressAction = () => Press("EC544040");
            RemoteKeyboard.Home.TouchButton.OnShortPressAction = () => Press("EC1A4040");
            RemoteKeyboard.Menu.TouchButton.OnShortPressAction = () => Press("EC454040");
            RemoteKeyboard.Back.TouchButton.OnShortPressAction = () => Press("EC424040");
            RemoteKeyboard.Up.TouchButton.OnShortPressAction = () => Press("EC0B4040");
            RemoteKeyboard.Down.TouchButton.OnShortPressAction = () => Press("EC0E4040");
            RemoteKeyboard.Left.TouchButton.OnShortPressAction = () => Press("EC104040");
            RemoteKeyboard.Right.TouchButton.OnShortPressAction = () => Press("EC114040");
            RemoteKeyboard.Ok.TouchButton.OnShortPressAction = () => Press("EC0D4040");
            RemoteKeyboard.Power.TouchButton.OnShortPressAction = () => Press("EC4D4040");
            RemoteKeyboard.Zoom.TouchButton.OnShortPressAction = () => Press("EC1D4040");
            RemoteKeyboard.Delete.TouchButton.OnShortPressAction = () => Press("EC0C4040");
            RemoteKeyboard.AspRatio.TouchButton.OnShortPressAction = () => Press("EC144040");
            RemoteKeyboard.ThreeD.TouchButton.OnShortPressAction = () => Press("EC124040");
            RemoteKeyboard.VolUp.TouchButton.OnShortPressAction = () => Press("EC184040");
            RemoteKeyboard.VolDown.TouchButton.OnShortPressAction = () => Press("EC174040");
            RemoteKeyboard.Info.TouchButton.OnShortPressAction = () => Press("EC444040");
            RemoteKeyboard.VolMute.TouchButton.OnShortPressAction = () => Press("EC434040");
            RemoteKeyboard.PageUp.TouchButton.OnShortPressAction = () => Press("EC404040");
            RemoteKeyboard.PageDown.TouchButton.OnShortPressAction = () => Press("EC204040");
            RemoteKeyboard.Keycode_0.TouchButton.OnShortPressAction = () => Press("EC004040");
            RemoteKeyboard.Keycode_1.TouchButton.OnShortPressAction = () => Press("EC014040");
            RemoteKeyboard.Keycode_2.TouchButton.OnShortPressAction = () => Press("EC024040");
            RemoteKeyboard.Keycode_3.TouchButton.OnShortPressAction = () => Press("EC034040");
            RemoteKeyboard.Keycode_4.TouchButton.OnShortPressAction = () => Press("EC044040");
            RemoteKeyboard.Keycode_5.TouchButton.OnShortPressAction = () => Press("EC054040");
            RemoteKeyboard.Keycode_6.TouchButton.OnShortPressAction = () => Press("EC064040");
            RemoteKeyboard.Keycode_7.TouchButton.OnShortPressAction = () => Press("EC074040");
            RemoteKeyboard.Keycode_8.TouchButton.OnShortPressAction = () => Press("EC084040");
            RemoteKeyboard.Keycode_9.TouchButton.OnShortPressAction = () => Press("EC094040");
            RemoteKeyboard.Subtitle.TouchButton.OnShortPressAction = () => Press("EC1B4040");
            RemoteKeyboard.Audio.TouchButton.OnShortPressAction = () => Press("EC194040");
        }

        /// <summary>instanciate tweens.</summary>
        private void InstanciateTweens()
        {
            // On Open
            if (_onOpen == null)
            {
                // The component is added once and reused; later calls only reset its settings.
                _onOpen = Container.AddComponent<TweenRectTransform>();
            }

            // Default length; OpenAnimation recomputes it before every run.
            _onOpen.Duration = 0.5f;
            _onOpen.Name = "OnOpen";
            // Only the X curve eases, since the panel moves only horizontally.
            _onOpen.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _onOpen.PosYCurve = AnimationCurve.Linear(0, 0, 1, 1);
            _onOpen.PosZCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // The opening target is anchored x = 0, fully on-screen.
            _onOpen.ToPosition = new Vector3(0, 0, 0);
            _onOpen.Method = TweenMethod.To;

            // A fresh UnityEvent on each call keeps OpenEnd from being registered twice if this
            // method runs again.
            _onOpen.OnCompleted = new UnityEvent();
            _onOpen.OnCompleted.AddListener(OpenEnd);

            // On Close
            if (_onClose == null)
            {
                _onClose = Container.AddComponent<TweenRectTransform>();
            }

            _onClose.Duration = 0.5f;
            _onClose.Name = "OnClose";
            _onClose.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _onClose.PosYCurve = AnimationCurve.Linear(0, 0, 1, 1);
            _onClose.PosZCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // Initial target only; CloseAnimation sets it again before each run.
            _onClose.ToPosition = new Vector3(-SlideContentWidth, 0, 0);
            _onClose.Method = TweenMethod.To;

            _onClose.OnCompleted = new UnityEvent();
            _onClose.OnCompleted.AddListener(CloseEnd);
        }

        /// <summary>Hide or show.</summary>
        /// <param name="showPopup">Show popup boolean.</param>
        public void HideOrShow(bool showPopup = false)
        {
            // IsVisible changes only when an animation completes. During an opening animation it
            // is still false, so a second call goes to OnOpen, which starts another search but no
            // second animation.
            if (IsVisible)
            {
                OnClose();
            }
            else
            {
                OnOpen(showPopup);
            }
        }

        /// <summary>Called when view component is closed.</summary>
        /// <param name="forceClose">Force close.</param>
        public void OnClose(bool forceClose = false)
        {
            // Ignored while an opening animation runs (_isShowing) or when the panel is already
            // hidden.
            if (!_isShowing && IsVisible)
            {
                // Without forceClose the panel closes only when its view has navigation focus,
                // which OpenEnd grants.
                if (forceClose || NavigationController.Instance.HasFocus(_viewComponent))
                {
                    CloseAnimation();
                }
            }
        }

        /// <summary>Called when view component is opened.</summary>
        /// <param name="showPopup">Show popup boolean.</param>
        private void OnOpen(bool showPopup = false)
        {
            // A search runs on every open call, before the animation guard.
            SearchPlayers(showPopup);

            if (!_isShowing)
            {
                // Set before the tween starts, so close requests are ignored until OpenEnd clears
                // it.
                _isShowing = true;
                OpenAnimation();
            }
        }

        /// <summary>Function to call to open the virtual remote.</summary>
        private void OpenAnimation()
        {
            // Duration scales with the distance left to cover. Fully closed (x = -width) gives t =
            // 1 and 0.5 s; halfway gives t = 0.5 and 0.255 s; Mathf.Lerp clamps t to 0..1.
            var t = Mathf.Abs(_contentRectTransform.anchoredPosition.x) / _contentRectTransform.sizeDelta.x;
            _onOpen.Duration = Mathf.Lerp(0.01f, 0.5f, t);
            this.RunTween(_onOpen.Name);
        }

        /// <summary>Function to call to close the virtual remote.</summary>
        private void CloseAnimation()
        {
            // Mirror of OpenAnimation: fully open (x = 0) gives t = 1 and 0.5 s, while a panel
            // already at x = -width gives t = 0 and 0.01 s.
            var t = 1.0f - Mathf.Abs(_contentRectTransform.anchoredPosition.x) / SlideContentWidth;
            _onClose.Duration = Mathf.Lerp(0.01f, 0.5f, t);
            _onClose.ToPosition = new Vector3(-SlideContentWidth, 0, 0);
            this.RunTween(_onClose.Name);
        }

        /// <summary>Close.</summary>
        public void CloseEnd()
        {
            // Releases navigation focus, so OnClose does nothing until the panel opens again and
            // OpenEnd restores focus.
            _viewComponent.FocusOut();

            _isShowing = false;
            IsVisible = false;
        }

        /// <summary>Open end.</summary>
        public void OpenEnd()
        {
            // Takes navigation focus, which OnClose needs unless forced, then marks the opening as
            // finished.
            _viewComponent.FocusIn();
            _isShowing = false;
            IsVisible = true;
        }
    }
}
