/*
 * Drives a screen that edits a copy of one media entry and then saves it. SetMedia clones the
 * incoming media into an edited copy, and SetDemoTrailersAllAndAssociated stores the trailer
 * lists. Both have to run before Start, which builds one button per visible option for a General
 * and a Technical group, chains their up/down navigation, and shows the General group. Left and
 * right input switch between the two groups. Clicking an option starts a coroutine that opens the
 * matching popup, writes the popup's result into the option, freezes the main scroll list while
 * the popup is open and refreshes the button label afterwards; SaveAndExit, also reached through
 * Cancel, sends the edited media and then the trailer associations through VelmeLin and destroys
 * the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using System.Linq;
using Rvolution.Api.Common.Containers;
using UnityEngine.EventSystems;
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Business.EditMediaOptions;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// The coroutines share two pieces of state: the edited media, on which every option object is
    /// built, and the demo trailer association array, which only the trailer popups replace. The
    /// original media is the source of the copy and the baseline for the change check.
    /// </summary>
    public class EditMediaComponent : MonoBehaviour
    {
        #region SERIALIZE FIELD
        /// <summary>
        /// Reference to the body CanvasGroup
        /// </summary>
        [SerializeField]
        private CanvasGroup _body;

        /// <summary>
        /// Reference to the changes on media text
        /// </summary>
        [SerializeField]
        private Text _changesOnMediaText;

        /// <summary>
        /// Reference to the general tab title
        /// </summary>
        [SerializeField]
        private Text _generalTabTitle;

        /// <summary>
        /// Reference to the general tab
        /// </summary>
        [SerializeField]
        private Image _generalTab;

        /// <summary>
        /// Reference to the technical tab title
        /// </summary>
        [SerializeField]
        private Text _technicalTabTitle;

        /// <summary>
        /// Reference to the technical tab
        /// </summary>
        [SerializeField]
        private Image _technicalTab;

        /// <summary>
        /// Reference to UI ViewPort
        /// </summary>
        [SerializeField]
        private RectTransform _viewPort;

        /// <summary>
        /// Reference to UI content path
        /// </summary>
        [SerializeField]
        private Transform _content;

        /// <summary>
        /// Reference to UI MediaPath
        /// </summary>
        [SerializeField]
        private Text _mediaPathText;
        
        /// <summary>
        /// Reference to the main scrollbar components
        /// </summary>
        [SerializeField]
        private MonoBehaviour[] _mainScrollbarComponents;

        /// <summary>
        /// Reference to the close button
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button _closeButton;

        /// <summary>
        /// Reference to the audio languages asset
        /// </summary>
        [SerializeField]
        private LanguageSelectAsset _audioLanguagesAsset;

        /// <summary>
        /// Reference to the subtitles asset
        /// </summary>
        [SerializeField]
        private LanguageSelectAsset _subtitlesAsset;
        #endregion

        #region PRIVATE FIELDS
        /// <summary>
        /// Reference to the original media
        /// </summary>
        private Media _originalMedia = null;

        /// <summary>
        /// Reference to the edited media
        /// </summary>
        private Media _editedMedia = null;

        /// <summary>
        /// List of all DT
        /// </summary>
        private DemoTrailerModel[] _allDemoTrailers = null;

        /// <summary>
        /// List of originals associated with edited media.
        /// </summary>
        private DemoTrailerAssociation[] _originalDemoTrailersAssociated = null;

        /// <summary>
        /// List of edited DemoTrailers associated with edited media.
        /// </summary>
        private DemoTrailerAssociation[] _demoTrailersAssociated = null;

        /// <summary>
        /// The editMediaTab value
        /// </summary>
        private EditMediaTab _editMediaTab = EditMediaTab.General;

        /// <summary>
        /// Dictionnary of the general editMedia options
        /// </summary>
        private Dictionary<AbstractMediaOption, GameObject> _generalOptions = null;

        /// <summary>
        /// Dictionnary of the technical editMedia options
        /// </summary>
        private Dictionary<AbstractMediaOption, GameObject> _technicalOptions = null;
        #endregion

        #region MONOBEHAVIOUR METHODS
        private void Start()
        {
            // Does nothing while no media has been set; otherwise it writes the path label once,
            // and later edits don't rewrite it.
            DisplayFilePath();
            // The option dictionaries must exist before ShowGeneralContent, which reads their
            // values. InitAllOptions reads _editedMedia and the trailer arrays, so SetMedia and
            // SetDemoTrailersAllAndAssociated are expected to have run by now.
            InitAllOptions();
            ShowGeneralContent();
            // InputsController events are static, so these handlers stay attached until OnDestroy
            // removes them; each handler first checks that this view is the active one.
            InputsController.OnRight += OnRightPerformed;
            InputsController.OnLeft += OnLeftPerformed;
        }

        private void OnDestroy()
        {
            // Removing the handlers here keeps the static events from calling into this component
            // after Destroy in ValidateAction or DiscardAndExit.
            InputsController.OnRight -= OnRightPerformed;
            InputsController.OnLeft -= OnLeftPerformed;
        }

        /// <summary>
        /// Called when left action is triggered
        /// </summary>
        private void OnLeftPerformed()
        {
            // Input is global, so a press is ignored unless the navigation controller reports this
            // object's ViewComponent as the current view.
            if (NavigationController.Instance.CurrentActiveView != GetComponent<ViewComponent>())
            {
                return;
            }

            // Cancel sets Exiting before the save coroutine starts, so tab switches are blocked
            // while the screen is closing.
            if (_editMediaTab == EditMediaTab.Exiting)
            {
                return;
            }

            // Only Technical reacts to left, moving to General; left on General falls through the
            // switch and does nothing.
            switch (_editMediaTab)
            {
                case EditMediaTab.Technical:
                    ShowGeneralContent();
                    break;
            }
        }

        /// <summary>
        /// Called when right action is triggered
        /// </summary>
        private void OnRightPerformed()
        {
            if (NavigationController.Instance.CurrentActiveView != GetComponent<ViewComponent>())
            {
                return;
            }

            if (_editMediaTab == EditMediaTab.Exiting)
            {
                return;
            }

            // Only General reacts to right, moving to Technical; right on Technical does nothing.
            switch (_editMediaTab)
            {
                case EditMediaTab.General:
                    ShowTechnicalContent();
                    break;
            }
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Set Active the selected group
        /// </summary>
        /// <param name="active">True or false</param>
        /// <param name="objects">Objects</param>
        private void SetActiveGroup(bool active, GameObject[] objects)
        {
            // Each button being shown gets InitOption before it is activated, so every visit to a
            // tab reinitialises its buttons; buttons being hidden are only deactivated.
            foreach (GameObject obj in objects)
            {
                if (active)
                {
                    obj.GetComponent<EditMediaOptionButton>().InitOption();
                }
                obj.SetActive(active);
            }
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Init the component with the editable media
        /// regardless the type of the media
        /// </summary>
        /// <param name="media">Reference to the editable media</param>
        public void SetMedia(Media media)
        {
            // The original is kept as given; every edit goes into _editedMedia, which the option
            // objects are built on.
            _originalMedia = media;

            // The copy is shallow. Reference-typed values such as the Actors and Directors arrays
            // are the same instances as the original's, while TechnicalInfo gets a new object so
            // its fields can be changed without touching the original's TechnicalInfo.
            _editedMedia = new Media
            {
                Actors = _originalMedia.Actors,
                AdditionalItem = _originalMedia.AdditionalItem,
                ReleaseDate = _originalMedia.ReleaseDate,
                AlbumId = _originalMedia.AlbumId,
                AllowedForChildren = _originalMedia.AllowedForChildren,
                Background = _originalMedia.Background,
                Directors = _originalMedia.Directors,
                Episode = _originalMedia.Episode,
                Id = _originalMedia.Id,
                Path = _originalMedia.Path,
                Poster = _originalMedia.Poster,
                Rating100 = _originalMedia.Rating100,
                Season = _originalMedia.Season,
                SeenState = _originalMedia.SeenState,
                Synopsis = _originalMedia.Synopsis,
                TechnicalInfo = new TechnicalInfo()
                {
                    Container = _originalMedia.TechnicalInfo.Container,
                    HDR = _originalMedia.TechnicalInfo.HDR,
                    Width = _originalMedia.TechnicalInfo.Width,
                    Height = _originalMedia.TechnicalInfo.Height,
                    Runtime = _originalMedia.TechnicalInfo.Runtime,
                    ScanType = _originalMedia.TechnicalInfo.ScanType,
                    Subtitles = _originalMedia.TechnicalInfo.Subtitles,
                    TechnicalInfoType = _originalMedia.TechnicalInfo.TechnicalInfoType,
                    VideoCodec = _originalMedia.TechnicalInfo.VideoCodec,
                    VideoColorDepth = _originalMedia.TechnicalInfo.VideoColorDepth,
                    VideoFramerate = _originalMedia.TechnicalInfo.VideoFramerate,
                },
                Title = _originalMedia.Title,
                TvShowName = _originalMedia.TvShowName,
                Type = _originalMedia.Type,
                IsDemoTrailerEnabled = _originalMedia.IsDemoTrailerEnabled,
                AmericanCertification = _originalMedia.AmericanCertification,
            };
            // Audio tracks go into a new array only when the original has some. Adding or removing
            // tracks on the copy then doesn't alter the original's array. Otherwise the edited
            // TechnicalInfo keeps that property at its default.
            if(_originalMedia.TechnicalInfo.AudioTrackTechnicalInfos != null)
            {
                _editedMedia.TechnicalInfo.AudioTrackTechnicalInfos = new List<AudioTrackTechnicalInfo>(_originalMedia.TechnicalInfo.AudioTrackTechnicalInfos).ToArray();
            }
        }

        /// <summary>
        /// Initialize the DemoTrailer lists with all DemoTrailers and those associated with current media.
        /// </summary>
        /// <param name="allDemoTrailers">List of all DemoTrailers</param>
        /// <param name="demoTrailerAssociations">List of associations DemoTrailers to the current media</param>
        public void SetDemoTrailersAllAndAssociated(DemoTrailerModel[] allDemoTrailers, DemoTrailerAssociation[] demoTrailerAssociations)
        {
            // The edited and original association fields start as the same array reference. The
            // trailer popups later replace _demoTrailersAssociated with whatever
            // GetDemoTrailersAssociated returns, leaving _originalDemoTrailersAssociated as the
            // baseline.
            _allDemoTrailers = allDemoTrailers;
            _demoTrailersAssociated = demoTrailerAssociations;
            _originalDemoTrailersAssociated = demoTrailerAssociations;
        }

        /// <summary>
        /// Show general edit media content
        /// </summary>
        public void ShowGeneralContent()
        {
            // The tab state is set first so the input handlers see the new tab. This must only run
            // after Start has filled both dictionaries, since it reads their Values.
            _editMediaTab = EditMediaTab.General;
            SetActiveGroup(true, _generalOptions.Values.ToArray());
            SetActiveGroup(false, _technicalOptions.Values.ToArray());
            // The active tab shows its image with a black title; the inactive tab hides its image
            // and uses a white title.
            _generalTab.enabled = true;
            _generalTabTitle.color = Color.black;
            _technicalTab.enabled = false;
            _technicalTabTitle.color = Color.white;
        }

        /// <summary>
        /// Show technical edit media content
        /// </summary>
        public void ShowTechnicalContent()
        {
            // Mirror of ShowGeneralContent: the technical buttons are reinitialised and shown, the
            // general ones hidden, and the tab visuals swapped.
            _editMediaTab = EditMediaTab.Technical;
            SetActiveGroup(false, _generalOptions.Values.ToArray());
            SetActiveGroup(true, _technicalOptions.Values.ToArray());
            _generalTab.enabled = false;
            _generalTabTitle.color = Color.white;
            _technicalTab.enabled = true;
            _technicalTabTitle.color = Color.black;
        }

        /// <summary>
        /// Shows the media path, replacing a leading angle-bracket prefix with the translated
        /// FolderSelect.Amovible label.
        /// </summary>
        private void DisplayFilePath()
        {
            if (_editedMedia == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_editedMedia.Path))
            {
                return;
            }

            // A path that doesn't start with '<' is shown unchanged.
            if (!_editedMedia.Path.StartsWith("<"))
            {
                _mediaPathText.text = _editedMedia.Path;

                return;
            }

            // Example: "<X>/films/a.mkv" splits into "<X" and "/films/a.mkv", giving "<" +
            // translated label + ">/films/a.mkv". Empty entries are dropped, so "<X>>/a" still
            // yields two parts.
            string[] splitedText = _editedMedia.Path.Split(new[] { '>' }, StringSplitOptions.RemoveEmptyEntries);

            // Any other part count leaves the label's text untouched. A bare "<X>" gives one part,
            // and a path with another '>' gives three.
            if (splitedText.Length == 2)
            {
                string newText = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + ">" + splitedText[1];

                _mediaPathText.text = newText;
            }
        }

        /// <summary>
        /// Init all options of this editMedia
        /// </summary>
        private void InitAllOptions()
        {
            // Fresh dictionaries map each visible option to its button object; UpdateMediaOption
            // and the tab switches look buttons up here. General is filled first, then Technical,
            // and each group gets its own navigation chain.
            _generalOptions = new Dictionary<AbstractMediaOption, GameObject>();
            _technicalOptions = new Dictionary<AbstractMediaOption, GameObject>();

            InitOptions(GetGeneralOptions(), _generalOptions);
            InitOptions(GetTechnicalOptions(), _technicalOptions);
        }

        /// <summary>
        /// Init options
        /// </summary>
        /// <param name="options">Options</param>
        /// <param name="optionsObjs">General options objects</param>
        private void InitOptions(AbstractMediaOption[] options, Dictionary<AbstractMediaOption, GameObject> optionsObjs)
        {
            // One prefab instance is created under _content per visible option. A hidden option
            // gets no button and no dictionary entry.
            string path = "ContextualViews/EditMedia/EditMediaOption";
            int numberOfOptions = options.Length;
            // index counts only visible options, so it is 0 for the first button of each group
            // even when earlier options were hidden.
            int index = 0;
            foreach (AbstractMediaOption mediaOption in options)
            {
                if (mediaOption.IsVisible)
                {
                    GameObject current = Instantiate(Resources.Load(path), _content) as GameObject;
                    current.GetComponent<GridElement>().Parent = _viewPort;
                    EditMediaOptionButton editMediaOptionButton = current.GetComponent<EditMediaOptionButton>();
                    // The label is the translated option name in bold followed by DisplayValue;
                    // UpdateMediaOption later rewrites it through CustomButton.
                    editMediaOptionButton.SetOptionTitleAndValue("<b>" + LocalizationComponent.TranslateText(mediaOption.Name) + " : </b>" + mediaOption.DisplayValue);
                    editMediaOptionButton.SetImage(mediaOption.Logo);
                    // Navigation is explicit and vertical only. Up points at the previously added
                    // button, and left, right and down start empty; down is filled in when the
                    // next visible option arrives. Example with A (visible), B (hidden), C
                    // (visible): A gets up = null, C gets up = A, A is rebuilt with down = C, and
                    // C keeps down = null as the last button.
                    editMediaOptionButton.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = null,
                        selectOnRight = null,
                        selectOnDown = null,
                        selectOnUp = index > 0 ? optionsObjs.Last().Value.GetComponent<EditMediaOptionButton>() : null
                    };

                    // Navigation is a struct, so the previous button gets a whole new value. That
                    // value keeps its own selectOnUp and adds the link down to the current button.
                    if (index > 0 && index < numberOfOptions)
                    {
                        EditMediaOptionButton lastButton = optionsObjs.Last().Value.GetComponent<EditMediaOptionButton>();

                        lastButton.navigation = new Navigation
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnLeft = null,
                            selectOnRight = null,
                            selectOnUp = lastButton.navigation.selectOnUp,
                            selectOnDown = editMediaOptionButton
                        };
                    }

                    // mediaOption is the foreach variable, captured per iteration, so each handler
                    // works on its own option; the int argument is ignored. ButtonType picks the
                    // popup coroutine, and all of them run on this component, so they stop when it
                    // is destroyed.
                    editMediaOptionButton.OnClick += new Action<int>((int k) =>
                    {
                        switch (mediaOption.ButtonType)
                        {
                            case EditMediaOptionButtonType.None:
                                break;
                            case EditMediaOptionButtonType.InputFieldSingleLine:
                            case EditMediaOptionButtonType.InputFieldMultiLine:
                                // Single- and multi-line fields share one text popup. It gets the
                                // option name as title and the current string value as both
                                // placeholder and text, null when Value isn't a string. Submitting
                                // writes the text into the option and refreshes the label.
                                StartCoroutine(ShowSimpleNamerCoroutine(mediaOption.Name, mediaOption.Value as string, mediaOption.Value as string, new Action<string>(z =>
                                {
                                    mediaOption.SetValue(z);
                                    UpdateMediaOption(mediaOption);
                                })));
                                break;
                            case EditMediaOptionButtonType.Choices:
                                StartCoroutine(ShowPopupWithChoices(mediaOption));
                                break;
                            case EditMediaOptionButtonType.DateField:
                                StartCoroutine(ShowDateSelect(mediaOption, _editedMedia));
                                break;
                            case EditMediaOptionButtonType.DurationField:
                                StartCoroutine(ShowDurationSelect(mediaOption, _editedMedia));
                                break;
                            case EditMediaOptionButtonType.NoteField:
                                StartCoroutine(ShowNoteSelect(mediaOption, _editedMedia));
                                break;
                            case EditMediaOptionButtonType.EditableList:
                            // Both list types open the same window; ShowEditableListWindow checks
                            // ButtonType again to decide whether new entries come from the
                            // language picker.
                            case EditMediaOptionButtonType.EditableListWithLanguagePicker:
                                StartCoroutine(ShowEditableListWindow(mediaOption));
                                break;
                            case EditMediaOptionButtonType.EditableListAudioTrackPicker:
                                StartCoroutine(ShowEditableAudioTracksWindow(mediaOption));
                                break;
                            case EditMediaOptionButtonType.EditableListWithDemoTrailerPicker:
                                StartCoroutine(ShowDemoTrailerChoices(mediaOption));
                                break;
                            case EditMediaOptionButtonType.AdditionnalItems:
                                StartCoroutine(ShowAdditionalItemsChoices(mediaOption));
                                break;
                            case EditMediaOptionButtonType.SynopsisField:
                                StartCoroutine(ShowSynopsisSelect(mediaOption, _editedMedia));
                                break;
                            case EditMediaOptionButtonType.HDRField:
                                StartCoroutine(ShowHDRSelect(mediaOption));
                                break;
                        }
                    });

                    // The entry is added only after the navigation step, so Last() above still
                    // returns the previous button rather than this one.
                    optionsObjs.Add(mediaOption, current);
                    index++;
                }
            }
        }

        /// <summary>
        /// Coroutine used to show DemoTrailer Choices.
        /// </summary>
        /// <param name="mediaOption">DemoTrailer options</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowDemoTrailerChoices(AbstractMediaOption mediaOption)
        {
            OutlinedEditMediaChoicesPopupComponent popup = null;
            // The selected control is remembered so focus can return to the option button after
            // the popup.
            GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
            // The popup arrives asynchronously through the callback; if none arrives, the
            // coroutine ends before touching scroll state.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup", (OutlinedEditMediaChoicesPopupComponent result) => popup = result);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            popup.Prepare(mediaOption.Name, new MediaOptionListProvider(popup, (IChoicesMediaOption)mediaOption));

            bool needToOpenDemoTrailerSelectionPopup = false;
            // A choice whose last dot-separated segment equals the Header enum name only raises a
            // flag. For example, "X.Header" gives segment "Header", and a choice with no dot is
            // compared whole. Any other choice clears the option with an empty array and reloads
            // _demoTrailersAssociated from the option.
            popup.OnChoice += new Action<string>((string choice) =>
            {
                string segment = choice.Split('.').LastOrDefault();

                if (segment == AdditionalItemType.Header.ToString())
                {
                    needToOpenDemoTrailerSelectionPopup = true;
                    return;
                }

                mediaOption.SetValue(new string[0]);
                _demoTrailersAssociated = ((DemoTrailersMediaOption)mediaOption).GetDemoTrailersAssociated();
            });

            // The flag is read only after the choices popup has closed, so the selection window
            // opens afterwards instead of on top of it.
            yield return popup.WaitForClose();

            if (needToOpenDemoTrailerSelectionPopup)
            {
                // On this path ShowDemoTrailerSelectionWindow re-enables scrolling and refreshes
                // the label itself.
                yield return ShowDemoTrailerSelectionWindow(mediaOption);
            }
            else
            {
                // Otherwise scrolling, the button label and the remembered selection are restored
                // here.
                SetMainScrollBarMovement(true);
                UpdateMediaOption(mediaOption);
                EventSystem.current.SetSelectedGameObject(selectedObject);
            }
        }

        /// <summary>
        /// Coroutine used to show additional items Choices
        /// </summary>
        /// <param name="mediaOption">Additional items options</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowAdditionalItemsChoices(AbstractMediaOption mediaOption)
        {
            OutlinedEditMediaChoicesPopupComponent popup = null;
            GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup", (OutlinedEditMediaChoicesPopupComponent result) => popup = result);

            if (popup == null)
            {
                yield break;
            }
            SetMainScrollBarMovement(false);

            popup.Prepare(mediaOption.Name, new MediaOptionListProvider(popup, (IChoicesMediaOption)mediaOption));

            bool needToOpenHeaderSelectionPopup = false;
            // This uses the same Header test as the trailer choices. A header choice defers to
            // ShowHeaderSelectionPopup, and any other choice string is stored directly as the
            // option value.
            popup.OnChoice += new Action<string>((string choice) =>
            {
                string segment = choice.Split('.').LastOrDefault();

                if (segment == AdditionalItemType.Header.ToString())
                {
                    needToOpenHeaderSelectionPopup = true;
                    return;
                }

                mediaOption.SetValue(choice);
            });

            yield return popup.WaitForClose();

            if (needToOpenHeaderSelectionPopup)
            {
                // The header popup re-enables scrolling and refreshes the label itself. The lines
                // below run in both cases and also put focus back on the remembered button.
                yield return ShowHeaderSelectionPopup(mediaOption, _editedMedia);
            }

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
            EventSystem.current.SetSelectedGameObject(selectedObject);
        }

        /// <summary>
        /// Coroutine used to show Header selection popup
        /// </summary>
        /// <param name="mediaOption">Top Banner options</param>
        /// <param name="editedMedia">Current edited media</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowHeaderSelectionPopup(AbstractMediaOption mediaOption, Media editedMedia)
        {
            TopBannerPopupComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/TopBannerPopup", (TopBannerPopupComponent k) => popup = k);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // The popup starts from the edited media's current AdditionalItem. Each OnSelect
            // writes the selected string into the option, so the last selection before closing
            // wins.
            popup.Init(editedMedia.AdditionalItem);
            popup.OnSelect += new Action<string>((string k) =>
            {
                mediaOption.SetValue(k);
            });

            yield return popup.WaitForClose();
            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Show editable list window
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <returns>Coroutine</returns>
        private IEnumerator ShowEditableListWindow(AbstractMediaOption mediaOption)
        {
            EditableChoicesComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/EditableChoicesWindow", (EditableChoicesComponent k) => popup = k);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Prepare is called one frame after the popup is created.
            yield return null;

            // The current value is read as a string array, null if it is another type. The last
            // argument turns on language-picker mode for EditableListWithLanguagePicker.
            popup.Prepare(mediaOption.Name, mediaOption.Value as string[], mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker);

            // New entries come from the language picker, which hides the languages already listed,
            // or from the text popup, which drops blank or whitespace-only input.
            popup.SetClickNewEditableChoice(() =>
            {
                if (mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker)
                {
                    StartCoroutine(ShowLanguagePicker(mediaOption, popup.GetChoicesAsDataEntries(), (string k) => popup.AddNewEditableChoice(k)));
                }
                else
                {
                    StartCoroutine(ShowSimpleNamerCoroutine("EditMedia.NewEntry", "EditMedia.NewEntryPlaceHolder"
                         , "",
                        (string k) =>
                    {
                        if (!string.IsNullOrWhiteSpace(k))
                        {
                            popup.AddNewEditableChoice(k);
                        }
                    }));
                }
            });
            // Editing follows the same split. The text popup starts from the entry's current text,
            // and a blank result leaves the entry unchanged.
            popup.SetClickEditChoice((EditableChoiceModel model) =>
            {
                if (mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker)
                {
                    StartCoroutine(ShowLanguagePicker(mediaOption, popup.GetChoicesAsDataEntries(), (string k) => popup.UpdateEditableChoice(model, k)));
                }
                else
                {
                    StartCoroutine(ShowSimpleNamerCoroutine("EditMedia.NewEntry", "EditMedia.NewEntryPlaceHolder",
                        model.Text, (string k) =>
                        {
                            if (!string.IsNullOrWhiteSpace(k))
                            {
                                popup.UpdateEditableChoice(model, k);
                            }
                        }));
                }
            });
            // The option is written once, with the window's final array, when it closes; the label
            // refresh below then reads that value.
            popup.OnClose += delegate (string[] k)
            {
                mediaOption.SetValue(k);
            };

            yield return popup.WaitForClose();
            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Coroutine used to show Demo Trailer selection popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowDemoTrailerSelectionWindow(AbstractMediaOption mediaOption)
        {
            // Only DemoTrailersMediaOption is handled, because PrepareDemoTrailerListWindow casts
            // to it when the window closes.
            if(!(mediaOption is DemoTrailersMediaOption))
            {
                yield break;
            }
            DemoTrailerAssociationsComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/DemoTrailerView", (DemoTrailerAssociationsComponent k) => popup = k);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // PrepareDemoTrailerListWindow runs one frame after the window is created.
            yield return null;

            PrepareDemoTrailerListWindow(mediaOption, popup);

            yield return popup.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Prepare Demo trailer associations component
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <param name="component">Popup demo trailer association component</param>
        private void PrepareDemoTrailerListWindow(AbstractMediaOption mediaOption, DemoTrailerAssociationsComponent component)
        {
            // The window starts from the option's value read as a string array.
            component.Prepare(mediaOption.Value as string[]);

            // Adding and editing both open the trailer picker. The path it returns is added as a
            // new line or replaces the chosen line.
            component.SetClickNewEditableChoice(() =>
            {
                StartCoroutine(ShowDemoTrailerPicker(component, new Action<string>((string k) => component.AddNewDemoTrailerAssociation(k))));
            });

            component.SetClickEditChoice((DemoTrailerAssociationLineModel model) =>
            {
                StartCoroutine(ShowDemoTrailerPicker(component, new Action<string>((string k) => component.UpdateDemoTrailerAssociation(model, k))));
            });

            // An empty result is stored as the single entry "[EXPLICITLY_NONE]" instead of an
            // empty array. Either way _demoTrailersAssociated is reloaded from the option, and
            // that array is what ValidateAction saves.
            component.OnClose += delegate (string[] k)
            {
                if (!k.Any())
                {
                    mediaOption.SetValue(new string[] { "[EXPLICITLY_NONE]" });
                }
                else
                {
                    mediaOption.SetValue(k);
                }

                _demoTrailersAssociated = ((DemoTrailersMediaOption)mediaOption).GetDemoTrailersAssociated();
            };
        }

        /// <summary>
        /// Update media option displayed values
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        private void UpdateMediaOption(AbstractMediaOption mediaOption)
        {
            // Looks for the option, compared with ==, first among the general buttons and then the
            // technical ones. It rewrites that button's label through CustomButton with the
            // translated name in bold and the current DisplayValue.
            KeyValuePair<AbstractMediaOption, GameObject> generalOption = new KeyValuePair<AbstractMediaOption, GameObject>();

            if (_generalOptions.Any(k => k.Key == mediaOption))
            {
                generalOption = _generalOptions.Where(k => k.Key == mediaOption).Single();
            }
            else if (_technicalOptions.Any(k => k.Key == mediaOption))
            {
                generalOption = _technicalOptions.Where(k => k.Key == mediaOption).Single();
            }

            generalOption.Value.GetComponent<CustomButton>().SetText("<b>" + LocalizationComponent.TranslateText(mediaOption.Name) + "</b> : " + mediaOption.DisplayValue);
        }

        /// <summary>
        /// Sets if the main scrollbar should be able to move
        /// </summary>
        /// <param name="canMove">If the scrollbar should be able to move</param>
        public void SetMainScrollBarMovement(bool canMove)
        {
            // Each popup coroutine turns these off once its popup exists and back on after it
            // closes, so the main option list stays still behind the popup. Only the enabled flags
            // change.
            foreach (MonoBehaviour component in _mainScrollbarComponents)
            {
                component.enabled = canMove;
            }
        }

        /// <summary>
        /// Asynchronous method that will instanciate the prefab for the SimpleNamer
        /// </summary>
        /// <param name="title">Reference to the title text</param>
        /// <param name="placeholder">Reference to the placeholder text</param>
        /// <param name="text">Reference to the text</param>
        /// <param name="onResult">Execute method</param>
        /// <returns>Returns a coroutine wich will execute when the method is called</returns>
        private IEnumerator ShowSimpleNamerCoroutine(string title, string placeholder, string text, Action<string> onResult)
        {
            SimpleNamer simpleNamerComponent = null;
            // The input popup comes from a fixed resources path; if none arrives, the coroutine
            // ends with scrolling untouched.
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/PopupWindows/PopupInputFieldSingle", (SimpleNamer result) => simpleNamerComponent = result);

            if (simpleNamerComponent == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Title, placeholder and starting text are assigned as given, with no translation
            // here.
            simpleNamerComponent.Title.text = title;
            simpleNamerComponent.PlaceHolder.text = placeholder;
            simpleNamerComponent.Input.text = text;
            // Only a submit reports the text; closing without submitting never calls onResult.
            simpleNamerComponent.OnSubmit.AddListener(() =>
            {
                onResult?.Invoke(simpleNamerComponent.Input.text);
            });

            yield return simpleNamerComponent.WaitForClose();
            // No label is refreshed here; callers do that in their onResult callbacks.
            SetMainScrollBarMovement(true);
        }

        /// <summary>
        /// Opens a text popup seeded with the edited media's synopsis and writes the returned text
        /// into the option, then refreshes the label.
        /// </summary>
        private IEnumerator ShowSynopsisSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            SetMainScrollBarMovement(false);

            TextFieldPopupComponent textFieldPopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/PopupWindows/OutlinedTextFieldPopup", (TextFieldPopupComponent result) => textFieldPopupComponent = result);

            if (textFieldPopupComponent == null)
            {
                yield break;
            }

            // Init gets the title key, an empty second argument, the current synopsis and a
            // callback that stores the new text as the option value.
            textFieldPopupComponent.Init("EditMedia.Synopsis", "", editedMedia.Synopsis, new Action<string>((string k) => mediaOption.SetValue(k)));

            yield return textFieldPopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Show LanguagePicker with hidden languages
        /// </summary>
        /// <param name="languagesToHide">Hidden languages</param>
        /// <param name="onResult">Callback</param>
        /// <returns>Coroutine</returns>
        private IEnumerator ShowLanguagePicker(AbstractMediaOption mediaOption, string[] languagesToHide, Action<string> onResult)
        {
            // An audio track option gets the Language title and the audio language asset; every
            // other option gets the Subtitles title and the subtitles asset.
            string title = (mediaOption is AudioTrackMediaOption) ? "EditMedia.Language" : "EditMedia.Subtitles";

            LanguageSelectComponent languageSelectComponent = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedLanguageSelectPopup", (LanguageSelectComponent result) => languageSelectComponent = result);

            languageSelectComponent.SetLanguageAsset((mediaOption is AudioTrackMediaOption) ? _audioLanguagesAsset : _subtitlesAsset);
            languageSelectComponent.SetTitle(LocalizationComponent.TranslateText(title));
            // Languages in languagesToHide are left out of the picker; list editing passes the
            // entries already present.
            languageSelectComponent.Prepare(languagesToHide);

            // The caller's callback is attached directly, so it runs once per OnLanguageSelected
            // event.
            languageSelectComponent.OnLanguageSelected += onResult;

            yield return languageSelectComponent.WaitForClose();
        }

        /// <summary>
        /// Coroutine used to show DemoTrailer picker
        /// </summary>
        /// <param name="demoTrailerAssociationsComponent">Demo trailer association component</param>
        /// <param name="onResult">Callback</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowDemoTrailerPicker(DemoTrailerAssociationsComponent demoTrailerAssociationsComponent, Action<string> onResult)
        {
            OutlinedEditMediaChoicesPopupComponent choicesPopup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup", (OutlinedEditMediaChoicesPopupComponent result) => choicesPopup = result);

            if (choicesPopup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);
            // The provider gets the lines already in the association window and all known
            // trailers. The lines are null when GetChoicesAsDataEntries returns null, and the
            // trailers come from SetDemoTrailersAllAndAssociated.
            DemoTrailerListProvider demoTrailerListProvider = new DemoTrailerListProvider(choicesPopup, demoTrailerAssociationsComponent.GetChoicesAsDataEntries()?.ToList(),_allDemoTrailers.ToList());
            choicesPopup.Prepare(LocalizationComponent.TranslateText("EditMedia.DemoTrailers"), demoTrailerListProvider);

            choicesPopup.OnChoice += new Action<string>((string choice) =>
            {
                string value;
                // The chosen entry is looked up in the provider's filename-to-path map. An unknown
                // choice still calls onResult, with an empty string.
                onResult?.Invoke(demoTrailerListProvider.FilenameToPathDictionnary.TryGetValue(choice, out value) ? value : "");
            });

            yield return choicesPopup.WaitForClose();
            SetMainScrollBarMovement(true);
        }

        /// <summary>
        /// Show editable audio tracks window
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <returns>Coroutine</returns>
        private IEnumerator ShowEditableAudioTracksWindow(AbstractMediaOption mediaOption)
        {
            EditableAudioTracksComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/EditableAudioTracksWindow", (EditableAudioTracksComponent k) => popup = k);

            if (popup == null)
            {
                yield break;
            }

            // Prepare runs one frame after the window is created.
            yield return null;

            // The value is read as an AudioTrackTechnicalInfo array. The third argument is false
            // for calls from InitOptions, which start this coroutine only for
            // EditableListAudioTrackPicker.
            popup.Prepare(mediaOption.Name, mediaOption.Value as AudioTrackTechnicalInfo[], mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker);

            // Adding and editing both run the three-step track picker; the built track is appended
            // or replaces the chosen line.
            popup.SetClickNewEditableChoice(() =>
            {
                StartCoroutine(ShowAudioTrackPicker(mediaOption, popup, (AudioTrackTechnicalInfo k) => popup.AddNewEditableAudioTrack(k)));
            });
            popup.SetClickEditChoice((EditableAudioTrackModel model) =>
            {
                StartCoroutine(ShowAudioTrackPicker(mediaOption, popup, (AudioTrackTechnicalInfo k) => popup.UpdateEditableAudioTrack(model, k)));
            });
            // The final track array goes into the option when the window closes, before the label
            // refresh below.
            popup.OnClose += (AudioTrackTechnicalInfo[] k) => mediaOption.SetValue(k);

            yield return popup.WaitForClose();
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Show audio track picker
        /// </summary>
        /// <param name="onResult">Callback</param>
        /// <returns>Coroutine</returns>
        private IEnumerator ShowAudioTrackPicker(AbstractMediaOption mediaOption, EditableAudioTracksComponent popup, Action<AudioTrackTechnicalInfo> onResult)
        {
            // Results start empty, so a popup closed without a choice leaves its variable empty
            // and stops the chain.
            string languageResult = string.Empty;
            string codecAudioResult = string.Empty;
            string channelResult = string.Empty;
            // Three popups run one after another: language with nothing hidden, audio codec from
            // MediaDictionary.CodecAudioList, then channels from MediaDictionary.ChannelsList. A
            // blank result at any step ends the coroutine without calling onResult, so the
            // window's list stays as it was.
            yield return ShowLanguagePicker(mediaOption, new string[] {}, (string k) => languageResult = k);
            if (string.IsNullOrWhiteSpace(languageResult))
            {
                yield break;
            }
            yield return ShowPopupWithChoices(MediaDictionary.CodecAudioList, (string k) => codecAudioResult = k);
            if (string.IsNullOrWhiteSpace(codecAudioResult))
            {
                yield break;
            }
            yield return ShowPopupWithChoices(MediaDictionary.ChannelsList, (string k) => channelResult = k);
            if (string.IsNullOrWhiteSpace(channelResult))
            {
                yield break;
            }

            // Only language, format and channels come from the user. The language is lower-cased,
            // so "ENG" becomes "eng", and the other descriptive fields are set to empty strings.
            AudioTrackTechnicalInfo audioTrack = new AudioTrackTechnicalInfo
            {
                Language = languageResult?.ToLowerInvariant(),
                Format = codecAudioResult,
                Channels = channelResult,
                BedChannelCount = "",
                FormatCommercial = "",
                FormatProfile = "",
                NumberOfDynamicObjects = ""
            };

            onResult.Invoke(audioTrack);
        }

        /// <summary>
        /// Coroutine used to show duration select popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <param name="editedMedia">Edited media referrence</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowDurationSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            DurationPopupComponent durationPopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedDurationPopup", (DurationPopupComponent result) => durationPopupComponent = result);

            if (durationPopupComponent == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Starts from the edited media's Runtime. Each OnSave writes the int into the option,
            // and the refresh after closing shows the last saved value.
            durationPopupComponent.InitDuration(editedMedia.TechnicalInfo.Runtime);
            durationPopupComponent.OnSave += new Action<int>((int k) => mediaOption.SetValue(k));

            yield return durationPopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Coroutine used to show note select popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <param name="editedMedia">Edited media referrence</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowNoteSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            OutlinedRatingPopupComponent notePopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedRatingPopup", (OutlinedRatingPopupComponent result) => notePopupComponent = result);

            if (notePopupComponent == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Starts from the edited media's Rating100; each saved int becomes the option value.
            notePopupComponent.InitNote(editedMedia.Rating100);

            notePopupComponent.OnSave += new Action<int>((int k) => mediaOption.SetValue(k));

            yield return notePopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Coroutine used to show date select popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <param name="editedMedia">Edited media referrence</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowDateSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            OutlinedDatePopupComponent datePopupComponent = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedDatePopup", (OutlinedDatePopupComponent k) => datePopupComponent = k);

            if (datePopupComponent == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Starts from the edited media's ReleaseDate; the popup saves a long, which is passed
            // to SetValue as it is.
            datePopupComponent.InitDate(editedMedia.ReleaseDate);
            datePopupComponent.OnSave += new Action<long>((long k) => mediaOption.SetValue(k));

            yield return datePopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Coroutine used to show Choices popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowPopupWithChoices(AbstractMediaOption mediaOption)
        {
            OutlinedEditMediaChoicesPopupComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup", (OutlinedEditMediaChoicesPopupComponent result) => popup = result);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // The provider builds the list from the option, which must implement
            // IChoicesMediaOption or the cast throws; the chosen string becomes the value.
            popup.Prepare(mediaOption.Name, new MediaOptionListProvider(popup, (IChoicesMediaOption)mediaOption));
            popup.OnChoice += new Action<string>((string choice) => mediaOption.SetValue(choice));

            yield return popup.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Show a popup with choices
        /// </summary>
        /// <param name="options">Options</param>
        /// <param name="onResult">Callback</param>
        /// <returns>Coroutine</returns>
        private IEnumerator ShowPopupWithChoices(string[] options, Action<string> onResult)
        {
            OutlinedEditMediaChoicesPopupComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup", (OutlinedEditMediaChoicesPopupComponent result) => popup = result);

            if (popup == null)
            {
                yield break;
            }

            // This overload fills the popup from a plain string list and leaves scroll state and
            // labels alone; in this class it runs only inside ShowAudioTrackPicker.
            popup.Fill(options.ToList());
            // Each choice goes to onResult; the caller reads its captured variable after
            // WaitForClose returns.
            popup.OnChoice += new Action<string>((string choice) => onResult.Invoke(choice));

            yield return popup.WaitForClose();
        }

        /// <summary>
        /// Coroutine used to show hdr edit popup
        /// </summary>
        /// <param name="mediaOption">Media options</param>
        /// <returns>An enumerator</returns>
        private IEnumerator ShowHDRSelect(AbstractMediaOption mediaOption)
        {
            HDRPopupComponent popup = null;

            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid("ContextualViews/EditMedia/OutlinedHDRPopup", (HDRPopupComponent result) => popup = result);

            if (popup == null)
            {
                yield break;
            }

            SetMainScrollBarMovement(false);

            // Starts from the option's value read as a string, null if it is another type, and
            // writes the saved string back into the option.
            popup.Init(mediaOption.Value as string);
            popup.OnSave += new Action<string>((string hdrValue) => mediaOption.SetValue(hdrValue));

            yield return popup.WaitForClose();
            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Get General Options
        /// </summary>
        /// <returns>Array of media options</returns>
        private AbstractMediaOption[] GetGeneralOptions()
        {
            // List order is the on-screen order and the order of the up/down chain built in
            // InitOptions. Every option is built on the same _editedMedia instance.
            List<AbstractMediaOption> mediaOptions = new List<AbstractMediaOption>()
                {
                    new TitleMediaOption(_editedMedia),
                    new DurationMediaOption(_editedMedia),
                    new ReleaseDateMediaOption(_editedMedia),
                    new NoteMediaOption(_editedMedia),
                    new AmericanCertificationMediaOption(_editedMedia),
                    new AdditionalItemMediaOption(_editedMedia),
                    new SynopsisMediaOption(_editedMedia),
                    new DirectorsMediaOption(_editedMedia),
                    new ActorsMediaOption(_editedMedia)
                };

            // Show DemoTrailerOption only for Movies
            if (_editedMedia.Type == MediaType.Movie)
            {
                // The trailer option receives the trailer arrays as they stand when Start runs.
                mediaOptions.Add(new DemoTrailersMediaOption(_editedMedia, _allDemoTrailers, _demoTrailersAssociated));
            }

            return mediaOptions.ToArray();
        }

        /// <summary>
        /// Get Technical Options
        /// </summary>
        /// <returns>Array of media options</returns>
        private AbstractMediaOption[] GetTechnicalOptions()
        {
            // Technical options in display order; InitOptions skips any that report themselves as
            // not visible.
            return new AbstractMediaOption[]
                {
                    new FrequencyMediaOption(_editedMedia),
                    new ContainerMediaOption(_editedMedia),
                    new HDRMediaOption(_editedMedia),
                    new CodecVideoMediaOption(_editedMedia),
                    new AudioTrackMediaOption(_editedMedia),
                    new SubtitlesMediaOption(_editedMedia)
                };
        }

        /// <summary>
        /// Select the good option
        /// </summary>
        private void SelectOption()
        {
            switch (_editMediaTab)
            {
                case EditMediaTab.General:
                    NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _generalOptions.First().Value);
                    break;
                case EditMediaTab.Technical:
                    NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _technicalOptions.First().Value);
                    break;
            }
        }

        /// <summary>
        /// Exit this ViewComponent and reset datas.
        /// </summary>
        public void Cancel()
        {
            // Hides the close button and sets Exiting, so left and right input stop switching tabs
            // while saving runs. It then goes through the same save path as SaveAndExit, so the
            // current edits are submitted.
            _closeButton.gameObject.SetActive(false);

            _editMediaTab = EditMediaTab.Exiting;

            SaveAndExit();
        }

        /// <summary>
        /// Indicate if data has been changed compared to original media
        /// </summary>
        /// <returns>True if a change has been detected, False if not</returns>
        private bool IsDataChangedComparedToOriginal()
        {
            // Checks fields in a fixed order and returns true at the first difference; false is
            // returned only when every checked field matches.
            if (_editedMedia.Title != _originalMedia.Title)
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.Runtime != _originalMedia.TechnicalInfo.Runtime)
            {
                return true;
            }

            if (_editedMedia.ReleaseDate != _originalMedia.ReleaseDate)
            {
                return true;
            }

            if (_editedMedia.Rating100 != _originalMedia.Rating100)
            {
                return true;
            }

            if (_editedMedia.AdditionalItem != _originalMedia.AdditionalItem)
            {
                return true;
            }

            if (_editedMedia.IsDemoTrailerEnabled != _originalMedia.IsDemoTrailerEnabled)
            {
                return true;
            }

            if (_editedMedia.Synopsis != _originalMedia.Synopsis)
            {
                return true;
            }

            // The null-conditional lengths make a null array differ from any non-null one. Null
            // against an empty array compares null with 0 and counts as changed, while two nulls
            // pass.
            if (_editedMedia.Directors?.Length != _originalMedia.Directors?.Length)
            {
                return true;
            }
            else if (_editedMedia.Directors != null && _originalMedia.Directors != null)
            {
                // With equal lengths, each edited name must exist in the original at the same
                // first index. Example: original [A, B] and edited [B, A] put B at index 0 versus
                // 1, so a reorder counts as a change.
                foreach (string director in _editedMedia.Directors)
                {
                    if (!_originalMedia.Directors.Any(k => k == director))
                    {
                        return true;
                    }

                    if (Array.IndexOf(_editedMedia.Directors, director) != Array.IndexOf(_originalMedia.Directors, director))
                    {
                        return true;
                    }
                }
            }

            if (_editedMedia.Actors?.Length != _originalMedia.Actors?.Length)
            {
                return true;
            }
            else if (_editedMedia.Actors != null && _originalMedia.Actors != null)
            {
                foreach (string actor in _editedMedia.Actors)
                {
                    if (!_originalMedia.Actors.Any(k => k == actor))
                    {
                        return true;
                    }

                    if (Array.IndexOf(_editedMedia.Actors, actor) != Array.IndexOf(_originalMedia.Actors, actor))
                    {
                        return true;
                    }
                }
            }

            // Trailer associations are compared by the helper below, against the baseline stored
            // by SetDemoTrailersAllAndAssociated.
            if (CompareOldWithNewDemoTrailerAssociations(_originalDemoTrailersAssociated, _demoTrailersAssociated))
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.VideoFramerate != _originalMedia.TechnicalInfo.VideoFramerate)
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.Container != _originalMedia.TechnicalInfo.Container)
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.HDR != _originalMedia.TechnicalInfo.HDR)
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.VideoCodec != _originalMedia.TechnicalInfo.VideoCodec)
            {
                return true;
            }

            if (_editedMedia.TechnicalInfo.Subtitles != _originalMedia.TechnicalInfo.Subtitles)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the arrays differ in length, when a new association has no old one
        /// with the same Id and Hash, or when it sits at another Position than the old one with its
        /// Id. A null array differs from an empty one, since a null length isn't 0.
        /// </summary>
        private bool CompareOldWithNewDemoTrailerAssociations(DemoTrailerAssociation[] oldAssociations, DemoTrailerAssociation[] newAssociations)
        {
            if(oldAssociations?.Length != newAssociations?.Length)
            {
                return true;
            }

            if(oldAssociations != null && newAssociations != null)
            {
                foreach (DemoTrailerAssociation newAssociation in newAssociations)
                {
                    if (!oldAssociations.Any(k => k.Id == newAssociation.Id && k.Hash == newAssociation.Hash))
                    {
                        return true;
                    }
                    // SingleOrDefault expects at most one old association per Id; two old entries
                    // sharing an Id make it throw.
                    if (oldAssociations.Where(k => k.Id == newAssociation.Id).SingleOrDefault().Position != newAssociation.Position)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Compare two strings and return a string
        /// that represents changes from the first to the second one
        /// </summary>
        /// <param name="toCompareOne">Reference to the first string</param>
        /// <param name="toCompareTwo">Reference to the second string</param>
        /// <returns>Returns a string representing differences between two strings</returns>
        private string CompareStrings(string toCompareOne, string toCompareTwo)
        {
            string firstComparerString = string.IsNullOrEmpty(toCompareOne) ? LocalizationComponent.TranslateText("EditMedia.None") : toCompareOne;
            string secondComparerString = string.IsNullOrEmpty(toCompareTwo) ? LocalizationComponent.TranslateText("EditMedia.None") : toCompareTwo;

            return firstComparerString + " => " + secondComparerString;
        }

        /// <summary>
        /// Save edited media then close EditMediaComponent.
        /// </summary>
        public void SaveAndExit()
        {
            // The save coroutine runs on this component, so it stops if the object is destroyed
            // first; ValidateAction destroys the object itself when done.
            StartCoroutine(ValidateAction());
        }

        /// <summary>
        /// Exit the EditMediaComponent
        /// </summary> 
        public void DiscardAndExit()
        {
            // Destroys the screen without saving anything; OnDestroy then detaches the input
            // handlers.
            Destroy(gameObject);
        }

        /// <summary>
        /// Asynchronous method that will call the right method to save
        /// </summary>
        /// <returns>Returns a coroutine wich will execute when the method is called</returns>
        private IEnumerator ValidateAction()
        {
            EditResult editResult = null;

            // Waits for the media save; editResult stays null if the callback never supplies a
            // result.
            yield return VelmeLin.SaveEditMedia(_editedMedia, (EditResult result) => editResult = result);

            // A missing result or any non-success code shows the error notice and closes the
            // screen without saving the trailer associations.
            if (editResult == null || editResult.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("EditMedia.EditCategoryLinksError", NotificationType.Error);

                Destroy(gameObject);

                yield break;
            }

            // The refresh runs on RvolutionController's instance rather than here, so it keeps
            // going after the Destroy below ends this component's coroutines.
            RvolutionController.Instance.StartCoroutine(RvolutionController.Instance.ApplyButtonRefresh(editResult?.ButtonsToRefresh));

            ErrorCodeResult saveDemoTrailersResult = null;

            // If the trailer save fails or returns nothing, an error is shown; the view closes
            // either way.
            yield return VelmeLin.SaveAssociatedDemoTrailers(_editedMedia.Id, _demoTrailersAssociated, (ErrorCodeResult k) => saveDemoTrailersResult = k);

            if (saveDemoTrailersResult == null || saveDemoTrailersResult.ErrorCode != ErrorCode.Success)
            {
                NotificatorComponent.Instance.Show("EditMedia.EditCategoryLinksError", NotificationType.Error);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Update the different values of a button
        /// </summary>
        /// <param name="button">The button's values to update</param>
        private void UpdateButtonValues(Rvolution.Api.Common.Button button)
        {
            button.AdditionalItem = _editedMedia.AdditionalItem;
            button.ReleaseDate = _editedMedia.ReleaseDate;
            button.Rating100 = _editedMedia.Rating100;
            button.Duration = _editedMedia.TechnicalInfo.Runtime;
            button.Width = _editedMedia.TechnicalInfo.Width;
            button.Height = _editedMedia.TechnicalInfo.Height;
            button.Container = _editedMedia.TechnicalInfo.Container;
        }
        #endregion
    }
}
