/*
 * One row in a scrolling list of audio tracks. It is labelled with the track's text form and has
 * edit, move and delete buttons that forward to the controller taken from the parent
 * EditableAudioTracksScrollComponent. Outside moving mode the option buttons show on the focused
 * row. In moving mode they are hidden, the whole line becomes selectable, and the row being moved
 * is drawn in _movingColor.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Helpers.TechnicalInformation;
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditableAudioTrackComponent : AbstractScrollListElementComponent<EditableAudioTrackModel, EditableAudioTracksComponent>, IPointerEnterHandler, IPointerExitHandler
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

    private EditableAudioTracksComponent _controller;

    public override void Refresh()
    {
        _controller = ((EditableAudioTracksScrollComponent)ScrollListParent).Controller;
        // A null conversion result shows an empty label.
        _labelText.text = TechnicalInfoHelper.ConvertAudioTrackToString(Model.AudioTrack) ?? "";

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

        // Handlers are attached while _isFirstInit is true. That flag is cleared only by the first
        // focus change in UpdateGraphicalElements; after that, this branch instead syncs the line
        // selectable with moving mode.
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
        // The first focus change sets the line selectable's visibility, which the first
        // InitButtons pass left untouched.
        if (_isFirstInit)
        {
            _isFirstInit = false;
            _lineSelectable.gameObject.SetActive(IsMovingMode());
        }

        Options.alpha = 0;

        // The row being moved keeps its _movingColor highlight regardless of focus, with its
        // options left hidden.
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
            // If this row is already selected, only the focus visuals are redrawn; otherwise the
            // row is selected. In both cases the localized hint for the control is then shown.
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
        // A first click outside moving mode marks this track as moving and starts from its index.
        // A click during moving mode ends the move with this row's index.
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
        // The slot is captured before removal and selected again afterwards, so focus stays in
        // place. If the list is emptied, the controller leaves the scroll list instead.
        int selectedIndex = ScrollListParent.IndexSelected;

        ScrollListParent.Remove(Model);

        if (ScrollListParent?.GetModels() == null || ScrollListParent.GetModels().Count == 0)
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
