/*
 * Backs the options page of the settings screen. Init builds the page's auto-UI elements from
 * OptionViewContent. The many static getters, setters and dictionary builders are bound to those
 * elements, and they read or write the shared Settings and Configuration objects of the business
 * singleton. Static state (_curr, LayoutType, _alreadyUpdatingTranslation) lets those static
 * callbacks reach the live view, so Init must run before any callback that goes through _curr,
 * such as theme, layout or parental-control changes that call ReInitElements. Actions that need
 * popups start coroutines on a controller singleton. Save persists the configuration and, when the
 * movie-header setting changed, asks the previous menu to refresh. Dropdown sources return
 * dictionaries whose keys are the values stored in settings and whose values are the captions
 * shown.
 */
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings.Theme;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using System;
using System.Linq;
using Assets.Scripts.Business.Settings;
using System.Collections;
using Assets.Scripts.Models.Popups;
using System.Diagnostics;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using System.Globalization;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.UI;
using Assets.Scripts.Components.ClientTasks;

namespace Assets.Scripts.Components.Settings
{
    public class NeoOptionsView : SettingsAutoUiView
    {
        /// <summary>
        /// Parent settings component handed to Init; it is static, so each Init call replaces it.
        /// </summary>
        private static SettingsComponent _parent;
        /// <summary>
        /// Current layout choice, "Page" or "Scroll". Init recomputes it from the theme variation,
        /// and LayoutTypeChanged compares against it so that picking the same value changes
        /// nothing.
        /// </summary>
        public static string LayoutType = "Page";
        public GameObject ExcludedArticleInMovieTitlePrefab;
        public Selectable OptionTab;
        public Button SaveButton;
        /// <summary>
        /// Last view passed through Init. Static callbacks reach this instance's elements and
        /// prefab through it, so they need Init to have run first.
        /// </summary>
        public static NeoOptionsView _curr;
        /// <summary>
        /// Snapshot of HeaderOnMovie taken in Init; Save compares the current value against it to
        /// decide whether the previous menu must be refreshed.
        /// </summary>
        private bool _headersDefaultValue;
        /// <summary>
        /// Set while StartDownloadTranslate runs, so a second request made during a download
        /// returns at once instead of starting another download.
        /// </summary>
        private static bool _alreadyUpdatingTranslation;

        /// <summary>
        /// Activates the view and records it as the current instance, then picks the layout. Any
        /// theme variation containing "Scroll" gives the Scroll layout and anything else gives
        /// Page. It then loads the element descriptions and instantiates them.
        /// </summary>
        public override void Init(SettingsComponent parent)
        {
            _curr = this;

            gameObject.SetActive(true);
           _parent = parent;
            Target = gameObject;
            

            // Contains is case-sensitive here, so only the exact text "Scroll" selects the scroll
            // layout.
            if (RvolutionBusiness.Instance.Configuration.ThemeVariation.Contains("Scroll"))
            {
                LayoutType = "Scroll";
            }
            else
            {
                LayoutType = "Page";
            }
            // Here _uiElements keeps every description, whereas ReInitElements keeps only the
            // interactive types.
            _uiElements = OptionViewContent.GetOptionViewContent();
            _headersDefaultValue = RvolutionBusiness.Instance.Settings.HeaderOnMovie;
            InstanciateElements();
        }

        /// <summary>
        /// Rebinds the existing selectable elements to freshly read descriptions without creating
        /// new objects, so captions and values follow a changed theme, layout or parental code. The
        /// descriptions are filtered to Button, Dropdown, Toggle and Slider, then paired by
        /// position with _selectableElemList: the i-th selectable gets the i-th filtered
        /// description. Both lists must therefore be in the same order, and the filtered list needs
        /// at least as many entries, otherwise the indexing throws.
        /// </summary>
        private void ReInitElements()
        {
            _uiElements =
                OptionViewContent.GetOptionViewContent().Where(
                    element =>
                    element.Type == UiElementTypes.Button || element.Type == UiElementTypes.Dropdown ||
                    element.Type == UiElementTypes.Toggle || element.Type == UiElementTypes.Slider).ToList();
            var i = 0;
            foreach (var element in _selectableElemList)
            {
                element.UiElement = _uiElements[i];
                element.Init();
                // Reapplies localization to the whole view so that captions set by Init are shown
                // translated.
                LocalizationComponent.TranslateAll(transform);
                i++;
            }
        }

        /// <summary>
        /// Persists the configuration. Before that, if the movie-header setting differs from the
        /// Init snapshot, the last menu's BaseMenuComponent is asked to refresh so headers appear
        /// or disappear. A last menu without that component is skipped.
        /// </summary>
        public override void Save()
        {
            if (IsGraphicalModification())
            {
                var newBackComponent = MenuManagerComponent.Instance.LastMenuComponent.GetComponent<BaseMenuComponent>();
                if(newBackComponent != null)
                {
                    newBackComponent.AskToRefreshMenuCoroutine();
                }
            }
            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// True only when HeaderOnMovie changed since Init; a change to any other setting never
        /// triggers the menu refresh.
        /// </summary>
        private bool IsGraphicalModification()
        {
            return  ! (_headersDefaultValue == RvolutionBusiness.Instance.Settings.HeaderOnMovie);
        }

        /// <summary>
        /// Chains the selectables vertically with explicit navigation. Each element's Up points to
        /// the previous element, and the previous element's Down points to it. Left always goes to
        /// the options tab, and Right keeps its earlier target. When the save button is active, the
        /// chain loops through it: with elements A and B and save button S, A goes up to S and down
        /// to B, B goes up to A and down to S, and S goes up to B and down to A.
        /// </summary>
        public override void InitNavigation()
        {
            Selectable previousElement = null;
            // lastElement is null when the save button is missing or inactive, which leaves the
            // first element's Up and the last element's Down empty.
            var lastElement = SaveButton != null && SaveButton.IsActive() ? SaveButton : null;
            foreach (var element in _selectableElemList)
            {
                var selectable = element.MainSelectable;
                selectable.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previousElement != null ? previousElement : lastElement,
                    selectOnDown = element.MainSelectable.navigation.selectOnDown,
                    selectOnLeft = OptionTab,
                    selectOnRight = element.MainSelectable.navigation.selectOnRight
                };
                // Navigation is a struct, so changing only the previous element's Down means
                // rebuilding the whole value while copying its Up and Right.
                if (previousElement != null)
                    previousElement.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = previousElement.navigation.selectOnUp,
                        selectOnDown = element.MainSelectable,
                        selectOnLeft = OptionTab,
                        selectOnRight = previousElement.navigation.selectOnRight
                    };

                previousElement = element.MainSelectable;
            }
            // Runs only when the list had at least one element; with an empty list nothing after
            // the loop changes.
            if (previousElement != null)
            {
                previousElement.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previousElement.navigation.selectOnUp,
                    selectOnDown = lastElement,
                    selectOnLeft = OptionTab,
                    selectOnRight = previousElement.navigation.selectOnRight
                };
                // The save button's Right copies the last element's Right. The list is known to be
                // non-empty here because previousElement was set, so FirstOrDefault returns a real
                // element.
                if (SaveButton != null)
                {
                    SaveButton.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = previousElement,
                        selectOnDown = _selectableElemList.FirstOrDefault().MainSelectable,
                        selectOnLeft = OptionTab,
                        selectOnRight = previousElement.navigation.selectOnRight
                    };
                }
            }
        }

       
        /// <summary>
        /// Applies a new interface language key such as a culture name from GetAvailableLanguages.
        /// It sets the loader culture, stores the key as the interface language, the last used
        /// culture and the current collection's subtitle language, then retranslates the root
        /// hierarchy and redraws the current stage. CreateSpecificCulture throws for a name it
        /// cannot resolve, and that happens before any setting is changed.
        /// </summary>
        public static void SelectedLanguageChanged(string newkey)
        {
            
            LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(newkey));
            RvolutionBusiness.Instance.Settings.InterfaceLanguage = newkey;
            RvolutionBusiness.Instance.Configuration.LastCultureUsed = newkey;
            RvolutionBusiness.Instance.Configuration.GetCollectionDate(
                RvolutionBusiness.Instance.Collection).SubtitleLanguage = newkey;
            LocalizationComponent.TranslateAll(RootController.Instance.transform);
            RvolutionController.Instance.StageDirector.RerenderCurrent();

        }

        /// <summary>
        /// Dropdown source for the Blu-ray menu option: keys are the enum names that
        /// SetBluRayMenuLaunchOption stores, and values are translated captions.
        /// </summary>
        public static Dictionary<string, object> GetAvailableBehaviorsForBlurayMenu()
        {
            var itemSelectedIndex = new Dictionary<string, object>();
            itemSelectedIndex.Add(BluRayLaunchMenuBehaviourEnum.Always.ToString(),LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Always"));
            itemSelectedIndex.Add(BluRayLaunchMenuBehaviourEnum.Ask.ToString(),LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Ask"));
            itemSelectedIndex.Add(BluRayLaunchMenuBehaviourEnum.Never.ToString(),LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Never"));
            return itemSelectedIndex;
        }

        /// <summary>
        /// Stores the dropdown key as given, as a string rather than as the enum value.
        /// </summary>
        internal static void SetBluRayMenuLaunchOption(string key)
        {
            RvolutionBusiness.Instance.Settings.BluRayMenuLaunchBehaviour = key;
        }

        /// <summary>
        /// Waits for the outlined confirm box. If creation fails, confirmPop stays null and the
        /// coroutine ends; otherwise the box is initialized with the scrap-language title and
        /// disclaimer keys.
        /// </summary>
        private static IEnumerator ChangeScrapLanguageConfirm(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);
            if (confirmPop == null) yield break;
            // ReSharper disable once LocalizableElement
            confirmPop.OnYes = () => { };
            confirmPop.Init("SettingsTabOptions.ChangeScrapLanguageTitle", "SettingsTabOptions.ChangeScrapLanguageDisclaimer");


        }

        /// <summary>
        /// Keys are culture names and values are native display names; Add throws if two languages
        /// share a name.
        /// </summary>
        public static Dictionary<string, object> GetAvailableLanguages()
        {
            var itemSelectedIndex = new Dictionary<string, object>();
            foreach (var language in LanguageDictionary.GetLanguages())
            {
                itemSelectedIndex.Add(language.Name, language.NativeName);
            }
            return itemSelectedIndex;
        }


        /// <summary>
        /// Puts a "None" key in front of the languages, so a setting bound to this list can hold no
        /// language.
        /// </summary>
        public static Dictionary<string, object> GetAvailableLanguagesWithEmptyOption()
        {
            var itemSelectedIndex = new Dictionary<string, object>();
            itemSelectedIndex.Add("None", "Language.None");
            foreach (var language in LanguageDictionary.GetLanguages())
            {
                itemSelectedIndex.Add(language.Name, language.NativeName);
            }
            return itemSelectedIndex;
        }

        /// <summary>
        /// Static, so the coroutine is hosted on the controller singleton rather than on a view
        /// instance.
        /// </summary>
        public static void OnClearCache()
        {
            RvolutionController.Instance.StartCoroutine(ShowConfirmCoroutine());
        }

        // ReSharper disable once InconsistentNaming
        private static IEnumerator ShowConfirmCoroutine()
        {
            // The prefab loader fills confirmPop through the callback; a null result ends the
            // coroutine before anything is shown.
            SimpleConfirmPopup confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleConfirmPopup>("ContextualViews/PopupWindows/OutlinedSimpleConfirmBox", result => confirmPop = result);
            if (confirmPop == null) yield break;
            confirmPop.Init("SettingsTabOptions.ClearCacheTitle", "SettingsTabOptions.ClearCacheDisclaimer");
            // ReSharper disable once LocalizableElement
            confirmPop.OnYes = RvolutionController.Instance.ClearCache;
        }

        /// <summary>
        /// Starts the download on the root controller; StartDownloadTranslate itself ignores the
        /// call while another download is still running.
        /// </summary>
        public static void DownloadTranslate()
       {
            RootController.Instance.StartCoroutine(StartDownloadTranslate());
        }

        public static void ShowTranslateChoices()
        {
            RootController.Instance.StartCoroutine(ShowTranslateChoicesCoroutine());
        }
        /// <summary>
        /// Offers a download choice and a web-access choice, plus a remove choice only when a
        /// language file exists for the last used culture. For example, with the culture "fr-FR" it
        /// checks the path the business path gives for "fr-FR.xml".
        /// </summary>
        private static IEnumerator ShowTranslateChoicesCoroutine()
        {

            SimpleFlexibleQuestionPopupComponent confirmPop =  null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);
            if (confirmPop == null) yield break;

            List < SimpleFlexibleQuestionButtonModel > buttons = new List<SimpleFlexibleQuestionButtonModel>();
            buttons.Add(new SimpleFlexibleQuestionButtonModel() { OnSelected = () => DownloadTranslate(), AnswerValue = "SettingsTabOptions.DownloadTranslate" });
            buttons.Add(new SimpleFlexibleQuestionButtonModel() { OnSelected = () => OnAccessTranslate(), AnswerValue = "SettingsTabOptions.AccessTranslate" });

            // The path is captured once here, so the remove choice deletes this exact file even if
            // the culture changes before the user picks it.
            string traductionFileToDelete = BusinessPath.Instance.GetLanguageFile(RvolutionBusiness.Instance.Configuration.LastCultureUsed + ".xml");
            if (File.Exists(traductionFileToDelete))
            {
                buttons.Add(new SimpleFlexibleQuestionButtonModel() { OnSelected = () => RemoveTranslate(traductionFileToDelete), AnswerValue = "SettingsTabOptions.RemoveTranslate" });
            }

            // Passes an empty description and the popup's own DestroyThis as the last callback.
            confirmPop.Init(buttons.ToArray(), "SettingsTabOptions.InterfaceTranslate", "", confirmPop.DestroyThis);
        }

        /// <summary>
        /// This getter/setter pair and those below it are bound to toggles or dropdowns. Each reads
        /// or writes a single settings field with no other side effect, and nothing is written to
        /// disk here.
        /// </summary>
        public static void SetNextEpisodeFeatureActiveStatus(bool value)
        {
            RvolutionBusiness.Instance.Settings.NextEpisode = value;
        }

        public static bool GetNextEpisodeFeatureActiveStatus()
        {
            return RvolutionBusiness.Instance.Settings.NextEpisode;
        }

        public static void SetActivateDemoTrailerStatus(bool value)
        {
            RvolutionBusiness.Instance.Settings.IsDemoTrailerActivated = value;
        }

        public static bool GetActivateDemoTrailerStatus()
        {

            return RvolutionBusiness.Instance.Settings.IsDemoTrailerActivated;
        }


        public static void SetLaunchSoundtrackOnPosterStatus(bool value)
        {
            RvolutionBusiness.Instance.Settings.SoundOnPoster = value;
        }

        public static bool GetLaunchSoundtrackOnPosterStatus()
        {

            return RvolutionBusiness.Instance.Settings.SoundOnPoster;
        }


        public static void SetLaunchSoundtrackOnSynopsisStatus(bool value)
        {
            RvolutionBusiness.Instance.Settings.SoundOnSynopsis = value;
        }

        public static bool GetLaunchSoundtrackOnSynopsisStatus()
        {

            return RvolutionBusiness.Instance.Settings.SoundOnSynopsis;
        }

        /// <summary>
        /// Volume is stored as the key from GetPossibleSoundtrackVolume, such as "Medium", not as a
        /// number.
        /// </summary>
        public static void SetSoundtrackVolume(string key)
        {
            RvolutionBusiness.Instance.Settings.SoundVolume = key;
        }

        public static string GetSoundtrackVolume()
        {
            return RvolutionBusiness.Instance.Settings.SoundVolume;
        }

        public static void SetIsAnimatedBackgroundEnabledByDefault(bool value)
        {
            RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault = value;
        }

        public static bool GetIsAnimatedBackgroundEnabledByDefault()
        {
            return RvolutionBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault;
        }

        /// <summary>
        /// int.Parse throws for non-numeric text. The keys from GetTimeBetweenEpisodesVariations
        /// always parse; for example, "15" stores 15.
        /// </summary>
        public static void SetTimeBetweenEpisodes(string value)
        {
            RvolutionBusiness.Instance.Settings.TimeBetweenEpisodes = int.Parse(value);
        }

        public static int GetTimeBetweenEpisodes()
        {

            return RvolutionBusiness.Instance.Settings.TimeBetweenEpisodes;
        }

        /// <summary>
        /// Keys and captions are the same numeric strings, from "5" to "20" in steps of five.
        /// </summary>
        public static Dictionary<string, object> GetTimeBetweenEpisodesVariations()
        {
            var itemSelectedIndex = new Dictionary<string, object>();
            itemSelectedIndex.Add("5", "5");
            itemSelectedIndex.Add("10", "10");
            itemSelectedIndex.Add("15", "15");
            itemSelectedIndex.Add("20", "20");
            return itemSelectedIndex;
        }

        public static void ShowThemeSelector()
        {
            RootController.Instance.StartCoroutine(ShowThemeSelectorCoroutine());
        }

        // ReSharper disable once InconsistentNaming
        private static IEnumerator ShowThemeSelectorCoroutine()
        {

            ThemeSelectorComponent themeSelectorView = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<ThemeSelectorComponent>("ContextualViews/Settings/ThemeSelectorView", result => themeSelectorView = result);
        }

        public static void ShowRemoteCustomScreen()
        {
            RootController.Instance.StartCoroutine(ShowRemoteCustomScreenCoroutine());
        }

        // ReSharper disable once InconsistentNaming
        private static IEnumerator ShowRemoteCustomScreenCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", result => popup = result);
            if (popup == null) yield break;

            EditCustomRemoteCommandsComponent editCustoms = null;
            yield return Prefabs.Instance.InstanciateAssetBundleView<EditCustomRemoteCommandsComponent>("ContextualViews/PopupWindows/EditCustomRemoteCommands", popup.Content, result => editCustoms = result);
            if (editCustoms == null) yield break;
            popup.title.text = LocalizationComponent.TranslateText("CustomRemoteCommand.Title");
        }

        /// <summary>
        /// Advanced tasks are offered only when IsRvolutionCloud is false.
        /// </summary>
        public static bool AdvancedTaskAvailable()
        {
            return !RvolutionBusiness.Instance.IsRvolutionCloud;
        }

        public static void SendCollectionCsv()
        {
            RvolutionController.Instance.SendCollectionCsv();
        }

        /// <summary>
        /// Builds a sign-in address on the cloud server that carries the e-mail, the auth key and a
        /// return path to the translation page, then hands it to the operating system to open.
        /// </summary>
        public static void OnAccessTranslate()
        {
            // Each query value goes through Uri.EscapeDataString, so characters such as '@' or '&'
            // in the e-mail cannot split the query.
            string url = String.Format(
                        "https://{0}/SignIn?email={2}&authkey={3}&returnUrl={4}",
                        RvolutionBusiness.CloudServerUrl,
                        RvolutionBusiness.CloudServerPort,
                        Uri.EscapeDataString(RvolutionBusiness.Instance.Configuration.Email),
                        Uri.EscapeDataString(RvolutionBusiness.Instance.AuthKey.ToString()), Uri.EscapeDataString("/Traduction")
                        );
            // Setting only FileName relies on shell execution to open the address with the
            // system's default handler.
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = url;
            myProcess.Start();
        }

        /// <summary>
        /// Shows an informational popup with a single Ok button, selected by default and carrying
        /// no action of its own; DestroyThis is passed as the closing callback.
        /// </summary>
        private static IEnumerator ShowActionPopupCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup", result => confirmPop = result);
            if (confirmPop == null) yield break;

            List<SimpleFlexibleQuestionButtonModel> buttons = new List<SimpleFlexibleQuestionButtonModel>();
            buttons.Add(new SimpleFlexibleQuestionButtonModel() { DefaultSelected = true, AnswerValue = "Button.Ok" });

            confirmPop.Init(buttons.ToArray(), "Translate.UseStandaloneTitle", "Translate.UseStandalone", confirmPop.DestroyThis);
        }


        /// <summary>
        /// When the theme really changes, every occurrence of the old theme name inside the
        /// variation string is replaced by the new name. For example, with theme A changing to B,
        /// "Scroll_A_x" becomes "Scroll_B_x". The change is then flagged and the live view is
        /// rebound so the variation list is rebuilt. Choosing the current theme only reassigns it.
        /// </summary>
        public static void ThemeChanged(string key)
        {
            if (!key.Equals(RvolutionBusiness.Instance.Settings.Theme))
            {
                RvolutionBusiness.Instance.Configuration.ThemeVariation = RvolutionBusiness.Instance.Configuration.ThemeVariation.Replace(RvolutionBusiness.Instance.Settings.Theme, key);
                RvolutionBusiness.Instance.Settings.Theme = key;
                SettingsComponent.ThemeChanged = true;
                // Requires _curr to be set by Init; rebinding rereads the element descriptions for
                // the new theme.
                _curr.ReInitElements();
            }
            else
            {
                RvolutionBusiness.Instance.Settings.Theme = key;
            }
        }

        /// <summary>
        /// Builds an action popup with one button per TaskType enum value, followed by one per
        /// client task type. Each button starts its task through the controller and then closes the
        /// popup. Captions are "AdvancedTask." followed by the enum name or the type's simple name,
        /// for example "AdvancedTask.FullScanTask".
        /// </summary>
        public static void ShowAdvancedTasks()
        {
            var switchCollectionPopup = new ActionPopup() { ActionElements = new List<UiElement>() };
            // Each lambda captures the foreach variable. In C# 5 and later every iteration gets
            // its own copy, so each button starts its own task type.
            foreach (TaskType type in Enum.GetValues(typeof(TaskType)).Cast<TaskType>())
            {

                UiElement element = new UiElement()
                {
                    Caption = "AdvancedTask." + type,
                    Type = UiElementTypes.Button,
                    OnClickAction = () =>
                    {
                        RvolutionController.Instance.StartTask(type);
                        switchCollectionPopup.Close();
                    }
                };
                switchCollectionPopup.ActionElements.Add(element);
            }

            foreach (var type in GetClientTasks())
            {
                UiElement element = new UiElement()
                {
                    Caption = "AdvancedTask." + type.Name,
                    Type = UiElementTypes.Button,
                    OnClickAction = () =>
                    {
                        RvolutionController.Instance.StartTask(type);
                        switchCollectionPopup.Close();
                    }
                };
                switchCollectionPopup.ActionElements.Add(element);
            }

            // The popup is filled with the translated title and shown only after all buttons have
            // been added.
            switchCollectionPopup.Fill(null, LocalizationComponent.TranslateText("SettingsTabOptions.AdvancedTasks"));
            switchCollectionPopup.SetSelectedKey(null, true);
            switchCollectionPopup.Show(true);
        }

        /// <summary>
        /// Client-side task types listed after the enum tasks; the array holds one type.
        /// </summary>
        static Type[] GetClientTasks()
        {
            return new[]{
                typeof(FullScanTask)
            };
        }

        public static void SetScrapOnStartValue(bool value)
        {
            RvolutionBusiness.Instance.Settings.ScanAtLauch = value;
        }

        public static bool GetScrapOnStartValue()
        {
            return RvolutionBusiness.Instance.Settings.ScanAtLauch;
        }

        public static void EditExcludedArticleInMovieTitle()
        {
            RootController.Instance.StartCoroutine(ShowEditExcludedArticleInMovieTitleCoroutine());
        }

        /// <summary>
        /// Uses _curr's prefab, so Init must have run. The prefab is instantiated into the popup
        /// content, the first InputFieldWithButtonComponent found under the popup is initialized
        /// with the popup, and the coroutine waits for InitButton to finish. If no such component
        /// exists, component is null and the call throws.
        /// </summary>
        private static IEnumerator ShowEditExcludedArticleInMovieTitleCoroutine()
        {
            PopupNoScrollNewViewComponent popup = null;
            yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<PopupNoScrollNewViewComponent>("ContextualViews/PopupWindows/PopupNoScrollNew", result => popup = result);
            if (popup == null) yield break;

            popup.title.text = "SettingsTabScrapers.ExcludedArticleInMovieTitle";

            GUIHelper.Instanciate(_curr.ExcludedArticleInMovieTitlePrefab, popup.Content);

            var component = popup.GetComponentInChildren<InputFieldWithButtonComponent>();

            yield return component.InitButton(popup);
        }

        public static void AutoSeenState(bool value)
        {
            RvolutionBusiness.Instance.Settings.SeenStateAuto = value;
        }

        public static bool GetAutoSeenState()
        {
            return RvolutionBusiness.Instance.Settings.SeenStateAuto;
        }

        public static bool GetAutoGroupSagaElementsValue()
        {
            return RvolutionBusiness.Instance.Settings.AddToSagaOnScrap;
        }

        public static void SetAutoGroupSagaElementsValue(bool value)
        {
            RvolutionBusiness.Instance.Settings.AddToSagaOnScrap = value;
        }

        /// <summary>
        /// Keys are the LayoutType values. If a translation throws, the error is logged and the
        /// entries added before it are returned; for example, only "Page" remains if the second
        /// lookup fails.
        /// </summary>
        public static Dictionary<string, object> GetAvailableLayoutType()
        {
            var items = new Dictionary<string, object>();
            try
            {
                items.Add("Page", LocalizationComponent.TranslateText("LayoutType.Page"));
                items.Add("Scroll", LocalizationComponent.TranslateText("LayoutType.Scroll"));
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            return items;
        }

        /// <summary>
        /// A different layout flags the theme as changed and rebinds the live view. Only the static
        /// LayoutType is updated here; Configuration is not touched.
        /// </summary>
        public static void LayoutTypeChanged(string key)
        {
            if (!key.Equals(LayoutType))
            {
                SettingsComponent.ThemeChanged = true;
                LayoutType = key;
                _curr.ReInitElements();
            }
        }

        /// <summary>
        /// Lists the theme variations whose name contains the current theme name, compared
        /// case-insensitively. Each entry is keyed by the variation name and captioned with
        /// translated text, and duplicate names are skipped.
        /// </summary>
        public static Dictionary<string, object> GetAvailableVariations()
        {
            var items = new Dictionary<string, object>();
            try
            {
                foreach (var item in RvolutionBusiness.Instance.GetAvailableThemeVariations())
                {
                    if (item.ToLowerInvariant().Contains(RvolutionBusiness.Instance.Settings.Theme.ToLowerInvariant()))
                    {
                        if (!items.ContainsKey(item))
                        {
                            string name;

                            // Three underscore parts starting with "Scroll" use
                            // "Theme.Scroll_Default_" plus the last part, so "Scroll_X_Blue" gives
                            // "Theme.Scroll_Default_Blue". Other three-part names use
                            // "Theme.Default_" plus everything after the first underscore, so
                            // "X_Dark_Big" gives "Theme.Default_Dark_Big". Any other name uses its
                            // last part, so "X_Dark" gives "Theme.Default_Dark".
                            if (item.Split('_').Length == 3)
                            {
                                if (item.StartsWith("Scroll"))
                                {
                                    name = LocalizationComponent.TranslateText("Theme." + "Scroll_Default" + "_" + item.Substring(item.LastIndexOf('_') + 1));
                                }
                                else
                                {
                                    name = LocalizationComponent.TranslateText("Theme." + "Default" + "_" + item.Substring(item.IndexOf('_') + 1));
                                }
                            }
                            else
                            {
                                name = LocalizationComponent.TranslateText("Theme." + "Default" + "_" + item.Split('_').Last());
                            }

                            // If the returned caption still contains "Theme.", it becomes the
                            // Theme.Custom text when it also contains "_custom", and the raw
                            // variation name otherwise.
                            if (name.Contains("Theme."))
                            {
                                if (name.Contains("_custom"))
                                {
                                    name = LocalizationComponent.TranslateText("Theme.Custom");
                                }
                                else
                                {
                                    name = item;
                                }
                            }
                            items.Add(item, name);
                        }
                    }
                }

                // After a theme or layout change, if the saved variation is not among those
                // listed, the first enumerated entry is selected so the configuration points at an
                // available variation.
                if (SettingsComponent.ThemeChanged && items.Count > 0 && !items.ContainsKey(RvolutionBusiness.Instance.Configuration.ThemeVariation))
                {
                    VariationChanged(items.First().Key);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }


            return items;
        }

        /// <summary>
        /// Flags ThemeChanged only for a different key. It flags NeedToResetOverscan when leaving a
        /// variation containing "2-35" for one without it. The key is stored in every case.
        /// </summary>
        public static void VariationChanged(string key)
        {
            if (!key.Equals(RvolutionBusiness.Instance.Configuration.ThemeVariation))
            {
                SettingsComponent.ThemeChanged = true;
            }
            if(RvolutionBusiness.Instance.Configuration.ThemeVariation.Contains("2-35") && !key.Contains("2-35"))
            {
                SettingsComponent.NeedToResetOverscan = true;
            }
            RvolutionBusiness.Instance.Configuration.ThemeVariation = key;
        }

        public static Dictionary<string, object> GetAvailableMenus()
        {
            var items = new Dictionary<string, object>();
            items.Add(MainMenuVariation.Old.ToString(), LocalizationComponent.TranslateText("Menu." + "Old"));
            items.Add(MainMenuVariation.New.ToString(), LocalizationComponent.TranslateText("Menu." + "New"));
            return items;
        }


        /// <summary>
        /// Keys are the full enum names, while the caption keys use Min and Max for the two ends.
        /// </summary>
        public static Dictionary<string, object> GetPossibleSoundtrackVolume()
        {
            var items = new Dictionary<string, object>();
            items.Add(SoundtrackVolumeEnum.Minimum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume." + "Min"));
            items.Add(SoundtrackVolumeEnum.Low.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume." + "Low"));
            items.Add(SoundtrackVolumeEnum.Medium.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume." + "Medium"));
            items.Add(SoundtrackVolumeEnum.High.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume." + "High"));
            items.Add(SoundtrackVolumeEnum.Maximum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume." + "Max"));
            return items;
        }

        public static Dictionary<string, object> GetAvailableUpdatePreviousEpisodeChoices()
        {
            var items = new Dictionary<string, object>();
            items.Add(UpdatePreviousEpisodeEnum.Ask.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode." + "Ask"));
            items.Add(UpdatePreviousEpisodeEnum.Always.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode." + "Always"));
            items.Add(UpdatePreviousEpisodeEnum.Never.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode." + "Never"));
            return items;
        }

        /// <summary>
        /// The Alpha channel is listed only for admin users. Keys are enum names, which
        /// UpdateChannelChanged parses back.
        /// </summary>
        public static Dictionary<string, object> GetAvailableUpdateChannels()
        {
            var items = new Dictionary<string, object>();
            items.Add(VersionChannel.Stable.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Stable}Channel"));
            items.Add(VersionChannel.Beta.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Beta}Channel"));
            if (RvolutionBusiness.Instance.IsAdminUser)
                items.Add(VersionChannel.Alpha.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Alpha}Channel"));
            return items;
        }

        /// <summary>
        /// A null or empty stored value reads as Ask, so the dropdown always has a valid selection;
        /// the default is not written back.
        /// </summary>
        public static string GetUpdatePreviousEpisode()
        {
            string value = RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes;

            if (string.IsNullOrEmpty(value))
            {
                return UpdatePreviousEpisodeEnum.Ask.ToString();
            }
            return value;

        }

        public static void UpdatePreviousEpisodeChanged(string key)
        {
            RvolutionBusiness.Instance.Settings.MarkPreviousEpisodes = key;
        }


        /// <summary>
        /// Enum.Parse is case-sensitive and throws for an unknown key. Any error from parsing or
        /// from setting the channel is logged, and the channel then stays as it was.
        /// </summary>
        public static void UpdateChannelChanged(string key)
        {
            try
            {
                VersionChannel enumUpdateChannel = (VersionChannel)Enum.Parse(typeof(VersionChannel), key);

                UpdateHelper.Instance.SetVersionChannel(enumUpdateChannel);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// Downloads the translation XML. On success, the text is loaded into a dictionary that
        /// replaces the entry for its culture, the loader is reset to the last used culture, and
        /// the XML and the current app version are written to the language files, followed by a
        /// success notice. A null result shows the failure notice instead. The busy flag is set
        /// before the download and cleared at the end.
        /// </summary>
        public static IEnumerator StartDownloadTranslate()
        {
            if (_alreadyUpdatingTranslation)
            {
                yield break;
            }

            _alreadyUpdatingTranslation = true;

            string xmlText = null;
            yield return RvolutionCloudClient.DownloadTranslate(result => xmlText = result );
            
            if (xmlText != null)
            {
                var textLanguageDictionnary = new RessourceLanguageDictionnary(xmlText);
                textLanguageDictionnary.Load();
                // The culture whose dictionary is replaced comes from the CultureName inside the
                // loaded XML.
                LanguageDictionary.ReplaceDictionary(CultureInfo.GetCultureInfo(textLanguageDictionnary.CultureName), textLanguageDictionnary);
                LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Configuration.LastCultureUsed));
                // This is the file that ShowTranslateChoicesCoroutine checks before offering
                // removal; the version file records the app version the translation was saved
                // with.
                File.WriteAllText(BusinessPath.Instance.GetLanguageFile(RvolutionBusiness.Instance.Configuration.LastCultureUsed + ".xml"), xmlText);
                File.WriteAllText(BusinessPath.Instance.GetLanguageFileVersionPath(), UnityVersion.Version);
                NotificatorComponent.Instance.Show("Translate.Good", NotificationType.Information);
            }
            else
            {
                NotificatorComponent.Instance.Show("Translate.Bad", NotificationType.Information);
            }

            _alreadyUpdatingTranslation = false;
        }

        /// <summary>
        /// Deletes the given file; File.Delete does nothing for a missing file, and the success
        /// notice is shown either way. Dictionaries already loaded are not reloaded here.
        /// </summary>
        public static void RemoveTranslate(string traductionFileToDelete)
        {

            File.Delete(traductionFileToDelete);
            NotificatorComponent.Instance.Show("Translate.Good", NotificationType.Information);

        }

        /// <summary>
        /// Parental control counts as on whenever a non-empty code is stored.
        /// </summary>
        public static bool GetParentalControlValue()
        {
            return !string.IsNullOrEmpty( RvolutionBusiness.Instance.Settings.ParentalControlCode);
        }

        /// <summary>
        /// Turning the option on does not store a code directly; it starts registration, and the
        /// elements are rebound afterwards so the toggle shows whether a code was actually stored.
        /// Turning it off clears the code at once.
        /// </summary>
        public static void SetParentalControlValue(bool active)
        {
            if (active)
            {

                RootController.Instance.StartCoroutine(RegisterParentalCode());
            }
            else
            {
                RvolutionBusiness.Instance.Settings.ParentalControlCode = null;
            }
        }
        

        /// <summary>
        /// Waits for the controller's registration coroutine, then rebinds through _curr, which
        /// Init must have set.
        /// </summary>
        public static IEnumerator RegisterParentalCode()
        {

            yield return RvolutionController.Instance.RegisterParentalCodeCoroutine();
            _curr.ReInitElements();
        }

        public static bool GetAutoTagAllowedForChildrenInGroupsValue()
        {
            return RvolutionBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups;
        }

        public static void SetAutoTagAllowedForChildrenInGroupsValue(bool value)
        {
            RvolutionBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups = value;
        }
    }
}
