/*
 * Holds the string paths of the user-interface assets as compile-time constants, split into two
 * nested classes: Prefabs for views, popups and their parts, and Sprites for images and icons.
 * Every value is a slash-separated path rooted at ContextualViews with no file extension, and its
 * middle folders group assets by feature or, for icons, by pixel size. Nothing here loads, checks
 * or caches an asset; callers hand these strings to whatever loader they use, so a path that
 * matches no file only shows up when that load runs. Because the members are const, the compiler
 * copies each value into every place that reads it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// List of resources like prefabs, shaders, sprites etc.
    /// </summary>
    public class ResourcesList
    {
        /// <summary>
        /// Prefab paths, one constant per prefab. The class is nested and non-static but holds only
        /// constants, so code reads them through the type, as ResourcesList.Prefabs.ClufView,
        /// without creating an instance. Under the first comment the blocks follow their feature
        /// folder in alphabetical order, from Account down to VideoButtonAppearance; the blocks
        /// after it add deeper sub-folders under PopupWindows and Settings. Most constant names
        /// repeat the last path segment exactly, which makes the name a usable search term for the
        /// prefab file.
        /// </summary>
        public class Prefabs
        {
            //ContextualViews
            public const string ClufSection = "ContextualViews/Account/ClufSection";
            /// <summary>
            /// Account folder, starting with ClufSection just above. The segment right after
            /// ContextualViews is the feature folder, so moving a prefab to another folder means
            /// editing its string here; the constant name still compiles after such a move and the
            /// mismatch appears only when the path is loaded.
            /// </summary>
            public const string ClufView = "ContextualViews/Account/ClufView";
            public const string LogInPopup = "ContextualViews/Account/LogInPopup";
            public const string NewAccount = "ContextualViews/Account/NewAccount";
            public const string ResetPasswordPopup = "ContextualViews/Account/ResetPasswordPopup";
            /// <summary>
            /// Auth folder. PopupInputFieldComponent lives here, while the similarly named
            /// PopupInputFieldSingle sits under PopupWindows, so the two share a prefix but not a
            /// folder; use the constant rather than assembling a path from the name.
            /// </summary>
            public const string AuthView = "ContextualViews/Auth/AuthView";
            public const string CheckSecurity = "ContextualViews/Auth/CheckSecurity";
            public const string ConnectView = "ContextualViews/Auth/ConnectView";
            public const string PopupInputFieldComponent = "ContextualViews/Auth/PopupInputFieldComponent";
            /// <summary>
            /// Crossbar folder: the bar prefab and two element prefabs, CrossBarElement and
            /// CrossBarHorizontalElement, each its own asset. The folder segment is written
            /// Crossbar while the constant names use CrossBar; only the string on the right has to
            /// match the project.
            /// </summary>
            public const string CrossBar = "ContextualViews/Crossbar/CrossBar";
            public const string CrossBarElement = "ContextualViews/Crossbar/CrossBarElement";
            public const string CrossBarHorizontalElement = "ContextualViews/Crossbar/CrossBarHorizontalElement";
            /// <summary>
            /// Demo folder, two prefabs. The string on the right of each assignment is what reaches
            /// a loader, so when looking for the asset in the project search for that value rather
            /// than the constant name.
            /// </summary>
            public const string GetRvolution = "ContextualViews/Demo/GetValvatro";
            public const string HelpDemo = "ContextualViews/Demo/HelpDemo";
            /// <summary>
            /// DownloadSubtitle folder: four prefabs whose names all belong to the subtitle
            /// download screen. Only their paths are recorded here; how the element, tab and detail
            /// prefabs are placed inside the view is decided elsewhere.
            /// </summary>
            public const string DownloadSubtitleElement = "ContextualViews/DownloadSubtitle/DownloadSubtitleElement";
            public const string DownloadSubtitleView = "ContextualViews/DownloadSubtitle/DownloadSubtitleView";
            public const string FlagTab = "ContextualViews/DownloadSubtitle/FlagTab";
            public const string SubtitleDetail = "ContextualViews/DownloadSubtitle/SubtitleDetail";
            /// <summary>
            /// EditMedia folder, the largest block of this class, running from Category to
            /// TopBannerPopup. Within it the entries are sorted by name ignoring case, so Editable*
            /// comes before EditMedia*, and the Outlined* popups sit together after
            /// InputFieldMultilinePopup.
            /// </summary>
            public const string Category = "ContextualViews/EditMedia/Category";
            public const string DemoTrailerLine = "ContextualViews/EditMedia/DemoTrailerLine";
            public const string DemoTrailerView = "ContextualViews/EditMedia/DemoTrailerView";
            /// <summary>
            /// EditableAudioTrack with EditableAudioTracksWindow, and EditableChoice with
            /// EditableChoicesWindow below, come as pairs of an item name and a plural name plus
            /// Window. Each is a separate file with its own constant, so renaming one in the
            /// project leaves the other's path unchanged.
            /// </summary>
            public const string EditableAudioTrack = "ContextualViews/EditMedia/EditableAudioTrack";
            public const string EditableAudioTracksWindow = "ContextualViews/EditMedia/EditableAudioTracksWindow";
            public const string EditableChoice = "ContextualViews/EditMedia/EditableChoice";
            public const string EditableChoicesWindow = "ContextualViews/EditMedia/EditableChoicesWindow";
            public const string EditMediaOption = "ContextualViews/EditMedia/EditMediaOption";
            public const string EditMediaView = "ContextualViews/EditMedia/EditMediaView";
            public const string InputFieldMultilinePopup = "ContextualViews/EditMedia/InputFieldMultilinePopup";
            /// <summary>
            /// Outlined* prefabs of the EditMedia folder. The Outlined prefix recurs in
            /// FoldersManager, NeoSetPictures, NextEpisode, PopupWindows, Rescrap, ScasError,
            /// Settings, TaskView and other folders, so it marks no folder of its own; the folder
            /// always comes from the path.
            /// </summary>
            public const string OutlinedDatePopup = "ContextualViews/EditMedia/OutlinedDatePopup";
            public const string OutlinedDurationPopup = "ContextualViews/EditMedia/OutlinedDurationPopup";
            public const string OutlinedEditMediaChoicesPopup = "ContextualViews/EditMedia/OutlinedEditMediaChoicesPopup";
            public const string OutlinedEditMediaChoicesPopupOption = "ContextualViews/EditMedia/OutlinedEditMediaChoicesPopupOption";
            /// <summary>
            /// OutlinedHDRPopup keeps HDR in capitals in both the name and the path, while the
            /// Sprites class spells its HDR images Hdr, Hdr10 and Hdr10Plus; those are different
            /// strings for different assets and cannot stand in for one another.
            /// </summary>
            public const string OutlinedHDRPopup = "ContextualViews/EditMedia/OutlinedHDRPopup";
            /// <summary>
            /// LanguageSelect comes as a trio of Button, Popup and Tab prefabs in the same folder,
            /// each with its own path, so changing one file's name needs only its own constant
            /// edited.
            /// </summary>
            public const string OutlinedLanguageSelectButton = "ContextualViews/EditMedia/OutlinedLanguageSelectButton";
            public const string OutlinedLanguageSelectPopup = "ContextualViews/EditMedia/OutlinedLanguageSelectPopup";
            public const string OutlinedLanguageSelectTab = "ContextualViews/EditMedia/OutlinedLanguageSelectTab";
            public const string OutlinedRatingPopup = "ContextualViews/EditMedia/OutlinedRatingPopup";
            public const string TopBannerButton = "ContextualViews/EditMedia/TopBannerButton";
            public const string TopBannerPopup = "ContextualViews/EditMedia/TopBannerPopup";
            /// <summary>
            /// FoldersManager folder: the manager and its entry, then seven Outlined prefabs that,
            /// by their names, add a device by hand, ask for folder credentials, offer choices with
            /// an entry prefab, pick a folder, walk through sharing a folder and wait for a share.
            /// </summary>
            public const string FoldersManager = "ContextualViews/FoldersManager/FoldersManager";
            public const string FoldersManagerEntry = "ContextualViews/FoldersManager/FoldersManagerEntry";
            public const string OutlinedAddManualDevicePopup = "ContextualViews/FoldersManager/OutlinedAddManualDevicePopup";
            public const string OutlinedAskFolderCredentialsPopup = "ContextualViews/FoldersManager/OutlinedAskFolderCredentialsPopup";
            /// <summary>
            /// OutlinedChoicesPopup here and OutlinedEditMediaChoicesPopup in EditMedia are
            /// separate files in separate folders; the shared word Choices does not make them the
            /// same prefab.
            /// </summary>
            public const string OutlinedChoicesPopup = "ContextualViews/FoldersManager/OutlinedChoicesPopup";
            public const string OutlinedChoicesPopupEntry = "ContextualViews/FoldersManager/OutlinedChoicesPopupEntry";
            public const string OutlinedFolderSelectorPopup = "ContextualViews/FoldersManager/OutlinedFolderSelectorPopup";
            /// <summary>
            /// The path keeps the Wizzard spelling of the file. The Sprites class has an image with
            /// the same spelling, Osx_share_folder_wizzard, under Helpers; each string has to match
            /// its own file letter for letter.
            /// </summary>
            public const string OutlinedOSXShareFolderWizzardPopup = "ContextualViews/FoldersManager/OutlinedOSXShareFolderWizzardPopup";
            public const string OutlinedWaitForFolderSharePopup = "ContextualViews/FoldersManager/OutlinedWaitForFolderSharePopup";
            /// <summary>
            /// Helpers folder: the Wizard prefab and its menu button. The Sprites class points at
            /// the same ContextualViews/Helpers folder for its help images, so this folder mixes
            /// prefabs and textures; a typed load such as Resources.Load&lt;GameObject&gt; or
            /// Resources.Load&lt;Sprite&gt; returns only assets of the requested type.
            /// </summary>
            public const string Wizard = "ContextualViews/Helpers/Wizard";
            public const string WizardMenuButton = "ContextualViews/Helpers/WizardMenuButton";
            /// <summary>
            /// Loaders folder. The Sprites class also lists two loading-bar images under
            /// ContextualViews/Loaders, so this folder too is shared between prefabs and sprites.
            /// </summary>
            public const string ExternalAssetDownloader = "ContextualViews/Loaders/ExternalAssetDownloader";
            public const string Loader = "ContextualViews/Loaders/Loader";
            /// <summary>
            /// NasStats folder, five prefabs: two entry prefabs with the stats view, then the rip
            /// history element with its view. The entry prefabs and the views are separate files,
            /// each reached by its own constant.
            /// </summary>
            public const string DiscRipProgressEntry = "ContextualViews/NasStats/DiscRipProgressEntry";
            public const string DiskStatusEntry = "ContextualViews/NasStats/DiskStatusEntry";
            public const string NasStatsView = "ContextualViews/NasStats/NasStatsView";
            public const string RipsHistoryElement = "ContextualViews/NasStats/RipsHistoryElement";
            public const string RipsHistoryView = "ContextualViews/NasStats/RipsHistoryView";
            /// <summary>
            /// NeoSetPictures folder: the set-picture prefab and two entry prefabs, one named
            /// Background and one named Poster. None of these constant names contain the folder
            /// word, so only the paths tie them to NeoSetPictures.
            /// </summary>
            public const string OutlinedSetPicture = "ContextualViews/NeoSetPictures/OutlinedSetPicture";
            public const string OutlinedSetPictureBackgroundEntry = "ContextualViews/NeoSetPictures/OutlinedSetPictureBackgroundEntry";
            public const string OutlinedSetPicturePosterEntry = "ContextualViews/NeoSetPictures/OutlinedSetPicturePosterEntry";
            /// <summary>
            /// NextEpisode folder: a view and an Outlined popup, both listed here as separate files
            /// under the same folder.
            /// </summary>
            public const string NextEpisodeView = "ContextualViews/NextEpisode/NextEpisodeView";
            public const string OutlinedNextEpisodePopup = "ContextualViews/NextEpisode/OutlinedNextEpisodePopup";
            /// <summary>
            /// OfflineMode, Overscan and PlayOverlay each contribute a single prefab in this class,
            /// so each of these folder segments appears once in Prefabs.
            /// </summary>
            public const string OfflineModeView = "ContextualViews/OfflineMode/OfflineModeView";
            public const string OverscanConfigurationView = "ContextualViews/Overscan/OverscanConfigurationView";
            public const string SynopsisMedia = "ContextualViews/PlayOverlay/SynopsisMedia";
            /// <summary>
            /// PopupWindows folder, 25 entries from CategoryMover to UpdaterView in this block. Its
            /// sub-folders PinCode and Buttons/Outline get their own blocks further down, where
            /// paths carry one or two more folder segments.
            /// </summary>
            public const string CategoryMover = "ContextualViews/PopupWindows/CategoryMover";
            public const string ChangelogEntry = "ContextualViews/PopupWindows/ChangelogEntry";
            public const string CustomRemoteCommand = "ContextualViews/PopupWindows/CustomRemoteCommand";
            public const string EditCustomRemoteCommands = "ContextualViews/PopupWindows/EditCustomRemoteCommands";
            public const string ImagePickerElement = "ContextualViews/PopupWindows/ImagePickerElement";
            /// <summary>
            /// LoadingOverlay lives under PopupWindows, separate from Loader under Loaders; the two
            /// names differ and so do their folders.
            /// </summary>
            public const string LoadingOverlay = "ContextualViews/PopupWindows/LoadingOverlay";
            public const string OutlinedAddTokenPopup = "ContextualViews/PopupWindows/OutlinedAddTokenPopup";
            public const string OutlinedAskPlayBackOptionsPopup = "ContextualViews/PopupWindows/OutlinedAskPlayBackOptionsPopup";
            public const string OutlinedCollectionStats = "ContextualViews/PopupWindows/OutlinedCollectionStats";
            public const string OutlinedFavouriteSceneNameChoicePopup = "ContextualViews/PopupWindows/OutlinedFavouriteSceneNameChoicePopup";
            public const string OutlinedImagePickerPopup = "ContextualViews/PopupWindows/OutlinedImagePickerPopup";
            public const string OutlinedImagePickerSubElement = "ContextualViews/PopupWindows/OutlinedImagePickerSubElement";
            public const string OutlinedSimpleConfirmBox = "ContextualViews/PopupWindows/OutlinedSimpleConfirmBox";
            /// <summary>
            /// OutlinedSimpleFlexiblePinCodePopup sits directly in PopupWindows, while
            /// PinDisplayer, listed later, is one level deeper in PopupWindows/PinCode.
            /// </summary>
            public const string OutlinedSimpleFlexiblePinCodePopup = "ContextualViews/PopupWindows/OutlinedSimpleFlexiblePinCodePopup";
            public const string OutlinedSimpleFlexibleQuestionButton = "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionButton";
            public const string OutlinedSimpleFlexibleQuestionPopup = "ContextualViews/PopupWindows/OutlinedSimpleFlexibleQuestionPopup";
            public const string OutlinedSubscriptionControllerPopup = "ContextualViews/PopupWindows/OutlinedSubscriptionControllerPopup";
            public const string OutlinedTextFieldPopup = "ContextualViews/PopupWindows/OutlinedTextFieldPopup";
            public const string OutlinedTrialLimitPopup = "ContextualViews/PopupWindows/OutlinedTrialLimitPopup";
            /// <summary>
            /// PopupInputFieldSingle, PopupNoScroll and PopupWithScroll have no Outlined prefix and
            /// sit in the same folder as the Outlined popups; the prefix does not change the folder
            /// part of the path.
            /// </summary>
            public const string PopupInputFieldSingle = "ContextualViews/PopupWindows/PopupInputFieldSingle";
            public const string PopupNoScroll = "ContextualViews/PopupWindows/PopupNoScroll";
            public const string PopupWithScroll = "ContextualViews/PopupWindows/PopupWithScroll";
            public const string SimpleNamer = "ContextualViews/PopupWindows/SimpleNamer";
            public const string SoundtrackView = "ContextualViews/PopupWindows/SoundtrackView";
            public const string UpdaterView = "ContextualViews/PopupWindows/UpdaterView";
            /// <summary>
            /// Rescrap folder, nine prefabs: four Outlined ones for the view and for a TV-show
            /// popup with its season and episode entries, then five without the prefix.
            /// OutlinedRescrapView and RescrapView are two distinct files in this folder.
            /// </summary>
            public const string OutlinedRescrapTvShowEpisodeEntry = "ContextualViews/Rescrap/OutlinedRescrapTvShowEpisodeEntry";
            public const string OutlinedRescrapTvShowPopup = "ContextualViews/Rescrap/OutlinedRescrapTvShowPopup";
            public const string OutlinedRescrapTvShowSeasonEntry = "ContextualViews/Rescrap/OutlinedRescrapTvShowSeasonEntry";
            public const string OutlinedRescrapView = "ContextualViews/Rescrap/OutlinedRescrapView";
            public const string RescrapSearchResult = "ContextualViews/Rescrap/RescrapSearchResult";
            public const string RescrapTvShowSeasonButton = "ContextualViews/Rescrap/RescrapTvShowSeasonButton";
            public const string RescrapView = "ContextualViews/Rescrap/RescrapView";
            /// <summary>
            /// SeasonEpisode and SeasonEpisodePopup belong to the Rescrap folder, not to
            /// SeasonDetailsMenu further down, even though both names start with Season.
            /// </summary>
            public const string SeasonEpisode = "ContextualViews/Rescrap/SeasonEpisode";
            public const string SeasonEpisodePopup = "ContextualViews/Rescrap/SeasonEpisodePopup";
            /// <summary>
            /// ScasError folder: an Outlined popup and its entry prefab. The Sprites class has four
            /// ScasError* icons in icons/128x128, which are images and not these prefabs.
            /// </summary>
            public const string OutlinedScasErrorEntry = "ContextualViews/ScasError/OutlinedScasErrorEntry";
            public const string OutlinedScasErrorPopup = "ContextualViews/ScasError/OutlinedScasErrorPopup";
            /// <summary>
            /// The Scrolllist folder is written this way in the path. Both prefabs carry Rescrap in
            /// their names but live outside the Rescrap folder, so looking only inside Rescrap for
            /// rescrap prefabs misses these two.
            /// </summary>
            public const string OutlinedScrollListRescrapEntry = "ContextualViews/Scrolllist/OutlinedScrollListRescrapEntry";
            public const string ScrollListRescrapResult = "ContextualViews/Scrolllist/ScrollListRescrapResult";
            /// <summary>
            /// SeasonDetailsMenu folder, twelve prefabs: the menu itself, stored as
            /// SeasonDetailsMenu/SeasonDetailsMenu, plus separate prefabs for age classification,
            /// duration, episode count, episode titles, HDR and definition, rating, release year,
            /// seen state, subtitles and tracks.
            /// </summary>
            public const string AgeClassification = "ContextualViews/SeasonDetailsMenu/AgeClassification";
            public const string Duration = "ContextualViews/SeasonDetailsMenu/Duration";
            public const string EpisodesCount = "ContextualViews/SeasonDetailsMenu/EpisodesCount";
            public const string EpisodeTitleScrollListElement = "ContextualViews/SeasonDetailsMenu/EpisodeTitleScrollListElement";
            public const string HdrAndDefinition = "ContextualViews/SeasonDetailsMenu/HdrAndDefinition";
            public const string RatingSection = "ContextualViews/SeasonDetailsMenu/RatingSection";
            public const string ReleaseYear = "ContextualViews/SeasonDetailsMenu/ReleaseYear";
            /// <summary>
            /// ReleaseYearAndDuration is a file of its own next to ReleaseYear and Duration; the
            /// combined name does not mean it is built from the other two by anything in this
            /// class.
            /// </summary>
            public const string ReleaseYearAndDuration = "ContextualViews/SeasonDetailsMenu/ReleaseYearAndDuration";
            public const string SeasonDetailsMenu = "ContextualViews/SeasonDetailsMenu/SeasonDetailsMenu";
            /// <summary>
            /// Seenstate here and SeenStates in ShowcaseMenu are different files in different
            /// folders and spelled differently; each constant keeps the spelling of its file.
            /// </summary>
            public const string Seenstate = "ContextualViews/SeasonDetailsMenu/Seenstate";
            public const string SubtitlesContainer = "ContextualViews/SeasonDetailsMenu/SubtitlesContainer";
            public const string TracksInfo = "ContextualViews/SeasonDetailsMenu/TracksInfo";
            /// <summary>
            /// Settings folder, three Outlined prefabs. Further Settings paths follow in the
            /// FolderSelect, SettingElements and subviews blocks, one folder deeper.
            /// </summary>
            public const string OutlinedCacheManagerPopup = "ContextualViews/Settings/OutlinedCacheManagerPopup";
            public const string OutlinedSettingsEntry = "ContextualViews/Settings/OutlinedSettingsEntry";
            public const string OutlinedSettingsPopup = "ContextualViews/Settings/OutlinedSettingsPopup";
            /// <summary>
            /// ShowcaseMenu folder, eleven prefabs from ChildrenIcon to TopBannerSection, with the
            /// menu itself stored as ShowcaseMenu/ShowcaseMenu. TopBannerSection here and
            /// TopBannerButton and TopBannerPopup in EditMedia are separate files.
            /// </summary>
            public const string ChildrenIcon = "ContextualViews/ShowcaseMenu/ChildrenIcon";
            public const string GroupIcon = "ContextualViews/ShowcaseMenu/GroupIcon";
            public const string Modules = "ContextualViews/ShowcaseMenu/Modules";
            public const string PosterPicture = "ContextualViews/ShowcaseMenu/PosterPicture";
            public const string SeenStates = "ContextualViews/ShowcaseMenu/SeenStates";
            public const string ShowcaseMenu = "ContextualViews/ShowcaseMenu/ShowcaseMenu";
            public const string ShowcaseModuleElement = "ContextualViews/ShowcaseMenu/ShowcaseModuleElement";
            public const string SortBarChoice = "ContextualViews/ShowcaseMenu/SortBarChoice";
            public const string SortBarScrollList = "ContextualViews/ShowcaseMenu/SortBarScrollList";
            public const string TitleSection = "ContextualViews/ShowcaseMenu/TitleSection";
            public const string TopBannerSection = "ContextualViews/ShowcaseMenu/TopBannerSection";
            /// <summary>
            /// TaskView folder: OutlinedTaskEntry and OutlinedTasksPopup, then Task and TasksView.
            /// Each pair names an item and its container, and each is a separate path.
            /// </summary>
            public const string OutlinedTaskEntry = "ContextualViews/TaskView/OutlinedTaskEntry";
            public const string OutlinedTasksPopup = "ContextualViews/TaskView/OutlinedTasksPopup";
            public const string Task = "ContextualViews/TaskView/Task";
            public const string TasksView = "ContextualViews/TaskView/TasksView";
            /// <summary>
            /// VideoButtonAppearance folder: the manager view and a toggle prefab. The Sprites
            /// class keeps the images for the same feature in this same folder, from
            /// GestionApparenceBanniere to OutlineCheckboxOn.
            /// </summary>
            public const string ButtonAppearanceManagerView = "ContextualViews/VideoButtonAppearance/ButtonAppearanceManagerView";
            public const string OutlinedButtonToggle = "ContextualViews/VideoButtonAppearance/OutlinedButtonToggle";

            //PopupWindows/PinCode
            public const string PinDisplayer = "ContextualViews/PopupWindows/PinCode/PinDisplayer";

            //ContextualViews/Settings/FolderSelect/
            public const string FolderSelect = "ContextualViews/Settings/FolderSelect/FolderSelect";
            /// <summary>
            /// Settings/FolderSelect sub-folder: FolderSelect just above and a popup whose name
            /// offers internal or network folders. These paths carry one folder more than the first
            /// block, so FolderSelect appears both as folder and as file name.
            /// </summary>
            public const string PopupFolderInternalOrNetwork = "ContextualViews/Settings/FolderSelect/PopupFolderInternalOrNetwork";
            //ContextualViews/Settings/SettingElements/
            public const string FolderSetting = "ContextualViews/Settings/SettingElements/FolderSetting";
            /// <summary>
            /// Settings/SettingElements sub-folder: FolderSetting just above, then dropdown,
            /// header, label, toggle and button elements. The button entry is spelled
            /// SettingsElementButton in both name and path, while the others start SettingElement;
            /// the string keeps whatever spelling the file has.
            /// </summary>
            public const string SettingElementDropDown = "ContextualViews/Settings/SettingElements/SettingElementDropDown";
            public const string SettingElementHeader = "ContextualViews/Settings/SettingElements/SettingElementHeader";
            public const string SettingElementLabel = "ContextualViews/Settings/SettingElements/SettingElementLabel";
            public const string SettingElementToggle = "ContextualViews/Settings/SettingElements/SettingElementToggle";
            public const string SettingsElementButton = "ContextualViews/Settings/SettingElements/SettingsElementButton";
            ////ContextualViews/Settings/subviews/
            public const string AddShare = "ContextualViews/Settings/subviews/AddShare";

            //ContextualViews/PopupWindows/Buttons/Outline
            public const string OutlinedMultiActionPopup = "ContextualViews/PopupWindows/Buttons/Outline/OutlinedMultiActionPopup";
            /// <summary>
            /// PopupWindows/Buttons/Outline sub-folder, three levels below ContextualViews, holding
            /// the multi-action popup and its tab value. The Sprites class lists the outline button
            /// images of this same folder at its end.
            /// </summary>
            public const string OutlinedMultiActionTabPopupValue = "ContextualViews/PopupWindows/Buttons/Outline/OutlinedMultiActionTabPopupValue";

        }


        /// <summary>
        /// Sprite and texture paths, read like Prefabs through the type, as
        /// ResourcesList.Sprites.Check. Most names are the last path segment turned into PascalCase
        /// by dropping each hyphen and capitalising the next part: fond-onglets-1x74 gives
        /// FondOnglets1x74. Some leaves keep their underscores or capitals, so the rule does not
        /// turn every name back into its path. Under the icons folder, a folder named after a pixel
        /// size separates the sizes of the same icon.
        /// </summary>
        public class Sprites
        {
            // From ContextualViews
            public const string CategorySelectBack = "ContextualViews/Backgrounds/categorySelectBack";
            /// <summary>
            /// Backgrounds folder, starting with CategorySelectBack. Here the name rule holds:
            /// reflet-cadre-720p-droite-bas becomes RefletCadre720pDroiteBas, and its gauche twin
            /// becomes RefletCadre720pGaucheBas, so the two mirror images differ in just one word
            /// of name and path.
            /// </summary>
            public const string ContourGrisCadres = "ContextualViews/Backgrounds/contour-gris-cadres";
            public const string FdGeneralCenter = "ContextualViews/Backgrounds/fd-general-center";
            public const string FdLigne1x46 = "ContextualViews/Backgrounds/fd-ligne-1x46";
            public const string FondGrisDroite = "ContextualViews/Backgrounds/fond-gris-droite";
            public const string FondOnglets1x74 = "ContextualViews/Backgrounds/fond-onglets-1x74";
            public const string MasqueMenu = "ContextualViews/Backgrounds/masque-menu";
            public const string RefletCadre720pDroiteBas = "ContextualViews/Backgrounds/reflet-cadre-720p-droite-bas";
            public const string RefletCadre720pGaucheBas = "ContextualViews/Backgrounds/reflet-cadre-720p-gauche-bas";
            public const string Transparent1x1 = "ContextualViews/Backgrounds/transparent-1x1";
            /// <summary>
            /// Borders folder. Digits from separate parts run together in the name:
            /// contour-bouton-144x144-24p gives ContourBouton144x14424p and
            /// RectWhiteBorder-28x28-10p gives RectWhiteBorder28x2810p, so read the path, not the
            /// name, to tell the size from the suffix.
            /// </summary>
            public const string ContourBouton144x14424p = "ContextualViews/Borders/contour-bouton-144x144-24p";
            public const string ImagePickerSelect = "ContextualViews/Borders/ImagePickerSelect";
            public const string RectWhiteBorder28x2810p = "ContextualViews/Borders/RectWhiteBorder-28x28-10p";
            public const string RectWhiteBorder28x281p = "ContextualViews/Borders/RectWhiteBorder-28x28-1p";
            public const string RectWhiteBorder28x284p = "ContextualViews/Borders/RectWhiteBorder-28x28-4p";
            public const string Selection32x3214p = "ContextualViews/Borders/selection-32x32-14p";
            ////From ContextualViews/Helpers
            public const string AideTelecommande1EN = "ContextualViews/Helpers/aide-telecommande-1-EN";
            /// <summary>
            /// Helpers images come in language pairs such as AideTelecommande1EN and
            /// AideTelecommande1FR. Nothing in this class picks one of a pair, so a caller choosing
            /// by language maps its language to a constant itself. The suffix case varies between
            /// pairs, EN and FR here, en and fr in the path strings further down, so building a
            /// path by appending a language code needs the exact case of that pair.
            /// </summary>
            public const string AideTelecommande1FR = "ContextualViews/Helpers/aide-telecommande-1-FR";
            public const string AideTelecommandeEN = "ContextualViews/Helpers/aide-telecommande-EN";
            public const string AideTelecommandeFR = "ContextualViews/Helpers/aide-telecommande-FR";
            /// <summary>
            /// Osx_share_folder_wizzard keeps the underscores of its file name and has no language
            /// twin in this folder, unlike the paired images around it.
            /// </summary>
            public const string Osx_share_folder_wizzard = "ContextualViews/Helpers/osx_share_folder_wizzard";
            public const string ScenesFavoritesInfoTelecommandeEn = "ContextualViews/Helpers/scenes-favorites-info-telecommande-en";
            public const string ScenesFavoritesInfoTelecommandeFr = "ContextualViews/Helpers/scenes-favorites-info-telecommande-fr";
            /// <summary>
            /// TokenPageEn and TokenPageFr are the pair for the token page; the names end En and Fr
            /// while the paths end en and fr.
            /// </summary>
            public const string TokenPageEn = "ContextualViews/Helpers/token-page-en";
            public const string TokenPageFr = "ContextualViews/Helpers/token-page-fr";
            public const string WizzardTelecommandeRvolutionMenu = "ContextualViews/Helpers/wizzard-telecommande-valvatro-menu";
            /// <summary>
            /// The r_video images keep the underscore of their file names, and the part touches-1-9
            /// runs together as Touches19, so these names cannot be turned back into paths by rule;
            /// each En and Fr pair differs only in the path's last two letters.
            /// </summary>
            public const string WizzardTelecommandeR_videoTouches19EtAutresEn = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-1-9-et-autres-en";
            public const string WizzardTelecommandeR_videoTouches19EtAutresFr = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-1-9-et-autres-fr";
            public const string WizzardTelecommandeR_videoTouchesFLECHESEn = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-FLECHES-en";
            public const string WizzardTelecommandeR_videoTouchesFLECHESFr = "ContextualViews/Helpers/wizzard-telecommande-r_video-touches-FLECHES-fr";
            ////From ContextualViews/Loaders
            public const string SlidingBarSpritesheet = "ContextualViews/Loaders/sliding-bar-spritesheet";
            /// <summary>
            /// Loaders images. Loaded with Resources.Load&lt;Sprite&gt;, a texture sliced into
            /// several sprites yields only one of them, while Resources.LoadAll&lt;Sprite&gt; on
            /// the same path returns every slice; a spritesheet path may need the second call.
            /// </summary>
            public const string WaitingBarSprites = "ContextualViews/Loaders/waiting-bar-sprites";
            ////From ContextualViews/Overlay
            public const string OverlayHomepageGroup = "ContextualViews/Overlay/overlay-homepage-group";
            /// <summary>
            /// Overlay folder, four images. Names keep the underscores of their files, so
            /// overlay_liste-episodes becomes Overlay_listeEpisodes; the first,
            /// overlay-homepage-group, has only hyphens and becomes OverlayHomepageGroup.
            /// </summary>
            public const string Overlay_listeEpisodes = "ContextualViews/Overlay/overlay_liste-episodes";
            public const string Overlay_movie_syno = "ContextualViews/Overlay/Overlay_movie_syno";
            public const string Overlay_seasons = "ContextualViews/Overlay/overlay_seasons";
            ////From ContextualViews/Scrollbars
            public const string Scrollbar720pBouton = "ContextualViews/Scrollbars/scrollbar-720p-bouton";
            /// <summary>
            /// Scrollbars folder: a button image and a background image for the same 720p
            /// scrollbar, each a separate path.
            /// </summary>
            public const string Scrollbar720pFond = "ContextualViews/Scrollbars/scrollbar-720p-fond";
            ////From ContextualViews/SortIndex
            public const string IndexAbc = "ContextualViews/SortIndex/index-abc";
            /// <summary>
            /// SortIndex folder, five images from IndexAbc to IndexReleaseDate, one per name of a
            /// sort order; the Sorting icon in icons/128x128 is a different file.
            /// </summary>
            public const string IndexCreationDate = "ContextualViews/SortIndex/index-creation-date";
            public const string IndexDuration = "ContextualViews/SortIndex/index-duration";
            public const string IndexRating = "ContextualViews/SortIndex/index-rating";
            public const string IndexReleaseDate = "ContextualViews/SortIndex/index-release-date";
            ////From ContextualViews/VideoButtonAppearance
            public const string GestionApparenceBanniere = "ContextualViews/VideoButtonAppearance/gestion-apparence-banniere";
            /// <summary>
            /// VideoButtonAppearance images, in the same folder as the VideoButtonAppearance
            /// prefabs. The block ends with OutlineCheckboxOff and OutlineCheckboxOn, a pair of
            /// paths that differ only in off and on.
            /// </summary>
            public const string GestionApparenceIconeEnfants = "ContextualViews/VideoButtonAppearance/gestion-apparence-icone-enfants";
            public const string GestionApparenceIconeGroupe = "ContextualViews/VideoButtonAppearance/gestion-apparence-icone-groupe";
            public const string GestionApparenceIconeVisualisation = "ContextualViews/VideoButtonAppearance/gestion-apparence-icone-visualisation";
            public const string GestionApparenceMask = "ContextualViews/VideoButtonAppearance/gestion-apparence-mask";
            public const string GestionApparencePoster = "ContextualViews/VideoButtonAppearance/gestion-apparence-poster";
            public const string GestionApparenceRefletBandeau = "ContextualViews/VideoButtonAppearance/gestion-apparence-reflet-bandeau";
            public const string OutlineCheckboxOff = "ContextualViews/VideoButtonAppearance/outline-checkbox-off";
            public const string OutlineCheckboxOn = "ContextualViews/VideoButtonAppearance/outline-checkbox-on";
            ////From ContextualViews/FavouriteScene/Icons
            public const string FsAdd = "ContextualViews/FavouriteScene/Icons/fs-add";
            /// <summary>
            /// FavouriteScene/Icons folder, six images starting with FsAdd. The icons/96x96 folder
            /// has a separate set of ScenesFavorites* images, so the two spellings Favourite and
            /// Favorites point at different files.
            /// </summary>
            public const string FsDelete = "ContextualViews/FavouriteScene/Icons/fs-delete";
            public const string FsEdit = "ContextualViews/FavouriteScene/Icons/fs-edit";
            public const string FsPlay = "ContextualViews/FavouriteScene/Icons/fs-play";
            public const string FsRepeatPlay = "ContextualViews/FavouriteScene/Icons/fs-repeat-play";
            public const string FsTri = "ContextualViews/FavouriteScene/Icons/fs-tri";
            ////From ContextualViews/icons
            public const string AddFolder = "ContextualViews/icons/128x128/add-folder";
            /// <summary>
            /// icons/128x128, the largest folder of this class, from AddFolder to XToIdentify.
            /// These leaves do not end in their size, unlike most leaves in the 16x16, 24x24 and
            /// 64x64 folders further down, where the size is both folder and suffix.
            /// </summary>
            public const string AddModuleInShowcase = "ContextualViews/icons/128x128/add-module-in-showcase";
            public const string AddModule = "ContextualViews/icons/128x128/add-module";
            public const string AddSoundtrackToItem = "ContextualViews/icons/128x128/add-soundtrack-to-item";
            public const string AddToGroup = "ContextualViews/icons/128x128/add-to-group";
            public const string AppearanceOfTheCovers = "ContextualViews/icons/128x128/appearance-of-the-covers";
            public const string BonusExtras = "ContextualViews/icons/128x128/bonus-extras";
            /// <summary>
            /// The five cache-manager-* icons here and the five *Icon images in icons/CacheManager
            /// are distinct files with matching topics; which set a screen shows depends on the
            /// constant it uses.
            /// </summary>
            public const string CacheManagerAnimatedBackgrounds = "ContextualViews/icons/128x128/cache-manager-animated-backgrounds";
            public const string CacheManagerDelete = "ContextualViews/icons/128x128/cache-manager-delete";
            public const string CacheManagerImages = "ContextualViews/icons/128x128/cache-manager-images";
            public const string CacheManagerMiscellaneous = "ContextualViews/icons/128x128/cache-manager-miscellaneous";
            public const string CacheManagerSoundtracks = "ContextualViews/icons/128x128/cache-manager-soundtracks";
            /// <summary>
            /// CategoryOrVideoTypeConversion keeps the PascalCase of its file, unlike the
            /// hyphenated leaves around it, so here name and leaf are the same text.
            /// </summary>
            public const string CategoryOrVideoTypeConversion = "ContextualViews/icons/128x128/CategoryOrVideoTypeConversion";
            public const string ChangeThePicture = "ContextualViews/icons/128x128/change-the-picture";
            /// <summary>
            /// CheckEmpty and Check form an unchecked and checked pair; a caller showing a
            /// two-state box picks one of the two paths by the state it holds.
            /// </summary>
            public const string CheckEmpty = "ContextualViews/icons/128x128/check-empty";
            public const string Check = "ContextualViews/icons/128x128/check";
            public const string Children = "ContextualViews/icons/128x128/children";
            public const string ClearCache = "ContextualViews/icons/128x128/clear-cache";
            public const string CollectionStats = "ContextualViews/icons/128x128/collection-stats";
            public const string CreateCategory = "ContextualViews/icons/128x128/create-category";
            public const string CreateWithoutIdentify = "ContextualViews/icons/128x128/create-without-identify";
            public const string DeleteCategory = "ContextualViews/icons/128x128/delete-category";
            public const string DeleteFolder = "ContextualViews/icons/128x128/delete-folder";
            public const string DeleteFromGroup = "ContextualViews/icons/128x128/delete-from-group";
            public const string DeleteFromNext = "ContextualViews/icons/128x128/delete-from-next";
            public const string DeleteGroup = "ContextualViews/icons/128x128/delete-group";
            public const string DeleteSoundtrack = "ContextualViews/icons/128x128/delete-soundtrack";
            public const string DeleteTheMedia = "ContextualViews/icons/128x128/delete-the-media";
            public const string DisableModule = "ContextualViews/icons/128x128/disable-module";
            public const string DownloadSubtitles = "ContextualViews/icons/128x128/download-subtitles";
            public const string DownloadUpdate = "ContextualViews/icons/128x128/download-update";
            public const string EditCategory = "ContextualViews/icons/128x128/edit-category";
            public const string EditFolder = "ContextualViews/icons/128x128/edit-folder";
            public const string EditInfo = "ContextualViews/icons/128x128/edit-info";
            /// <summary>
            /// EditOption* run of nineteen icons, from actors to video codec, all leaves starting
            /// edit-option-; adding one means a new file in icons/128x128 and a constant named by
            /// the same rule.
            /// </summary>
            public const string EditOptionActors = "ContextualViews/icons/128x128/edit-option-actors";
            public const string EditOptionAdditionalTopBanner = "ContextualViews/icons/128x128/edit-option-additional-top-banner";
            public const string EditOptionAspectRatio = "ContextualViews/icons/128x128/edit-option-aspect-ratio";
            public const string EditOptionAudioChannels = "ContextualViews/icons/128x128/edit-option-audio-channels";
            public const string EditOptionAudioCodec = "ContextualViews/icons/128x128/edit-option-audio-codec";
            public const string EditOptionContainer = "ContextualViews/icons/128x128/edit-option-container";
            public const string EditOptionDirectors = "ContextualViews/icons/128x128/edit-option-directors";
            public const string EditOptionDuration = "ContextualViews/icons/128x128/edit-option-duration";
            public const string EditOptionFrequency = "ContextualViews/icons/128x128/edit-option-frequency";
            public const string EditOptionHdr = "ContextualViews/icons/128x128/edit-option-hdr";
            public const string EditOptionLanguages = "ContextualViews/icons/128x128/edit-option-languages";
            public const string EditOptionRating = "ContextualViews/icons/128x128/edit-option-rating";
            public const string EditOptionReleaseDate = "ContextualViews/icons/128x128/edit-option-release-date";
            public const string EditOptionResolution = "ContextualViews/icons/128x128/edit-option-resolution";
            public const string EditOptionSubtitles = "ContextualViews/icons/128x128/edit-option-subtitles";
            public const string EditOptionSynopsis = "ContextualViews/icons/128x128/edit-option-synopsis";
            public const string EditOptionTitle = "ContextualViews/icons/128x128/edit-option-title";
            public const string EditOptionTrailer = "ContextualViews/icons/128x128/edit-option-trailer";
            public const string EditOptionVideoCodec = "ContextualViews/icons/128x128/edit-option-video-codec";
            public const string EditRelatedCategories = "ContextualViews/icons/128x128/edit-related-categories";
            /// <summary>
            /// editable-choice-delete and editable-choice-move are the two action icons for
            /// editable choices; their names follow the rule exactly.
            /// </summary>
            public const string EditableChoiceDelete = "ContextualViews/icons/128x128/editable-choice-delete";
            public const string EditableChoiceMove = "ContextualViews/icons/128x128/editable-choice-move";
            public const string ForceMediaInfo = "ContextualViews/icons/128x128/force-media-info";
            public const string HelpRc = "ContextualViews/icons/128x128/help-rc";
            /// <summary>
            /// IconeAgeRating128x128 carries its size in the leaf even though the folder already
            /// says 128x128, so the size appears twice in its path.
            /// </summary>
            public const string IconeAgeRating128x128 = "ContextualViews/icons/128x128/icone-age-rating-128x128";
            public const string ImportCollection = "ContextualViews/icons/128x128/import-collection";
            public const string InstallerMode = "ContextualViews/icons/128x128/installer-mode";
            public const string Logout = "ContextualViews/icons/128x128/logout";
            public const string MoveACategory = "ContextualViews/icons/128x128/move-a-category";
            public const string MoveModule = "ContextualViews/icons/128x128/move-module";
            /// <summary>
            /// MultipleAdd and MultipleRemove are followed by four MultipleSelection* icons; the
            /// two sets are separate files even where their names suggest the same action.
            /// </summary>
            public const string MultipleAdd = "ContextualViews/icons/128x128/multiple-add";
            public const string MultipleRemove = "ContextualViews/icons/128x128/multiple-remove";
            public const string MultipleSelectionAddChildren = "ContextualViews/icons/128x128/multiple-selection-add-children";
            public const string MultipleSelectionRemoveChildren = "ContextualViews/icons/128x128/multiple-selection-remove-children";
            public const string MultipleSelectionSeenState = "ContextualViews/icons/128x128/multiple-selection-seen-state";
            public const string MultipleSelectionUnseenState = "ContextualViews/icons/128x128/multiple-selection-unseen-state";
            public const string NasStats = "ContextualViews/icons/128x128/nas-stats";
            public const string OfflineMode = "ContextualViews/icons/128x128/offline-mode";
            public const string Overscan = "ContextualViews/icons/128x128/overscan";
            public const string PlayGroup = "ContextualViews/icons/128x128/play-group";
            public const string Play = "ContextualViews/icons/128x128/play";
            public const string Remove = "ContextualViews/icons/128x128/remove";
            public const string RenameGroup = "ContextualViews/icons/128x128/rename-group";
            public const string Rescrap = "ContextualViews/icons/128x128/rescrap";
            public const string ResetCategories = "ContextualViews/icons/128x128/reset-categories";
            public const string ResetModules = "ContextualViews/icons/128x128/reset-modules";
            /// <summary>
            /// ScasError* icons, four of them, all in icons/128x128 and separate from the ScasError
            /// prefabs in the Prefabs class.
            /// </summary>
            public const string ScasErrorAutoRescrap = "ContextualViews/icons/128x128/scas-error-auto-rescrap";
            public const string ScasErrorPlay = "ContextualViews/icons/128x128/scas-error-play";
            public const string ScasErrorRescrap = "ContextualViews/icons/128x128/scas-error-rescrap";
            public const string ScasErrorScrapEmpty = "ContextualViews/icons/128x128/scas-error-scrap-empty";
            public const string Search = "ContextualViews/icons/128x128/search";
            /// <summary>
            /// Section* icons, twelve from SectionCollection to SectionVarious, every leaf starting
            /// section-; SectionFavoritescenes keeps the single lower-case word of its file.
            /// </summary>
            public const string SectionCollection = "ContextualViews/icons/128x128/section-collection";
            public const string SectionEdit = "ContextualViews/icons/128x128/section-edit";
            public const string SectionFavoritescenes = "ContextualViews/icons/128x128/section-favoritescenes";
            public const string SectionFilters = "ContextualViews/icons/128x128/section-filters";
            public const string SectionGroups = "ContextualViews/icons/128x128/section-groups";
            public const string SectionIdentify = "ContextualViews/icons/128x128/section-identify";
            public const string SectionInfo = "ContextualViews/icons/128x128/section-info";
            public const string SectionModules = "ContextualViews/icons/128x128/section-modules";
            public const string SectionMultipleOperations = "ContextualViews/icons/128x128/section-multiple-operations";
            public const string SectionPlayback = "ContextualViews/icons/128x128/section-playback";
            public const string SectionState = "ContextualViews/icons/128x128/section-state";
            public const string SectionVarious = "ContextualViews/icons/128x128/section-various";
            public const string Settings = "ContextualViews/icons/128x128/settings";
            public const string ShowSubscription = "ContextualViews/icons/128x128/show-subscription";
            public const string Sorting = "ContextualViews/icons/128x128/sorting";
            public const string StartIdentification = "ContextualViews/icons/128x128/start-identification";
            /// <summary>
            /// StateOngoing, StateSeen and StateUnseen are three state icons here; the
            /// Synopsis/SeenState folder has its own three images, OngoingSyno, SeenSyno and
            /// UnseenSyno, which are different files.
            /// </summary>
            public const string StateOngoing = "ContextualViews/icons/128x128/state-ongoing";
            public const string StateSeen = "ContextualViews/icons/128x128/state-seen";
            public const string StateUnseen = "ContextualViews/icons/128x128/state-unseen";
            public const string Trailer = "ContextualViews/icons/128x128/trailer";
            public const string VideoTestPatterns = "ContextualViews/icons/128x128/video-test-patterns";
            public const string XToIdentify = "ContextualViews/icons/128x128/x-to-identify";
            /// <summary>
            /// icons/16x16, five images. Each of the five also has a 24x24 and a 64x64 entry with
            /// the same stem, so icones-barre-haut-sorts-16x16 sits alongside
            /// icones-barre-haut-sorts-24x24 and icones-barre-haut-sorts-64x64; only the folder and
            /// suffix change.
            /// </summary>
            public const string IconesBarreHautModeEnfant16x16 = "ContextualViews/icons/16x16/icones-barre-haut-mode-enfant-16x16";
            public const string IconesBarreHautModeRestreint16x16 = "ContextualViews/icons/16x16/icones-barre-haut-mode-restreint-16x16";
            public const string IconesBarreHautSorts16x16 = "ContextualViews/icons/16x16/icones-barre-haut-sorts-16x16";
            public const string IconesBarreHautStatistiques16x16 = "ContextualViews/icons/16x16/icones-barre-haut-statistiques-16x16";
            public const string IconesBarreHautXAIdentifier16x16 = "ContextualViews/icons/16x16/icones-barre-haut-x-a-identifier-16x16";
            /// <summary>
            /// icons/24x24, from IconesBarreChangeServer24x24 to IconesBarreHautXAIdentifier24x24.
            /// The first one's leaf lacks the word haut that the rest carry, so a path built from
            /// the haut pattern would not reach it.
            /// </summary>
            public const string IconesBarreChangeServer24x24 = "ContextualViews/icons/24x24/icones-barre-change-server-24x24";
            public const string IconesBarreHautAdd24x24 = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24";
            public const string IconesBarreHautAnalyser24x24 = "ContextualViews/icons/24x24/icones-barre-haut-analyser-24x24";
            public const string IconesBarreHautBack24x24 = "ContextualViews/icons/24x24/icones-barre-haut-back-24x24";
            public const string IconesBarreHautCaseCochee24x24 = "ContextualViews/icons/24x24/icones-barre-haut-case-cochee-24x24";
            public const string IconesBarreHautCaseNonCochee24x24 = "ContextualViews/icons/24x24/icones-barre-haut-case-non-cochee-24x24";
            public const string IconesBarreHautChangeUser24x24 = "ContextualViews/icons/24x24/icones-barre-haut-change-user-24x24";
            public const string IconesBarreHautChangerBibliotheque24x24 = "ContextualViews/icons/24x24/icones-barre-haut-changer-bibliotheque-24x24";
            public const string IconesBarreHautChangerImage24x24 = "ContextualViews/icons/24x24/icones-barre-haut-changer-image-24x24";
            public const string IconesBarreHautCopy24x24 = "ContextualViews/icons/24x24/icones-barre-haut-copy-24x24";
            public const string IconesBarreHautCustomVideos24x24 = "ContextualViews/icons/24x24/icones-barre-haut-custom-videos-24x24";
            public const string IconesBarreHautCut24x24 = "ContextualViews/icons/24x24/icones-barre-haut-cut-24x24";
            public const string IconesBarreHautDelete24x24 = "ContextualViews/icons/24x24/icones-barre-haut-delete-24x24";
            /// <summary>
            /// Delete2 shows how digits merge: icones-barre-haut-delete2-24x24 becomes
            /// IconesBarreHautDelete224x24, and Vu2 and Vu3 below follow the same pattern, so the 2
            /// or 3 is part of the icon name, not the size.
            /// </summary>
            public const string IconesBarreHautDelete224x24 = "ContextualViews/icons/24x24/icones-barre-haut-delete2-24x24";
            public const string IconesBarreHautDisconnect24x24 = "ContextualViews/icons/24x24/icones-barre-haut-disconnect-24x24";
            public const string IconesBarreHautDownload24x24 = "ContextualViews/icons/24x24/icones-barre-haut-download-24x24";
            public const string IconesBarreHautDune24x24 = "ContextualViews/icons/24x24/icones-barre-haut-dune-24x24";
            public const string IconesBarreHautEdit24x24 = "ContextualViews/icons/24x24/icones-barre-haut-edit-24x24";
            public const string IconesBarreHautFilters24x24 = "ContextualViews/icons/24x24/icones-barre-haut-filters-24x24";
            public const string IconesBarreHautFullscreen24x24 = "ContextualViews/icons/24x24/icones-barre-haut-fullscreen-24x24";
            public const string IconesBarreHautGroup24x24 = "ContextualViews/icons/24x24/icones-barre-haut-group-24x24";
            public const string IconesBarreHautHome24x24 = "ContextualViews/icons/24x24/icones-barre-haut-home-24x24";
            public const string IconesBarreHautIdentifierDeNouveau24x24 = "ContextualViews/icons/24x24/icones-barre-haut-identifier-de-nouveau-24x24";
            public const string IconesBarreHautInfos24x24 = "ContextualViews/icons/24x24/icones-barre-haut-infos-24x24";
            public const string IconesBarreHautLogout24x24 = "ContextualViews/icons/24x24/icones-barre-haut-logout-24x24";
            public const string IconesBarreHautLoupe24x24 = "ContextualViews/icons/24x24/icones-barre-haut-loupe-24x24";
            public const string IconesBarreHautModeEnfant24x24 = "ContextualViews/icons/24x24/icones-barre-haut-mode-enfant-24x24";
            public const string IconesBarreHautModeRestreint24x24 = "ContextualViews/icons/24x24/icones-barre-haut-mode-restreint-24x24";
            public const string IconesBarreHautNewFolder24x24 = "ContextualViews/icons/24x24/icones-barre-haut-new-folder-24x24";
            public const string IconesBarreHautOffline24x24 = "ContextualViews/icons/24x24/icones-barre-haut-offline-24x24";
            public const string IconesBarreHautPaste24x24 = "ContextualViews/icons/24x24/icones-barre-haut-paste-24x24";
            /// <summary>
            /// Refresh, like CustomVideos and Fullscreen above, has a 24x24 entry and no 64x64
            /// entry in this class, so code moving from a 24x24 constant to its 64x64 twin has
            /// nothing to land on for these three.
            /// </summary>
            public const string IconesBarreHautPlay24x24 = "ContextualViews/icons/24x24/icones-barre-haut-play-24x24";
            public const string IconesBarreHautRefresh24x24 = "ContextualViews/icons/24x24/icones-barre-haut-refresh-24x24";
            public const string IconesBarreHautRemote24x24 = "ContextualViews/icons/24x24/icones-barre-haut-remote-24x24";
            public const string IconesBarreHautRename24x24 = "ContextualViews/icons/24x24/icones-barre-haut-rename-24x24";
            public const string IconesBarreHautRvolutionMarket24x24 = "ContextualViews/icons/24x24/icones-barre-haut-valvatro-market-24x24";
            public const string IconesBarreHautSelect24x24 = "ContextualViews/icons/24x24/icones-barre-haut-select-24x24";
            public const string IconesBarreHautSelectAll24x24 = "ContextualViews/icons/24x24/icones-barre-haut-select-all-24x24";
            public const string IconesBarreHautSettings24x24 = "ContextualViews/icons/24x24/icones-barre-haut-settings-24x24";
            public const string IconesBarreHautSorts24x24 = "ContextualViews/icons/24x24/icones-barre-haut-sorts-24x24";
            public const string IconesBarreHautStatistiques24x24 = "ContextualViews/icons/24x24/icones-barre-haut-statistiques-24x24";
            public const string IconesBarreHautVu24x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu-24x24";
            public const string IconesBarreHautVu224x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu2-24x24";
            public const string IconesBarreHautVu324x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu3-24x24";
            public const string IconesBarreHautXAIdentifier24x24 = "ContextualViews/icons/24x24/icones-barre-haut-x-a-identifier-24x24";
            /// <summary>
            /// icons/256x256, six images for accounts, collections and server selection; like the
            /// 128x128 folder, these leaves drop the size suffix.
            /// </summary>
            public const string AccountLogout = "ContextualViews/icons/256x256/account-logout";
            public const string AccountSelect = "ContextualViews/icons/256x256/account-select";
            public const string ChangeCollection = "ContextualViews/icons/256x256/change-collection";
            public const string DeleteCollection = "ContextualViews/icons/256x256/delete-collection";
            public const string RenameCollection = "ContextualViews/icons/256x256/rename-collection";
            public const string ServerSelect = "ContextualViews/icons/256x256/server-select";
            /// <summary>
            /// icons/64x64 repeats the 24x24 stems, with the same first entry lacking haut, and
            /// ends with IconesChoixPostersFanartsFleche64x64, which has no twin in another size
            /// folder of this class.
            /// </summary>
            public const string IconesBarreChangeServer64x64 = "ContextualViews/icons/64x64/icones-barre-change-server-64x64";
            public const string IconesBarreHautAdd64x64 = "ContextualViews/icons/64x64/icones-barre-haut-add-64x64";
            public const string IconesBarreHautAnalyser64x64 = "ContextualViews/icons/64x64/icones-barre-haut-analyser-64x64";
            public const string IconesBarreHautBack64x64 = "ContextualViews/icons/64x64/icones-barre-haut-back-64x64";
            public const string IconesBarreHautCaseCochee64x64 = "ContextualViews/icons/64x64/icones-barre-haut-case-cochee-64x64";
            public const string IconesBarreHautCaseNonCochee64x64 = "ContextualViews/icons/64x64/icones-barre-haut-case-non-cochee-64x64";
            public const string IconesBarreHautChangeUser64x64 = "ContextualViews/icons/64x64/icones-barre-haut-change-user-64x64";
            public const string IconesBarreHautChangerBibliotheque64x64 = "ContextualViews/icons/64x64/icones-barre-haut-changer-bibliotheque-64x64";
            public const string IconesBarreHautChangerImage64x64 = "ContextualViews/icons/64x64/icones-barre-haut-changer-image-64x64";
            public const string IconesBarreHautCopy64x64 = "ContextualViews/icons/64x64/icones-barre-haut-copy-64x64";
            public const string IconesBarreHautCut64x64 = "ContextualViews/icons/64x64/icones-barre-haut-cut-64x64";
            public const string IconesBarreHautDelete64x64 = "ContextualViews/icons/64x64/icones-barre-haut-delete-64x64";
            public const string IconesBarreHautDelete264x64 = "ContextualViews/icons/64x64/icones-barre-haut-delete2-64x64";
            public const string IconesBarreHautDisconnect64x64 = "ContextualViews/icons/64x64/icones-barre-haut-disconnect-64x64";
            public const string IconesBarreHautDownload64x64 = "ContextualViews/icons/64x64/icones-barre-haut-download-64x64";
            public const string IconesBarreHautDune64x64 = "ContextualViews/icons/64x64/icones-barre-haut-dune-64x64";
            public const string IconesBarreHautEdit64x64 = "ContextualViews/icons/64x64/icones-barre-haut-edit-64x64";
            public const string IconesBarreHautFilters64x64 = "ContextualViews/icons/64x64/icones-barre-haut-filters-64x64";
            public const string IconesBarreHautGroup64x64 = "ContextualViews/icons/64x64/icones-barre-haut-group-64x64";
            public const string IconesBarreHautHome64x64 = "ContextualViews/icons/64x64/icones-barre-haut-home-64x64";
            public const string IconesBarreHautIdentifierDeNouveau64x64 = "ContextualViews/icons/64x64/icones-barre-haut-identifier-de-nouveau-64x64";
            public const string IconesBarreHautInfos64x64 = "ContextualViews/icons/64x64/icones-barre-haut-infos-64x64";
            public const string IconesBarreHautLogout64x64 = "ContextualViews/icons/64x64/icones-barre-haut-logout-64x64";
            public const string IconesBarreHautLoupe64x64 = "ContextualViews/icons/64x64/icones-barre-haut-loupe-64x64";
            public const string IconesBarreHautModeEnfant64x64 = "ContextualViews/icons/64x64/icones-barre-haut-mode-enfant-64x64";
            public const string IconesBarreHautModeRestreint64x64 = "ContextualViews/icons/64x64/icones-barre-haut-mode-restreint-64x64";
            public const string IconesBarreHautNewFolder64x64 = "ContextualViews/icons/64x64/icones-barre-haut-new-folder-64x64";
            public const string IconesBarreHautOffline64x64 = "ContextualViews/icons/64x64/icones-barre-haut-offline-64x64";
            public const string IconesBarreHautPaste64x64 = "ContextualViews/icons/64x64/icones-barre-haut-paste-64x64";
            public const string IconesBarreHautPlay64x64 = "ContextualViews/icons/64x64/icones-barre-haut-play-64x64";
            public const string IconesBarreHautRemote64x64 = "ContextualViews/icons/64x64/icones-barre-haut-remote-64x64";
            public const string IconesBarreHautRename64x64 = "ContextualViews/icons/64x64/icones-barre-haut-rename-64x64";
            public const string IconesBarreHautRvolutionMarket64x64 = "ContextualViews/icons/64x64/icones-barre-haut-valvatro-market-64x64";
            public const string IconesBarreHautSelect64x64 = "ContextualViews/icons/64x64/icones-barre-haut-select-64x64";
            public const string IconesBarreHautSelectAll64x64 = "ContextualViews/icons/64x64/icones-barre-haut-select-all-64x64";
            public const string IconesBarreHautSettings64x64 = "ContextualViews/icons/64x64/icones-barre-haut-settings-64x64";
            public const string IconesBarreHautSorts64x64 = "ContextualViews/icons/64x64/icones-barre-haut-sorts-64x64";
            public const string IconesBarreHautStatistiques64x64 = "ContextualViews/icons/64x64/icones-barre-haut-statistiques-64x64";
            public const string IconesBarreHautVu64x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu-64x64";
            public const string IconesBarreHautVu264x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu2-64x64";
            public const string IconesBarreHautVu364x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu3-64x64";
            public const string IconesBarreHautXAIdentifier64x64 = "ContextualViews/icons/64x64/icones-barre-haut-x-a-identifier-64x64";
            public const string IconesChoixPostersFanartsFleche64x64 = "ContextualViews/icons/64x64/icones-choix-posters-fanarts-fleche-64x64";
            /// <summary>
            /// icons/96x96, a mixed folder. Fullscreen_128x128, IconForward128x128,
            /// IconLoading128x128 and IconRewind128x128 carry 128x128 in name and leaf while
            /// sitting in the 96x96 folder, so the folder segment, not the suffix, tells where each
            /// file is.
            /// </summary>
            public const string Add = "ContextualViews/icons/96x96/add";
            public const string Fullscreen_128x128 = "ContextualViews/icons/96x96/fullscreen_128x128";
            public const string IconForward128x128 = "ContextualViews/icons/96x96/icon-forward-128x128";
            public const string IconLoading128x128 = "ContextualViews/icons/96x96/icon-loading-128x128";
            public const string IconPause96x96 = "ContextualViews/icons/96x96/icon-pause-96x96";
            public const string IconPlay96x96 = "ContextualViews/icons/96x96/icon-play-96x96";
            public const string IconRewind128x128 = "ContextualViews/icons/96x96/icon-rewind-128x128";
            public const string IconSettings96x96 = "ContextualViews/icons/96x96/icon-settings-96x96";
            public const string IconVolume96x96 = "ContextualViews/icons/96x96/icon-volume-96x96";
            /// <summary>
            /// IconesBarreChangeServer96x96 and, three lines below,
            /// IconesBarreHautChangeServer96x96 are two different leaves in the same folder, one
            /// without haut and one with it; each constant reaches only its own file.
            /// </summary>
            public const string IconesBarreChangeServer96x96 = "ContextualViews/icons/96x96/icones-barre-change-server-96x96";
            public const string IconesBarreCroix = "ContextualViews/icons/96x96/icones-barre-croix";
            public const string IconesBarreHautBack96x96 = "ContextualViews/icons/96x96/icones-barre-haut-back-96x96";
            public const string IconesBarreHautChangeServer96x96 = "ContextualViews/icons/96x96/icones-barre-haut-change-server-96x96";
            public const string IconesBarreHautChangeUser96x96 = "ContextualViews/icons/96x96/icones-barre-haut-change-user-96x96";
            public const string IconesBarreHautDisconnect96x96 = "ContextualViews/icons/96x96/icones-barre-haut-disconnect-96x96";
            public const string IconesBarreHautFilters96x96 = "ContextualViews/icons/96x96/icones-barre-haut-filters-96x96";
            public const string IconesBarreHautGroup96x96 = "ContextualViews/icons/96x96/icones-barre-haut-group-96x96";
            public const string IconesBarreHautHome96x96 = "ContextualViews/icons/96x96/icones-barre-haut-home-96x96";
            public const string IconesBarreHautInfos96x96 = "ContextualViews/icons/96x96/icones-barre-haut-infos-96x96";
            /// <summary>
            /// IconesBarreHautLanguage96x96 has no entry in any other size folder of this class.
            /// </summary>
            public const string IconesBarreHautLanguage96x96 = "ContextualViews/icons/96x96/icones-barre-haut-language-96x96";
            public const string ScenesFavoritesDelete = "ContextualViews/icons/96x96/scenes-favorites-delete";
            /// <summary>
            /// ScenesFavorites* images, seven in all counting ScenesFavoritesDelete above, all in
            /// icons/96x96 and separate from the Fs* images under FavouriteScene/Icons.
            /// </summary>
            public const string ScenesFavoritesNew = "ContextualViews/icons/96x96/scenes-favorites-new";
            public const string ScenesFavoritesOwn = "ContextualViews/icons/96x96/scenes-favorites-own";
            public const string ScenesFavoritesPlay = "ContextualViews/icons/96x96/scenes-favorites-play";
            public const string ScenesFavoritesRefresh = "ContextualViews/icons/96x96/scenes-favorites-refresh";
            public const string ScenesFavoritesRename = "ContextualViews/icons/96x96/scenes-favorites-rename";
            public const string ScenesFavorites = "ContextualViews/icons/96x96/scenes-favorites";
            public const string TopMovieCover = "ContextualViews/icons/96x96/top-movie-cover";
            public const string Tri = "ContextualViews/icons/96x96/tri";
            ////From ContextualViews/icons/CacheManager
            public const string AnimatedBackgroundsIcon = "ContextualViews/icons/CacheManager/AnimatedBackgroundsIcon";
            /// <summary>
            /// icons/CacheManager folder, five images named *Icon, starting with
            /// AnimatedBackgroundsIcon; these leaves are PascalCase and match their constant names
            /// exactly.
            /// </summary>
            public const string DeleteIcon = "ContextualViews/icons/CacheManager/DeleteIcon";
            public const string ImagesIcon = "ContextualViews/icons/CacheManager/ImagesIcon";
            public const string OtherIcon = "ContextualViews/icons/CacheManager/OtherIcon";
            public const string SoundtracksIcon = "ContextualViews/icons/CacheManager/SoundtracksIcon";
            ////From ContextualViews/icons/Settings
            public const string BoutonCompte = "ContextualViews/icons/Settings/bouton-compte";
            /// <summary>
            /// icons/Settings folder: five Bouton* images with French leaves starting with
            /// BoutonCompte, then ButtonList256x256 with its size in the leaf, then four Settings*
            /// images.
            /// </summary>
            public const string BoutonDossiers = "ContextualViews/icons/Settings/bouton-dossiers";
            public const string BoutonIdentifications = "ContextualViews/icons/Settings/bouton-identifications";
            public const string BoutonOutils = "ContextualViews/icons/Settings/bouton-outils";
            public const string BoutonPartage = "ContextualViews/icons/Settings/bouton-partage";
            public const string ButtonList256x256 = "ContextualViews/icons/Settings/button-list-256x256";
            public const string SettingsAdvanced = "ContextualViews/icons/Settings/settings-advanced";
            public const string SettingsGeneral = "ContextualViews/icons/Settings/settings-general";
            public const string SettingsIdentification = "ContextualViews/icons/Settings/settings-identification";
            public const string SettingsUser = "ContextualViews/icons/Settings/settings-user";
            ////From ContextualViews/icons/Technologies
            public const string IconServicestack = "ContextualViews/icons/Technologies/icon-servicestack";
            /// <summary>
            /// icons/Technologies folder, three logo images starting with IconServicestack; the
            /// last leaf, tmdbLogo, is camelCase and becomes TmdbLogo.
            /// </summary>
            public const string LogoYoutube = "ContextualViews/icons/Technologies/logo-youtube";
            public const string TmdbLogo = "ContextualViews/icons/Technologies/tmdbLogo";
            ////From ContextualViews/PopupWindows/Buttons
            public const string ButtonSelected = "ContextualViews/PopupWindows/Buttons/button-selected";
            /// <summary>
            /// PopupWindows/Buttons folder: a selected and an unselected button image. The outline
            /// button images in the Buttons/Outline sub-folder are listed at the end of this class.
            /// </summary>
            public const string ButtonUnselected = "ContextualViews/PopupWindows/Buttons/button-unselected";
            ////From ContextualViews/Synopsis/AudioCodecs
            public const string AacEld = "ContextualViews/Synopsis/AudioCodecs/aac-eld";
            /// <summary>
            /// Synopsis/AudioCodecs folder, thirty-six images starting with AacEld. Names mostly
            /// keep the underscores of the leaves and drop hyphens: pcm-24_96 becomes Pcm24_96,
            /// he-aac-v2 becomes HeAacV2 and xhe-aac becomes XheAac.
            /// </summary>
            public const string AacLc = "ContextualViews/Synopsis/AudioCodecs/aac-lc";
            public const string AacLd = "ContextualViews/Synopsis/AudioCodecs/aac-ld";
            public const string AacPlus = "ContextualViews/Synopsis/AudioCodecs/aac-plus";
            public const string Aac = "ContextualViews/Synopsis/AudioCodecs/aac";
            public const string Auro_3D = "ContextualViews/Synopsis/AudioCodecs/auro_3D";
            public const string Dolby_atmos = "ContextualViews/Synopsis/AudioCodecs/dolby_atmos";
            public const string Dolby_digital = "ContextualViews/Synopsis/AudioCodecs/dolby_digital";
            public const string Dolby_digital_ex = "ContextualViews/Synopsis/AudioCodecs/dolby_digital_ex";
            public const string Dolby_digital_plus = "ContextualViews/Synopsis/AudioCodecs/dolby_digital_plus";
            public const string Dolby_surround = "ContextualViews/Synopsis/AudioCodecs/dolby_surround";
            public const string Dolby_truehd = "ContextualViews/Synopsis/AudioCodecs/dolby_truehd";
            public const string Dts24_96 = "ContextualViews/Synopsis/AudioCodecs/dts-24_96";
            public const string Dts = "ContextualViews/Synopsis/AudioCodecs/dts";
            public const string Dtsx = "ContextualViews/Synopsis/AudioCodecs/dtsx";
            public const string Dts_es24_96 = "ContextualViews/Synopsis/AudioCodecs/dts_es-24_96";
            public const string Dts_es = "ContextualViews/Synopsis/AudioCodecs/dts_es";
            public const string Dts_es_discrete = "ContextualViews/Synopsis/AudioCodecs/dts_es_discrete";
            public const string Dts_es_matrix = "ContextualViews/Synopsis/AudioCodecs/dts_es_matrix";
            public const string Dts_express = "ContextualViews/Synopsis/AudioCodecs/dts_express";
            public const string Dts_hd_hra = "ContextualViews/Synopsis/AudioCodecs/dts_hd_hra";
            public const string Dts_hd_ma = "ContextualViews/Synopsis/AudioCodecs/dts_hd_ma";
            public const string Flac = "ContextualViews/Synopsis/AudioCodecs/flac";
            public const string HeAacV2 = "ContextualViews/Synopsis/AudioCodecs/he-aac-v2";
            public const string HeAac = "ContextualViews/Synopsis/AudioCodecs/he-aac";
            public const string LogoMpegH = "ContextualViews/Synopsis/AudioCodecs/logo-mpeg-h";
            public const string MonkeyAudioApe = "ContextualViews/Synopsis/AudioCodecs/monkey-audio-ape";
            public const string Mp3 = "ContextualViews/Synopsis/AudioCodecs/mp3";
            public const string MpegPlus = "ContextualViews/Synopsis/AudioCodecs/mpeg-plus";
            public const string Mpeg = "ContextualViews/Synopsis/AudioCodecs/mpeg";
            public const string OggVorbis = "ContextualViews/Synopsis/AudioCodecs/ogg-vorbis";
            public const string Opus = "ContextualViews/Synopsis/AudioCodecs/opus";
            public const string Pcm24_96 = "ContextualViews/Synopsis/AudioCodecs/pcm-24_96";
            public const string Pcm = "ContextualViews/Synopsis/AudioCodecs/pcm";
            public const string Wma = "ContextualViews/Synopsis/AudioCodecs/wma";
            public const string XheAac = "ContextualViews/Synopsis/AudioCodecs/xhe-aac";
            ////From ContextualViews/Synopsis/Définition
            public const string Hd = "ContextualViews/Synopsis/Definition/hd";
            /// <summary>
            /// Synopsis/Definition folder, three images for sd, hd and uhd, starting with Hd; the
            /// leaves are single lower-case words.
            /// </summary>
            public const string Sd = "ContextualViews/Synopsis/Definition/sd";
            public const string Uhd = "ContextualViews/Synopsis/Definition/uhd";
            ////From ContextualViews/Synopsis/HDR
            public const string Dv = "ContextualViews/Synopsis/HDR/dv";
            /// <summary>
            /// Synopsis/HDR folder, six images starting with Dv. The leaf hdr10Plus keeps its inner
            /// capital, which the name Hdr10Plus repeats.
            /// </summary>
            public const string Hdr = "ContextualViews/Synopsis/HDR/hdr";
            public const string Hdr10 = "ContextualViews/Synopsis/HDR/hdr10";
            public const string Hdr10Plus = "ContextualViews/Synopsis/HDR/hdr10Plus";
            public const string Hlg = "ContextualViews/Synopsis/HDR/hlg";
            public const string Sdr = "ContextualViews/Synopsis/HDR/sdr";
            ////From ContextualViews/Synopsis/SeenState
            public const string OngoingSyno = "ContextualViews/Synopsis/SeenState/ongoingSyno";
            /// <summary>
            /// Synopsis/SeenState folder, three images starting with OngoingSyno; every leaf here
            /// ends in Syno.
            /// </summary>
            public const string SeenSyno = "ContextualViews/Synopsis/SeenState/seenSyno";
            public const string UnseenSyno = "ContextualViews/Synopsis/SeenState/unseenSyno";

            //ContextualViews/PopupWindows/Buttons/Outline
            public const string BackgroundLettresAlphabet = "ContextualViews/PopupWindows/Buttons/Outline/background-lettres-alphabet";
            /// <summary>
            /// PopupWindows/Buttons/Outline images, the same folder as the two outline prefabs in
            /// the Prefabs class, starting with BackgroundLettresAlphabet; most come as selected,
            /// unselected, clicked or disabled states of a button.
            /// </summary>
            public const string BackgroundModule = "ContextualViews/PopupWindows/Buttons/Outline/background-module";
            public const string OutlineButtonClicked = "ContextualViews/PopupWindows/Buttons/Outline/outline-button-clicked";
            public const string OutlineButtonDisabled = "ContextualViews/PopupWindows/Buttons/Outline/outline-button-disabled";
            public const string OutlineButtonSelected = "ContextualViews/PopupWindows/Buttons/Outline/outline-button-selected";
            public const string OutlineButtonTransparentSelected = "ContextualViews/PopupWindows/Buttons/Outline/outline-button-transparent-selected";
            public const string OutlineCircleSelectorEmpty = "ContextualViews/PopupWindows/Buttons/Outline/outline-circle-selector-empty";
            public const string OutlineCircleSelectorFull = "ContextualViews/PopupWindows/Buttons/Outline/outline-circle-selector-full";
            /// <summary>
            /// Dropdown and input field each have a selected and an unselected image. The input
            /// field leaves keep a capital I, outline-Inputfield-button-selected, which the names
            /// turn into OutlineInputfieldButtonSelected.
            /// </summary>
            public const string OutlineDropdownButtonSelected = "ContextualViews/PopupWindows/Buttons/Outline/outline-dropdown-button-selected";
            public const string OutlineDropdownButtonUnselected = "ContextualViews/PopupWindows/Buttons/Outline/outline-dropdown-button-unselected";
            public const string OutlineInputfieldButtonSelected = "ContextualViews/PopupWindows/Buttons/Outline/outline-Inputfield-button-selected";
            public const string OutlineInputfieldButtonUnselected = "ContextualViews/PopupWindows/Buttons/Outline/outline-Inputfield-button-unselected";
            /// <summary>
            /// OutlineToggleButtonSelected is the last entry of this class; like every other entry
            /// it is a plain path, and no code here holds state for the toggle.
            /// </summary>
            public const string OutlineToggleButtonSelected = "ContextualViews/PopupWindows/Buttons/Outline/outline-toggle-button-selected";

        }
    }
}
