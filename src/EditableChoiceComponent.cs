/*
 * One row in a scrolling list of text choices. It shows the choice's text with edit, move and
 * delete buttons that forward to the controller read from the parent
 * EditableChoicesScrollComponent. Option buttons appear only on the focused row outside moving
 * mode. During a move they are hidden, the whole line is selectable, and the moving row is tinted
 * with _movingColor.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditableChoiceComponent : AbstractScrollListElementComponent<EditableChoiceModel, EditableChoicesComponent>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Color _movingColor;

    [SerializeField]
    private Text _labelText;
    [SerializeField]
    private Image _labelSelector;

    [SerializeField]
    private CustomButton _editButton;
    [SerializeField]
    private CustomButton _moveButton;
    [SerializeField]
    private CustomButton _deleteButton;
    [SerializeField]
    public CanvasGroup Options;

    [SerializeField]
    private CustomButton _lineSelectable;

    private bool _isFirstInit = true;
    private bool _isPointerOver;

    private EditableChoicesComponent _controller;

    public override void Refresh()
    {
        // The controller is refreshed here, so the click handlers and IsMovingMode rely on Refresh
        // having run.
        _controller = ((EditableChoicesScrollComponent)ScrollListParent).Controller;
        _labelText.text = Model.Text;

        InitButtons();
    }

    public void UpdateMovingMode()
    {
        _moveButton.GetComponent<OutlinedSimpleLogoComponent>().Deselect();
        InitButtons();
    }

    private void InitButtons()
    {
        Options.gameObject.SetActive(!IsMovingMode());

        // Until the first focus change clears _isFirstInit, this branch attaches the four
        // selection handlers; afterwards it only shows the line selectable in moving mode.
        if (_isFirstInit)
        {
            _lineSelectable.OnSelected += SelectSubButton("EditMedia.MoveTip");
            _editButton.OnSelected += SelectSubButton("EditMedia.EditEntry");
            _moveButton.OnSelected += SelectSubButton("EditMedia.MoveEntry");
            _deleteButton.OnSelected += SelectSubButton("EditMedia.DeleteEntry");
        }
        else
        {
            _lineSelectable.gameObject.SetActive(IsMovingMode());
        }
    }

    public override void Focused()
    {
        UpdateGraphicalElements(true);
    }

    public override void Unfocused()
    {
        UpdateGraphicalElements(false);
    }

    private void UpdateGraphicalElements(bool isFocused)
    {
        // Sets the line selectable's visibility on the first focus change, because the first
        // InitButtons pass skipped it.
        if (_isFirstInit)
        {
            _isFirstInit = false;
            _lineSelectable.gameObject.SetActive(IsMovingMode());
        }

        // Options start hidden so the early return below, for the moving row, keeps them hidden.
        Options.alpha = 0;

        if (IsMovingMode() && Model.IsMoving)
        {
            _labelSelector.enabled = true;
            _labelSelector.color = _movingColor;
            _labelText.color = _movingColor;
            return;
        }

        _labelSelector.enabled = isFocused;
        _labelSelector.color = Color.white;
        _labelText.color = Color.white;
        // For example, a focused row with no move in progress gives alpha 1, while a focused row
        // during another row's move gives 0.
        Options.alpha = isFocused && !IsMovingMode() ? 1 : 0;
    }

    private void SetTextInfo(string message)
    {
        _controller.SetTextInfo(message);
    }

    public void Select()
    {
        ScrollListParent.SelectElementAtIndex(Index);
    }

    public Action SelectSubButton(string text)
    {
        return () =>
        {
            // The row is reselected only when another row is selected; either way, the localized
            // hint for this control is shown.
            if (ScrollListParent.SelectedItem == this)
            {
                Focused();
            }
            else
            {
                ScrollListParent.SelectElementAtIndex(Index, true, true);
            }
            SetTextInfo(LocalizationComponent.TranslateText(text));
        };
    }

    public void EditClick()
    {
        _controller.EditChoice(Index);
    }

    public void MoveClick()
    {
        // The move takes two steps. This click marks the choice as moving and starts at its index,
        // and the next move click, on any row, passes that row's index to EndMovingChoice.
        if (!IsMovingMode())
        {
            Model.IsMoving = true;
            _controller.StartMovingChoice(Index);
            return;
        }

        _controller.EndMovingChoice(Index);
    }

    public void DeleteClick()
    {
        // Read before Remove so the same slot can be selected again; if no models remain, the
        // controller exits the scroll list.
        int selectedIndex = ScrollListParent.IndexSelected;

        ScrollListParent.Remove(Model);

        if(ScrollListParent?.GetModels() == null || ScrollListParent.GetModels().Count == 0)
        {
            _controller.ExitScrollList();
            return;
        }

        ScrollListParent.SelectElementAtIndex(selectedIndex);
    }

    public bool IsMovingMode()
    {
        return _controller.IsMovingMode();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _isPointerOver = true;
        ScrollListParent.SelectElementAtIndex(Index, true, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isPointerOver = false;
    }
}
