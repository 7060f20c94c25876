/*
 * Drives one module tile in the modules bar: its icon, translated name and colour state, a click
 * action, and its look while modules are being reordered. A Refresh places the tile in the bar's
 * view content and picks a colour in this order: focused, then last-clicked module, then
 * unfocused. Start subscribes to the module order manager's move events, which switch every tile
 * into a moving-mode state, and OnDestroy unsubscribes. From then on Update wobbles and dims the
 * tiles that are not being moved until the move ends. Select unstacks menus back to home before
 * running the module's action, except for Wake, which toggles the crossbar over the topmost menu.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
public class ScrollListElementModules : AbstractScrollListElementComponent<ModulesElement, ModulesComponent>, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Transform Content;
    public GameObject IconBackground;
    public Image Icon;
    [SerializeField]
    private Text _moduleName;
    /// <summary>
    /// _lockClick is cleared by EnterAnim and set by ExitAnim, and while it is set SelectCouroutine
    /// ignores clicks. _focused decides whether Refresh applies the focused colours.
    /// </summary>
    private ModulesComponent _parent;
    private bool _lockClick;
    private Vector2 _savedPosition;
    private MenuBarContextHolder _context;

    /// <summary>
    /// SpeedValueMovingModule and MaxAngle drive the wobble of non-moving tiles in
    /// UpdateWhenNotSelected. MaxAngle is the full swing in degrees.
    /// </summary>
    public float DownScale = 0.85f;
    public float SpeedValueMovingModule = 26;

    public float SpeedValueMovingArrows = 0.5f;
    public float LengthValueMovingArrows = 0.1f;

    public float MaxAngle = 5;

    private ModuleElementFeedbackState _feedbackState;

    private bool _focused;
    #region Mono

    /// <summary>
    /// Awake runs as soon as the object is created, so _context is already available for a Refresh
    /// made before Start.
    /// </summary>
    void Awake()
    {
        _context = GetComponent<MenuBarContextHolder>();
    }

    private void Start()
    {
        _context = GetComponent<MenuBarContextHolder>();
        // set the feedback state..
        _feedbackState = ModuleElementFeedbackState.Normal;

        // item is hidden for UI visual purposes
        GetComponent<CanvasGroup>().alpha = 0;

        // save module position
        _savedPosition = GetComponent<RectTransform>().anchoredPosition;

        // play enter animation
        EnterAnim();
        // subscribe to the module order feedback called when movig modules
        ModulesComponent.Instance.ModuleOrderManagerComponent.OnMoveModule += AddFeedbackForMovingMode;
        // Every tile subscribes to both events, so every tile reacts to any module move, not only
        // the tile being moved. OnDestroy removes these handlers.
        ModulesComponent.Instance.ModuleOrderManagerComponent.OnMoveModuleEnded += SetFeedbackToNormal;
        ApplyThemeProperties();
    }

    private void ApplyThemeProperties()
    {
        IconBackground.GetComponent<Image>().sprite = RvolutionVideoThemeManager.GetModuleIconBackgroundSprite();
    }

    /// <summary>
    /// Undoes moving mode: full opacity, Normal state, button and navigation re-enabled, and the
    /// wobble rotation reset to zero.
    /// </summary>
    private void SetFeedbackToNormal()
    {
        // on released button set the graphical feedback to normal..
        GetComponent<CanvasGroup>().alpha = 1;
        _feedbackState = ModuleElementFeedbackState.Normal;
        SetNavigationStatus(true);

        Content.localEulerAngles = Vector3.zero;
    }

    private void Update()
    {
        // Only the two moving-mode states animate each frame. In Normal state the tile is left as
        // its focus handlers set it.
        switch (_feedbackState)
        {
            case ModuleElementFeedbackState.MovingModeAndSelected:
                UpdateWhenSelected();
                break;
            case ModuleElementFeedbackState.MovingModeButNotSelected:
                UpdateWhenNotSelected();
                break;
            default:
                break;
        }
    }

    private void UpdateWhenSelected()
    {
        // The tile being moved stays fully opaque.
        Mathf.PingPong(Time.time * SpeedValueMovingArrows, LengthValueMovingArrows);

        GetComponent<CanvasGroup>().alpha = 1;
    }

    private void UpdateWhenNotSelected()
    {
        // PingPong runs between 0 and MaxAngle, and subtracting half of MaxAngle centres it. With
        // MaxAngle 5, the z rotation swings between -2.5 and 2.5 degrees at a rate scaled by
        // SpeedValueMovingModule.
        float z = Mathf.PingPong(Time.time * SpeedValueMovingModule, MaxAngle);
        Content.localEulerAngles = new Vector3(0, 0, (-MaxAngle / 2) + z);
        GetComponent<CanvasGroup>().alpha = 0.5F;
    }

    /// <summary>
    /// Navigation is turned off on every tile during a move. The reference comparison marks only
    /// the moved tile as selected, and all others become wobbling, half-transparent tiles.
    /// </summary>
    private void AddFeedbackForMovingMode(ScrollListElementModules moduleElement)
    {
        // selected to be moved..
        SetNavigationStatus(false);
        if (moduleElement != this)
        {
            _feedbackState = ModuleElementFeedbackState.MovingModeButNotSelected;
        }
        else
        {
            // this one is moving...
            _feedbackState = ModuleElementFeedbackState.MovingModeAndSelected;
        }
    }

    /// <summary>
    /// Disables both the UI Button and DynamicNavigation together, so moving mode blocks clicks as
    /// well as directional navigation.
    /// </summary>
    private void SetNavigationStatus(bool enabled)
    {
        GetComponent<UnityEngine.UI.Button>().enabled = enabled;
        GetComponent<DynamicNavigation>().enabled = enabled;
    }

    public override void Focused()
    {
        // Focus changes are ignored while any move is in progress, so the moving-mode look is not
        // overwritten.
        if (_feedbackState != ModuleElementFeedbackState.Normal) { return; }
        ApplyFocusedColor();
        _moduleName.enabled = true;
    }
    #endregion
    /// <summary>
    /// Order matters: the grid parent is set before RecalculateSize, and the name is filled in
    /// before the icon checks. With no model image, the icon is made transparent and the method
    /// returns early, leaving the colours and the object name unchanged.
    /// </summary>
    public override void Refresh()
    {

        _parent = ScrollListParent.DataContext;
        _context.Source = this.Model.Module;
        var gridElement = this.GetComponent<GridElement>();

        gridElement.Parent = ScrollListParent.DataContext.ViewContent;
        RecalculateSize();



        _moduleName.text = LocalizationComponent.TranslateText(this.Model.Module.Text).ToUpperInvariant();

        if (Model.Image == null)
        {
            Icon.color = new Color(1, 1, 1, 0);
            return;
        }
        else
        {
            Icon.sprite = Model.Image;
        }

        // Colour priority is focused, then the module last clicked (stored by id on
        // ModulesComponent), then plain unfocused.
        if (_focused == true)
        {
            ApplyFocusedColor();
        }
        else
        {
            if (ModulesComponent.Instance.LastModuleClicked == Model.Module.Id)
            {
                ApplyCurrentActiveElementColor();
            }
            else
            {
                ApplyUnfocusedColor();
            }
        }

        // refreshes name
        gameObject.name = "Module " + _moduleName.text;
    }

    private void ApplyFocusedColor()
    {
        IconBackground.GetComponent<Image>().color = Color.white;
        Icon.color = Color.black;
        IconBackground.GetComponent<CanvasGroup>().alpha = 1;
    }

    private void ApplyUnfocusedColor()
    {
        Icon.color = Color.white;
        IconBackground.GetComponent<CanvasGroup>().alpha = 0;
    }

    /// <summary>
    /// The dark grey background with a white icon marks the module whose action ran last, so it
    /// stays distinct when not focused.
    /// </summary>
    private void ApplyCurrentActiveElementColor()
    {
        IconBackground.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
        Icon.color = Color.white;
        IconBackground.GetComponent<CanvasGroup>().alpha = 1;
    }

    public void RecalculateSize()
    {
        this.GetComponent<GridElement>().Recalculate();
    }

    /// <summary>
    /// Does nothing during moving mode. Otherwise it restores the last-clicked or unfocused colours
    /// and resets the icon material's _Factor to 0. The module name stays visible only for the
    /// last-clicked module.
    /// </summary>
    public override void Unfocused()
    {
        if (_feedbackState != ModuleElementFeedbackState.Normal) { return; }
        _focused = false;
        if (ModulesComponent.Instance.LastModuleClicked == Model.Module.Id)
        {
            ApplyCurrentActiveElementColor();
        }
        else
        {
            ApplyUnfocusedColor();
        }
        Icon.material.SetFloat("_Factor", 0);
        if (ModulesComponent.Instance.LastModuleClicked == Model.Module.Id)
        {
            return;
        }
        _moduleName.enabled = false;
    }

    #region Click

    private void EnterAnim()
    {
        GetComponent<CanvasGroup>().alpha = 1;
        _lockClick = false;
    }

    private void ExitAnim()
    {
        GetComponent<CanvasGroup>().alpha = 0;
        _lockClick = true;
    }

    public void Select()
    {
        StartCoroutine(SelectCouroutine());
    }

    /// <summary>
    /// Clicks are dropped while modules are being reordered or while _lockClick is set. Every
    /// action except Wake first waits for the menu stack to unwind to home, so the new menu opens
    /// from home.
    /// </summary>
    private IEnumerator SelectCouroutine()
    {
        // ignore action and blow off to module moving ... 
        if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode())
        {
            yield break;
        }

        // if we are currently animating, ignore the clic
        if (_lockClick)
            yield break;

        // Unload menu
        if (Model.Module.Action != ModuleActionType.Wake)
        {
            yield return MenuManagerComponent.Instance.UnStackMenuUntilHome();
        }

        // if there is a menu id associated..
        switch (Model.Module.Action)
        {
            // show the associated menu..
            case ModuleActionType.Show:
                ShowMenu(Model.Module.Id, MenuType.Standard);
                break;
            case ModuleActionType.Sub:
                ShowMenu(Model.Module.Id, MenuType.Sub);
                break;
            // go to home..
            case ModuleActionType.Home:
                MenuManagerComponent.Instance.GoToHomeMenu();
                break;
            // show the quick search..
            case ModuleActionType.Search:
                // The quick search is started with an empty query.
                RvolutionController.Instance.SearchCoroutine("");
                break;
            case ModuleActionType.Wake:
                // Wake does not unstack menus. It toggles the crossbar using the context holder of
                // the last menu in the manager's list.
                CrossBarComponent.Instance.Toogle(MenuManagerComponent.Instance.Menus.LastOrDefault().GetComponent<MenuBarContextHolder>());
                break;
        }

        // Wake is excluded here, so toggling the crossbar never changes which module is shown as
        // last clicked.
        if (Model.Module.Action != ModuleActionType.Wake)
        {
            ModulesComponent.Instance.LastModuleClicked = Model.Module.Id;
        }
    }
    #endregion

    #region Menu




    /// <summary>
    /// The coroutine is started on RootController, so it is tied to the root object's lifetime
    /// rather than to this tile's.
    /// </summary>
    public void ShowMenu(Guid menuId, MenuType menuType)
    {
        RootController.Instance.StartCoroutine(ShowMenuCoroutine(menuId, menuType));
    }

    public IEnumerator ShowMenuCoroutine(Guid menuId, MenuType menuType)
    {
        // If the menu manager is busy, this waits until it reports Ready and then one more frame
        // before loading. The load itself is run through DoShowMediaCoroutine, again on
        // RootController.
        if (MenuManagerComponent.Instance.ControllerState != ControllerState.Ready)
        {
            yield return new WaitUntil(() => MenuManagerComponent.Instance.ControllerState == ControllerState.Ready);
            yield return null;
        }

        IEnumerator loader = MenuManagerComponent.Instance.LoadMenuById(menuId, menuType);
        RootController.Instance.StartCoroutine(MenuManagerComponent.Instance.DoShowMediaCoroutine(loader));
    }
    #endregion

    #region feedback handling

    /// <summary>
    /// Sets the state directly, without touching navigation, opacity or rotation the way the move
    /// event handlers do.
    /// </summary>
    public void SetFeedbackState(ModuleElementFeedbackState targetState)
    {
        _feedbackState = targetState;
    }
    #endregion

    private void OnDestroy()
    {
        // The singleton or its order manager may already be gone when the tile is destroyed, so
        // unsubscribing is skipped in that case.
        if (ModulesComponent.Instance == null || ModulesComponent.Instance.ModuleOrderManagerComponent == null) { return; }
        ModulesComponent.Instance.ModuleOrderManagerComponent.OnMoveModule -= AddFeedbackForMovingMode;
        ModulesComponent.Instance.ModuleOrderManagerComponent.OnMoveModuleEnded -= SetFeedbackToNormal;
    }

    /// <summary>
    /// Outside moving mode, hovering selects this tile in the parent list.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode() == false)
        {
            ScrollListParent.SelectElementAtIndex(Index);
        }
        else
        {
            ManageOnEnterWhileMovingModuleEnabled();
        }
    }

    /// <summary>
    /// While the crossbar is visible, leaving the tile keeps the current selection. Selection is
    /// also kept while modules are being moved.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (CrossBarComponent.Instance.IsVisible)
        {
            return;
        }
        if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode() == false)
        {
            ScrollListParent.UnselectAnyElement();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ManageOnEnterWhileMovingModuleEnabled();
    }

    private void ManageOnEnterWhileMovingModuleEnabled()
    {
        if (ModulesComponent.Instance.ModuleOrderManagerComponent.MovingModuleMode() == true)
        {
            return;
        }
    }
}
}

/// <summary>
/// Normal lets focus handlers run. The two moving-mode states are read by Update to pick the
/// moved-tile or wobbling-tile look.
/// </summary>
public enum ModuleElementFeedbackState
{
    Normal,
    MovingModeAndSelected,
    MovingModeButNotSelected
}
