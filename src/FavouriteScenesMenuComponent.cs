/*
 * Shows a movie's favourite scenes in three horizontal scrolls: the viewer's named (personal)
 * scenes, unnamed community scenes reduced to one best-rated representative per 600-second window,
 * and the other community scenes of the window that starts at the first representative. InitValues
 * must run first, because the server request reads _button.Id; InitMenuCoroutine then sets up the
 * scrolls and fetches the scenes, and InitButtons flattens them into MenuModel.Buttons. Each
 * refresh rebuilds all three scrolls from MenuModel.Buttons, splitting them only on whether Text
 * is blank. The create, associate, rename and delete coroutines edit those buttons, store the
 * scene to select in _nextIdToSelect and ask for a refresh, which ends in RefocusElement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Containers;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using Button = Rvolution.Api.Common.Button;
using Media = Rvolution.Api.Common.Media;

public class FavouriteScenesMenuComponent : BaseMenuComponent
{
    public ScrollListFavouriteScenes PersonalFavouriteSceneScroll;
    public ScrollListFavouriteScenes CommunityFavouriteSceneScroll;
    public ScrollListFavouriteScenes VariantsFavouriteSceneScroll;
    /// <summary>
    /// Timeline is declared here but not read anywhere in this class.
    /// </summary>
    public Assets.Scripts.Components.Menu.FavouriteScenes.FavouriteScenesTimelineComponent Timeline;

    private Button _button;
    public Media Media;
    private string _movieHash;
    private const float TRANSITION_DURATION = 0.3f;
    private bool _isMoving;

    [SerializeField] private TriggerSelectableComponent _entranceMenuTrigger;
    [SerializeField] private GameObject _menuContainer;
    [SerializeField] private GameObject _personalFavouriteScenePrefab;
    [SerializeField] private GameObject _communityFavouriteScenePrefab;
    [SerializeField] private GameObject _variantFavouriteScenePrefab;

    /// <summary>
    /// Copied from the menu settings' ZoomSelected during InitMenuCoroutine.
    /// </summary>
    public float ElementsZoomFactor;

    /// <summary>
    /// Decides whether the menu enters and leaves by sliding through Show and Hide, or through
    /// normal focus in and out.
    /// </summary>
    private bool _isPreviousMenuASynopsis;

    public override bool CanOrderButtons { get { return false; } }

    public override bool CanFilterButtons { get { return false; } }

    public override bool IsSortBarAllowed()
    {
        return false;
    }

    public override bool DestroyOnFadeOut { get { return false; } }

    public override bool HasATransparentBackground { get { return false; } }

    private event System.Action<bool> OnApplicationPauseEvent;
    
    public override Button GetCurrentlySelectedButton()
    {
        // Only the personal scroll is consulted, so a highlighted community or variant scene gives
        // null here.
        return PersonalFavouriteSceneScroll.SelectedItem?.Model;
    }

    public override void SetActive(bool value)
    {
        _menuContainer.SetActive(value);
    }

    protected override Selectable GetEntranceSelectable()
    {
        return _entranceMenuTrigger.Selectable;
    }

    protected override StageComponent[] GetMenuStages()
    {
        return new StageComponent[0];
    }

    protected override IEnumerator InitMenuCoroutine()
    {
        PersonalFavouriteSceneScroll.Init(_personalFavouriteScenePrefab, this);
        CommunityFavouriteSceneScroll.Init(_communityFavouriteScenePrefab, this);
        VariantsFavouriteSceneScroll.Init(_variantFavouriteScenePrefab, this);

        ElementsZoomFactor = _menuSettings.ZoomSelected;

        OnApplicationPauseEvent += OnPause;
        ApplyScrollPaddingValues();
        
        _isPreviousMenuASynopsis = MenuManagerComponent.Instance.IsPreviousMenuASynopsis();
        
        // Set aside 1080 units down, the menu stays off screen until Show slides it back up by the
        // same distance.
        if (_isPreviousMenuASynopsis)
        {
            // Previous menu  is Synopsis so fadeIn will not called by the life cycle one alpha will be 1 by default. To avoid this the menu will start out the scene
            transform.position += Vector3.down * 1080;
        }
        else
        {
            // Without a synopsis before it, the menu registers and takes focus at once, and is
            // destroyed once it loses focus.
            MenuManagerComponent.Instance.Menus.Add(this);
            View.DestroyOnFocusOut = true;
            View.FocusIn();
        }

        // Set in both branches because OnFadeInCoroutine does nothing, so no fade ever raises the
        // alpha.
        GetComponent<CanvasGroup>().alpha = 1;
        yield return OnMenuRequestFromServer();
    }

    private void ApplyScrollPaddingValues()
    {
        var gridPersonnal = PersonalFavouriteSceneScroll.GetComponent<GridElement>();
        // All three scrolls use the same unit, the calculated grid width divided by
        // RelativeSize.x. With 1920 and 12 the unit is 160, so the personal padding is (int)(0.3 ×
        // 160) = 48 and its spacing is 160.
        PersonalFavouriteSceneScroll.PaddingInPixel.left = PersonalFavouriteSceneScroll.PaddingInPixel.right =
            (int)(TRANSITION_DURATION * gridPersonnal.GetCalculatedSize().x / gridPersonnal.RelativeSize.x);
        PersonalFavouriteSceneScroll.SpacingInPixel = (int)(gridPersonnal.GetCalculatedSize().x / gridPersonnal.RelativeSize.x);

        var gridCommunity = CommunityFavouriteSceneScroll.GetComponent<GridElement>();
        // Community padding is a quarter unit, 40 with the example unit of 160, and its spacing is
        // a full unit.
        CommunityFavouriteSceneScroll.PaddingInPixel.left = CommunityFavouriteSceneScroll.PaddingInPixel.right =
            (int)(0.25f * gridCommunity.GetCalculatedSize().x / gridCommunity.RelativeSize.x);
        CommunityFavouriteSceneScroll.SpacingInPixel = (int)(gridCommunity.GetCalculatedSize().x / gridCommunity.RelativeSize.x);

        var gridVariants = VariantsFavouriteSceneScroll.GetComponent<GridElement>();
        VariantsFavouriteSceneScroll.PaddingInPixel.left = VariantsFavouriteSceneScroll.PaddingInPixel.right =
            (int)(0.25f * gridVariants.GetCalculatedSize().x / gridVariants.RelativeSize.x);
        // Variants spacing is half a unit, 80 with the example. The integer division runs after
        // the cast.
        VariantsFavouriteSceneScroll.SpacingInPixel = (int)(gridVariants.GetCalculatedSize().x / gridVariants.RelativeSize.x) / 2;
    }

    /// <summary>
    /// -1 means no scene was asked for, so RefocusElement falls back to the first element.
    /// </summary>
    private int _nextIdToSelect = -1;

    /// <summary>
    /// If we want to refocus an element because we change the number of element in the menu
    /// </summary>
    private void RefocusElement()
    {
        // The wanted scene is looked up only among personal scenes. A deleted or still-unnamed
        // scene is not found, so selection falls to the first personal scene, or to the first
        // community scene if the personal list is empty.
        var index = PersonalFavouriteSceneScroll.GetModels().FindIndex(k => k.SceneID == _nextIdToSelect);
        if (index != -1)
        {
            PersonalFavouriteSceneScroll.SelectElementAtIndex(index, true, false);
        }
        else
        {
            if (PersonalFavouriteSceneScroll.GetModels().Any())
            {
                PersonalFavouriteSceneScroll.SelectFirstElement();
            }
            else
            {
                CommunityFavouriteSceneScroll.SelectFirstElement();
            }
        }
    }

    protected override IEnumerator OnFadeInCoroutine()
    {
        yield break;
    }

    protected override IEnumerator OnFadeOutCoroutine()
    {
        // When the menu was opened over a synopsis, fading out slides it down out of view rather
        // than only dropping focus.
        if (_isPreviousMenuASynopsis)
        {
            yield return Hide();
        }
        else
        {
            View.FocusOut();
        }
    }

    public IEnumerator Show()
    {
        if (!IsReady) yield break;
        using (new MenuProcess(this))
        {
            // The menu slides in first and only then is added to the menu list and focused. Both
            // steps are skipped if IsReady is false.
            yield return Move(Vector3.up);
            MenuManagerComponent.Instance.Menus.Add(this);
            View.FocusIn();
        }
    }

    public IEnumerator Hide()
    {
        if (!IsReady) yield break;
        using (new MenuProcess(this))
        {
            yield return Move(Vector3.down);
            View.FocusOut();
        }
    }

    private IEnumerator Move(Vector3 direction)
    {
        float timer = 0;
        var origin = transform.position;
        // The 1080-unit offset matches the one applied in InitMenuCoroutine, so Hide and Show undo
        // each other.
        var destination = origin + direction * 1080;

        while (timer < TRANSITION_DURATION)
        {
            timer += Time.deltaTime;
            yield return null;
            // The position is set after the yield, using the timer already advanced. On the last
            // pass timer / 0.3 is at least 1, and Vector3.Lerp clamps it to 1, so the menu ends
            // exactly on its destination.
            transform.position = Vector3.Lerp(origin, destination, timer / TRANSITION_DURATION);
        }
    }

    protected override IEnumerator OnMenuRequestFromServer()
    {
        GetFavouriteScenesResult result = null;
        yield return RvolutionCloudClient.GetFavouriteScenes(_button.Id, _res => result = _res);
        
        // A null result leaves MenuModel.Buttons and _movieHash as they were.
        if (result == null)
        {
            yield break;
        }

        InitButtons(result.PersonalFavouriteScenes, result.CommunityFavouriteScenes);
        // The hash is later needed to attach a name to a community scene in
        // AssociateFavouriteSceneCoroutine.
        _movieHash = result.MovieHash;
    }

    protected override IEnumerator OnRefreshButtonCoroutine(Button btn)
    {
        yield break;
    }

    protected override IEnumerator OnRefreshMenuCoroutine()
    {
        var favouriteSceneButtons = MenuModel.Buttons.Cast<FavouriteSceneButton>().ToArray();
        RefreshPersonalFavouriteScenes(favouriteSceneButtons);
        // Returns the earliest representative, or null when there are no community scenes. In that
        // case the variants scroll keeps its previous content.
        var community = RefreshCommunityFavouriteScenes(favouriteSceneButtons);

        RefocusElement();

        if (community == null) yield break;
        RefreshVariantFavouriteScenes(community.VariantGroupStartTimer);
    }

    private void OnApplicationPause(bool isPause)
    {
        // Unity calls OnApplicationPause with true on pause and false on resume; the flag is
        // passed on to OnPause through the event set up in InitMenuCoroutine.
        OnApplicationPauseEvent?.Invoke(isPause);
    }

    public IEnumerator InitValues(Button movieButton)
    {
        _button = movieButton;
        yield return InitMedia();
    }

    private IEnumerator InitMedia()
    {
        // The media is fetched once. If the call gives null or a code other than Success, Media
        // stays null.
        if (Media == null)
        {
            MediaResult media = null;
            yield return VelmeLin.GetMedia(_button.Id, result => media = result);
            if (media != null && media.ErrorCode == ErrorCode.Success)
            {
                Media = media.MediaInfo;
            }
        }
    }

    private void InitButtons(FavouriteSceneContainer[] personalFavouriteScenes,
        FavouriteSceneContainer[] communityFavouriteScenes)
    {
        // Only when both arrays are null does the menu get an empty button list. A single null
        // array counts as empty.
        if (personalFavouriteScenes == null && communityFavouriteScenes == null)
        {
            MenuModel.Buttons = new Button[0];
            return;
        }

        // Community buttons get a null Text and personal buttons get the scene name, and later
        // code tells the two groups apart only by this. A personal scene with a blank name is
        // therefore listed as community.
        var scenes = (communityFavouriteScenes ?? new FavouriteSceneContainer[0]).Select(scene => new FavouriteSceneButton
        {
            SceneID = scene.ID,
            Type = ButtonType.MovieFavouriteScene,
            Icon = scene.ThumbnailHash,
            Text = null,
            Rating100 = scene.Rating,
            Duration = _button.Duration,
            StartTimerInSeconds = scene.StartTimer,
            EndTimerInSeconds = scene.EndTimer,
            DurationInSeconds = scene.DurationInSeconds,
            VariantGroupStartTimer = -1
        }).ToList();
        scenes.AddRange((personalFavouriteScenes ?? new FavouriteSceneContainer[0]).Select(scene => new FavouriteSceneButton
        {
            SceneID = scene.ID,
            Type = ButtonType.MovieFavouriteScene,
            Icon = scene.ThumbnailHash,
            Text = scene.Name,
            Rating100 = scene.Rating,
            Duration = _button.Duration,
            StartTimerInSeconds = scene.StartTimer,
            EndTimerInSeconds = scene.EndTimer,
            DurationInSeconds = scene.DurationInSeconds,
            VariantGroupStartTimer = -1
        }));

        // Community buttons come first in the array, then personal ones. The refresh methods
        // re-sort by start time, so this order does not show on screen.
        MenuModel.Buttons = scenes.ToArray();
    }

    private void RefreshPersonalFavouriteScenes(FavouriteSceneButton[] favouriteSceneButtons)
    {
        // Named scenes are sorted by start time, earliest first.
        var personalScenes = favouriteSceneButtons.Where(k => !string.IsNullOrWhiteSpace(k.Text))
            .OrderBy(k => k.StartTimerInSeconds).ToArray();

        PersonalFavouriteSceneScroll.Replace(personalScenes);
    }

    private FavouriteSceneButton RefreshCommunityFavouriteScenes(FavouriteSceneButton[] favouriteSceneButtons)
    {
        var communityScenes = favouriteSceneButtons.Where(k => string.IsNullOrWhiteSpace(k.Text))
            .OrderBy(k => k.StartTimerInSeconds).ToList();

        var selectedVariants = new List<FavouriteSceneButton>();
        // Each call removes at least the first remaining scene, since its own start time is always
        // inside its window, so the loop always ends.
        while (communityScenes.Any())
        {
            selectedVariants.Add(GetNextSelectedVariant(communityScenes));
        }

        CommunityFavouriteSceneScroll.Replace(selectedVariants.ToArray());

        return selectedVariants.FirstOrDefault();
    }

    public void RefreshVariantFavouriteScenes(int startTimer)
    {
        // Only community scenes whose VariantGroupStartTimer is still -1 are kept, which leaves
        // out the group representatives. The window is half-open: with startTimer 600 it takes
        // starts from 600 to 1199, highest Rating100 first.
        var variantScenes = MenuModel.Buttons.Cast<FavouriteSceneButton>()
            .Where(k => string.IsNullOrWhiteSpace(k.Text) // Community favourite Scenes
                        && k.VariantGroupStartTimer == -1 &&
                        k.StartTimerInSeconds >= startTimer &&
                        k.StartTimerInSeconds < startTimer + VARIANTS_GROUP_SIZE_IN_SECONDS)
            .OrderByDescending(k => k.Rating100).ToArray();

        VariantsFavouriteSceneScroll.Replace(variantScenes);
    }

    private FavouriteSceneButton GetNextSelectedVariant(List<FavouriteSceneButton> communityScenes)
    {
        var firstSceneOfGroup = communityScenes.First();

        // The list is sorted by start time, so the scenes inside the window form a prefix. With
        // starts 0, 100, 650, 700 and 1300, the first call takes 0 and 100, the next takes 650 and
        // 700, and the last takes 1300 alone.
        var variants = communityScenes
            .Where(k => k.StartTimerInSeconds < firstSceneOfGroup.StartTimerInSeconds + VARIANTS_GROUP_SIZE_IN_SECONDS)
            .ToArray();

        // Removing a prefix of the same length is only correct because of the ascending sort done
        // in RefreshCommunityFavouriteScenes.
        communityScenes.RemoveRange(0, variants.Length);

        // OrderByDescending is stable, so when ratings tie the earliest scene in the window wins.
        var representative = variants.OrderByDescending(k => k.Rating100).First();

        // The window start is stored on the representative so that selecting it can show that
        // window's variants. It also keeps the representative out of the variants filter.
        representative.VariantGroupStartTimer = firstSceneOfGroup.StartTimerInSeconds;
        return representative;
    }

    public IEnumerator CreateFavouriteSceneCoroutine()
    {
        yield return ShowTutorialIfNeeded();

        // If a recording is already in progress, the tutorial is still shown but nothing new is
        // recorded.
        if (_favouriteSceneHelper.IsRecording) yield break;

        yield return _favouriteSceneHelper.StartRecordingFavouriteScene(Media);

        yield return _favouriteSceneHelper.WaitEndOfRecording();

        var newScene = _favouriteSceneHelper.GetNewFavouriteScene();
        if (newScene == null)
        {
            NotificatorComponent.Instance.Show("Notifications.CreateFavouriteSceneError", NotificationType.Error);
            yield break;
        }

        // Recordings shorter than 10 seconds are turned down with a notification before any
        // thumbnail is taken.
        if (newScene.DurationInSeconds < 10)
        {
            NotificatorComponent.Instance.Show("Notifications.FavouriteSceneTooShort", NotificationType.Error);
            yield break;
        }
        
        byte[] thumbnailBytes = null;

        yield return TakeFavouriteSceneThumbnail(newScene, k => thumbnailBytes = k);

        if (thumbnailBytes == null) yield break;
        
        yield return AskFavouriteSceneName(thumbnailBytes, k => newScene.Name = k);

        // AskFavouriteSceneName puts in a default name when the input is blank, so Name stays
        // blank only if the popup closes without its confirm callback, or cannot be created.
        if (string.IsNullOrWhiteSpace(newScene.Name)) yield break;

        var thumbnail = System.Convert.ToBase64String(thumbnailBytes);

        if (thumbnail == null) yield break;

        CreateFavouriteSceneResult result = null;
        yield return RvolutionCloudClient.CreateFavouriteScene(newScene, thumbnail, r => result = r);

        if (result == null || result.ErrorCode != ErrorCode.Success) yield break;

        var buttons = MenuModel.Buttons.Cast<FavouriteSceneButton>().ToList();

        // The server may answer with the id of a scene already in the list, for example an unnamed
        // community scene. In that case that button is named and turned into a personal scene, and
        // no new one is added.
        var target = buttons.Where(k => k.SceneID == result.FavouriteSceneId).FirstOrDefault();
        
        if (target == null)
        {
            target = new FavouriteSceneButton
            {
                SceneID = result.FavouriteSceneId,
                Type = ButtonType.MovieFavouriteScene,
                Icon = result.ThumbnailHash,
                Text = newScene.Name,
                Rating100 = newScene.Rating,
                StartTimerInSeconds = newScene.StartTimer,
                EndTimerInSeconds = newScene.EndTimer,
                DurationInSeconds = newScene.EndTimer - newScene.StartTimer,
                Duration = newScene.MovieDuration
            };

            // The new button is appended to MenuModel.Buttons, so the next refresh sees it. The
            // personal scroll is also refilled right away.
            buttons.Add(target);
            MenuModel.Buttons = buttons.ToArray();
            RefreshPersonalFavouriteScenes(buttons.ToArray());
        }
        else
        {
            target.Text = newScene.Name;
            // Putting the button back to -1 drops its role as a community representative.
            target.VariantGroupStartTimer = -1;
        }

        // Set before the refresh so that RefocusElement selects the new or newly named scene.
        _nextIdToSelect = target.SceneID;
        yield return AskToRefreshMenuCoroutine();
    }

    private FavouriteSceneHelper _favouriteSceneHelper = new FavouriteSceneHelper();

    private void OnPause(bool isPause)
    {
        _favouriteSceneHelper.IsPlaying = isPause;
        // On resume, a recording still in progress is ended in its own coroutine, without waiting
        // for it here.
        if (!isPause && _favouriteSceneHelper.IsRecording)
        {
            StartCoroutine(_favouriteSceneHelper.EndRecordingFavouriteScene());
        }
    }

    private IEnumerator ShowTutorialIfNeeded()
    {
        WizardComponent wizardComponent = null;

        yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<WizardComponent>("ContextualViews/Helpers/Wizard", result => wizardComponent = result);
        
        // If the wizard popup cannot be created, the tutorial is skipped and recording goes ahead.
        if (wizardComponent == null)
        {
            yield break;
        }

        yield return wizardComponent.Show(WizardEnum.FavoriteScenes);
    }

    private IEnumerator TakeFavouriteSceneThumbnail(FavouriteSceneContainer newScene, System.Action<byte[]> thumbnailBytes)
    {
        LoadingOverlayComponent overlay = null;
        yield return Prefabs.Instance.InstanciatePopupComponentWithGrid<LoadingOverlayComponent>(
            "ContextualViews/PopupWindows/LoadingOverlay", r => overlay = r);
        overlay.Disclaimer.text = LocalizationComponent.TranslateText("FavouriteScene.WaitingMessage");

        newScene.ItemId = this.Media.Id;
        var thumbnailTime = newScene.StartTimer;
        // Find the relevent thumbnail time. If the duration is too short, take the first thumbnail
        if (newScene.DurationInSeconds > 20)
        {
            // Only take on the first thirds
            thumbnailTime = (int) (newScene.StartTimer + 0.33 * (newScene.EndTimer - newScene.StartTimer));
        }

        // The thumbnail capture runs as a separate coroutine. The wait below returns the bytes
        // through the callback, and the overlay is removed afterwards.
        StartCoroutine(_favouriteSceneHelper.TakeFavouriteSceneThumbnail(thumbnailTime, Media));

        yield return _favouriteSceneHelper.WaitEndOfThumbnailCreation(thumbnailBytes);

        overlay?.Destroy();
    }

    private IEnumerator AskFavouriteSceneName(byte[] thumbnailBytes, System.Action<string> onResult, string sceneName = null)
    {
        FavouriteSceneNameChoicePopupComponent favouriteSceneNameChoicePopupComponent = null;

        yield return StartCoroutine(
            Prefabs.Instance.InstanciatePopupComponentWithGrid<FavouriteSceneNameChoicePopupComponent>(
                "ContextualViews/PopupWindows/OutlinedFavouriteSceneNameChoicePopup",
                result => favouriteSceneNameChoicePopupComponent = result));

        if (favouriteSceneNameChoicePopupComponent == null)
            yield break;

        // The confirm callback turns a blank input into the translated default name and trims any
        // other input. sceneName prefills the field when renaming.
        favouriteSceneNameChoicePopupComponent.Init("FavouriteScene.NameChoicePopupTitle",
            "FavouriteScene.DefaultName", thumbnailBytes, () =>
            {
                if (string.IsNullOrWhiteSpace(favouriteSceneNameChoicePopupComponent.Input.text))
                {
                    onResult?.Invoke(LocalizationComponent.TranslateText("FavouriteScene.DefaultName"));
                    return;
                }
                onResult?.Invoke(favouriteSceneNameChoicePopupComponent.Input.text.Trim());
            }, sceneName);
        yield return favouriteSceneNameChoicePopupComponent.WaitForClose();
    }
    
    /// <summary>
    /// Associates a name to a scene that is not named yet
    /// </summary>
    public IEnumerator AssociateFavouriteSceneCoroutine(FavouriteSceneButton sceneButton)
    {
        // Only unnamed community scenes can be given a name. Named ones are left as they are.
        if (!string.IsNullOrWhiteSpace(sceneButton.Text)) yield break;

        var fsHelper = new FavouriteSceneHelper();
        
        byte[] thumbnailBytes = null;
        
        yield return fsHelper.GetThumbnailCoroutine(sceneButton.Icon, k => thumbnailBytes = k);
        
        var sceneName = "";
        yield return AskFavouriteSceneName(thumbnailBytes, k => sceneName = k);

        // The default-name fallback leaves this blank only when the popup closed without
        // confirming, and then the server is not called.
        if (string.IsNullOrWhiteSpace(sceneName)) yield break;

        AssociateFavouriteSceneResult result = null;
        yield return RvolutionCloudClient.AssociateFavouriteScene(_movieHash, sceneButton.SceneID, sceneName,
            k => result = k);

        if (result == null || result.ErrorCode != ErrorCode.Success) yield break;

        // The button is changed in place. The refresh that follows moves it from the community
        // lists to the personal list, since Text is no longer blank.
        sceneButton.Text = sceneName;
        sceneButton.VariantGroupStartTimer = -1;
        
        _nextIdToSelect = sceneButton.SceneID;
        yield return AskToRefreshMenuCoroutine();
    }

    public IEnumerator DeleteFavouriteSceneCoroutine(FavouriteSceneButton sceneButton)
    {
        // Only named personal scenes can be deleted.
        if (string.IsNullOrWhiteSpace(sceneButton.Text)) yield break;


        DeleteFavouriteSceneResult result = null;
        yield return RvolutionCloudClient.DeleteFavouriteScene(sceneButton.SceneID, k => result = k);

        if (result == null || result.ErrorCode != ErrorCode.Success) yield break;

        // Text is cleared as well as the button being removed from MenuModel.Buttons. The button
        // passed in therefore reads as unnamed to any code that still holds it.
        sceneButton.Text = null;

        // The id is no longer in the list after removal, so RefocusElement falls back to the first
        // personal scene, or to the first community scene.
        _nextIdToSelect = sceneButton.SceneID;

        var list = MenuModel.Buttons.ToList();
        list.Remove(sceneButton);
        MenuModel.Buttons = list.ToArray();
        yield return AskToRefreshMenuCoroutine();
    }

    public IEnumerator PlayFavouriteScene(FavouriteSceneButton sceneButton)
    {
        var fsHelper = new FavouriteSceneHelper();
        // Playback covers exactly the button's stored start and end times, using the Media loaded
        // by InitValues.
        yield return fsHelper.StartPlayingFavouriteScene(Media, sceneButton.StartTimerInSeconds,
            sceneButton.EndTimerInSeconds);
    }


    protected override IEnumerator OnActionBeforeFadeOutCoroutine()
    {
        yield break;
    }

    public IEnumerator RenameFavouriteSceneCoroutine(FavouriteSceneButton sceneButton)
    {
        // The null-conditional check makes a null button leave at once, just like an unnamed one.
        if (string.IsNullOrWhiteSpace(sceneButton?.Text)) yield break;

        var fsHelper = new FavouriteSceneHelper();
        
        byte[] thumbnailBytes = null;
        
        yield return fsHelper.GetThumbnailCoroutine(sceneButton.Icon, k => thumbnailBytes = k);
        
        var sceneName = "";
        // The current name is passed in so the popup opens with it already filled.
        yield return AskFavouriteSceneName(thumbnailBytes, k => sceneName = k, sceneButton.Text);

        if (string.IsNullOrWhiteSpace(sceneName)) yield break;

        RenameFavouriteSceneResult result = null;
        yield return RvolutionCloudClient.RenameFavouriteScene(sceneButton.SceneID, sceneName,
            k => result = k);

        if (result == null || result.ErrorCode != ErrorCode.Success) yield break;

        // Only Text changes, so after the refresh the scene stays in the personal scroll,
        // re-sorted by start time.
        sceneButton.Text = sceneName;

        _nextIdToSelect = sceneButton.SceneID;
        
        yield return AskToRefreshMenuCoroutine();
    }

    public override bool SimulateClickOnButton(System.Guid buttonId)
    {
        // Returns true without acting on buttonId.
        return true;
    }

    /// <summary>
    /// Community scenes whose start times fall within 600 seconds of a group's first scene form one
    /// variant group.
    /// </summary>
    private const int VARIANTS_GROUP_SIZE_IN_SECONDS = 600;
}
