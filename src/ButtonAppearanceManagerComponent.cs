/*
 * Lets the user switch four poster display options on or off while a preview shows the result.
 * Init copies four stored settings into the toggles and shows or hides the matching preview
 * images. RefreshPosterImages mirrors later toggle changes onto those images. SaveAndRefresh
 * writes the toggles back, saves the settings and refreshes the open menus only when a value
 * changed. Cancel saves in the same way and then destroys the panel.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAppearanceManagerComponent : MonoBehaviour
{
    /// <summary>
    /// Each toggle pairs with one boolean in RvolutionBusiness.Instance.Settings and with the
    /// preview images of the same name below.
    /// </summary>
    [SerializeField]
    private OutlinedButtonToggleComponent _topBannerToggleComponent;
    [SerializeField]
    private OutlinedButtonToggleComponent _allowedToChildrenToggleComponent;
    [SerializeField]
    private OutlinedButtonToggleComponent _groupToggleComponent;
    [SerializeField]
    private OutlinedButtonToggleComponent _seenStateToggleComponent;

    // Posters refresh's images
    [SerializeField]
    private Image _topBannerImage;
    [SerializeField]
    private Image _topBannerReflectionImage;
    [SerializeField]
    private Image _allowedToChildrenImage;
    [SerializeField]
    private Image _groupImage;
    [SerializeField]
    private Image _seenStateImage;

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        // The top banner setting drives two images, the banner and its reflection.
        InitToggleComponent(_topBannerToggleComponent, new Image[] { _topBannerImage, _topBannerReflectionImage }, RvolutionBusiness.Instance.Settings.HeaderOnMovie);
        InitToggleComponent(_allowedToChildrenToggleComponent, new Image[] { _allowedToChildrenImage }, RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible);
        InitToggleComponent(_groupToggleComponent, new Image[] { _groupImage }, RvolutionBusiness.Instance.Settings.IsGroupIconVisible);
        InitToggleComponent(_seenStateToggleComponent, new Image[] { _seenStateImage }, RvolutionBusiness.Instance.Settings.ShowSeenState);
        // Puts initial focus on the top banner toggle.
        _topBannerToggleComponent.GetComponent<CustomButton>().Select();
    }

    /// <summary>
    /// Sets each image's active state, then the toggle, to the same value so the preview and the
    /// toggle agree; an empty array only sets the toggle.
    /// </summary>
    public void InitToggleComponent(OutlinedButtonToggleComponent component, Image[] images, bool toggleValue)
    {
        foreach (Image image in images)
        {
            image.gameObject.SetActive(toggleValue);
        }

        component.SetValue(toggleValue);
    }

    // Is not called drirectly. Useful for unity events
    public void RefreshPosterImages()
    {
        _topBannerImage.gameObject.SetActive(_topBannerToggleComponent.GetValue());
        _topBannerReflectionImage.gameObject.SetActive(_topBannerToggleComponent.GetValue());

        _allowedToChildrenImage.gameObject.SetActive(_allowedToChildrenToggleComponent.GetValue());
        _groupImage.gameObject.SetActive(_groupToggleComponent.GetValue());
        _seenStateImage.gameObject.SetActive(_seenStateToggleComponent.GetValue());
    }

    // Called by external event
    public void SaveAndRefresh()
    {
        // Computed before the settings are overwritten, because afterwards each setting equals its
        // toggle and this would always be false.
        bool isNeedToRefreshMenus = IsNeedToRefreshMenus();

        RvolutionBusiness.Instance.Settings.HeaderOnMovie = _topBannerToggleComponent.GetValue();
        RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible = _allowedToChildrenToggleComponent.GetValue();
        RvolutionBusiness.Instance.Settings.IsGroupIconVisible = _groupToggleComponent.GetValue();
        RvolutionBusiness.Instance.Settings.ShowSeenState = _seenStateToggleComponent.GetValue();

        RvolutionController.Instance.SaveSettings(false);

        if (isNeedToRefreshMenus)
        {
            // Started on the controller rather than on this component: Cancel destroys this
            // GameObject right after saving, and Unity stops coroutines owned by a destroyed
            // object.
            RvolutionController.Instance.StartCoroutine(MenuManagerComponent.Instance.RefreshActiveMenus());
        }
    }

    public void Cancel()
    {
        SaveAndRefresh();
        Destroy(this.gameObject);
    }

    private bool IsNeedToRefreshMenus()
    {
        // The first difference returns true; for example, a stored HeaderOnMovie of false with the
        // banner toggle on returns at once without checking the rest.
        if (RvolutionBusiness.Instance.Settings.HeaderOnMovie != _topBannerToggleComponent.GetValue())
        {
            return true;
        }
        if (RvolutionBusiness.Instance.Settings.IsAllowedToChildrenIconVisible != _allowedToChildrenToggleComponent.GetValue())
        {
            return true;
        }
        if (RvolutionBusiness.Instance.Settings.IsGroupIconVisible != _groupToggleComponent.GetValue())
        {
            return true;
        }
        if (RvolutionBusiness.Instance.Settings.ShowSeenState != _seenStateToggleComponent.GetValue())
        {
            return true;
        }

        return false;
    }
}
