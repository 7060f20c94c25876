/*
 * One row in a scrolling list of demo trailer file paths. It shows the file name, the display path
 * and a 1-based position, and has edit, move and delete buttons. On each Refresh the row reads its
 * controller from the parent DemoTrailerAssociationsScrollComponent, and it forwards edits, moves
 * and deletions to that controller. Outside moving mode the option buttons appear on the focused
 * row. In moving mode they are hidden and the whole line becomes the selectable target, with the
 * row being moved drawn in _movingColor.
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

public class DemoTrailerAssociationLineComponent : AbstractScrollListElementComponent<DemoTrailerAssociationLineModel, DemoTrailerAssociationsComponent>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Color _movingColor;

    [SerializeField]
    private TextWithStringBufferComponent _fileNameText;
    [SerializeField]
    private TextWithStringBufferComponent _pathText;
    [SerializeField]
    private Text _indexText;
    [SerializeField]
    private Image _backSelector;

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

    private DemoTrailerAssociationsComponent _controller;

    void Start()
    {
        // Each subscription selects this row and shows a localized hint. The line selectable gets
        // the move tip because it is only active in moving mode.
        _lineSelectable.OnSelected += SelectSubButton("EditMedia.MoveTip");
        _editButton.OnSelected += SelectSubButton("EditMedia.EditEntry");
        _moveButton.OnSelected += SelectSubButton("EditMedia.MoveEntry");
        _deleteButton.OnSelected += SelectSubButton("EditMedia.DeleteEntry");
    }

    void OnDestroy()
    {
        _lineSelectable.OnSelected -= SelectSubButton("EditMedia.MoveTip");
        _editButton.OnSelected -= SelectSubButton("EditMedia.EditEntry");
        _moveButton.OnSelected -= SelectSubButton("EditMedia.MoveEntry");
        _deleteButton.OnSelected -= SelectSubButton("EditMedia.DeleteEntry");
    }

    public override void Refresh()
    {
        // Fetched on every refresh, so IsMovingMode and the click handlers need Refresh to have
        // run at least once.
        _controller = ((DemoTrailerAssociationsScrollComponent)ScrollListParent).Controller;

        _fileNameText.SetText(Model.FileName);
        _pathText.SetText(Model.PathToDisplay);
        // Index is zero-based and the label adds one, so the first row reads 1.
        _indexText.text = (Index + 1).ToString();

        RefreshSelectablesStatus();
    }

    public void UpdateMovingMode()
    {
        _moveButton.GetComponent<OutlinedSimpleLogoComponent>().Deselect();
        RefreshSelectablesStatus();
    }

    private void RefreshSelectablesStatus()
    {
        Options.gameObject.SetActive(!IsMovingMode());
        _lineSelectable.gameObject.SetActive(IsMovingMode());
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
        Options.alpha = 0;

        // Options were hidden just above, so this early return leaves the moving row with no
        // options and a _movingColor highlight, whether it is focused or not.
        if (IsMovingMode() && Model.IsMoving)
        {
            _lineSelectable.gameObject.SetActive(true);
            _backSelector.enabled = true;
            _backSelector.color = _movingColor;
            _fileNameText.color = _movingColor;
            _pathText.color = _movingColor;
            return;
        }

        _backSelector.enabled = isFocused;
        _backSelector.color = Color.white;
        _fileNameText.color = Color.white;
        _pathText.color = Color.white;
        // Options show only on the focused row and never while a move is in progress.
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
            if (ScrollListParent.SelectedItem == this)
            {
                Focused();
            }
            else
            {
                ScrollListParent.SelectElementAtIndex(Index);
            }
            SetTextInfo(LocalizationComponent.TranslateText(text));
        };
    }

    public void EditClick()
    {
        _controller.EditDemoTrailerAssociationLine(Index);
    }

    /// <summary>
    /// A first click outside moving mode marks this row as moving and starts the move from its
    /// index. A click during moving mode passes the clicked row's index to EndMovingChoice instead.
    /// </summary>
    public void MoveClick()
    {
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
        // The position is captured before removal and selected again afterwards, so focus stays at
        // the slot the deleted row held. If no models remain, the controller leaves the scroll
        // list instead.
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

    public bool IsFocused()
    {
        return _isPointerOver;
    }

    public DemoTrailerAssociationLineModel GetModel()
    {
        return Model;
    }

    public bool IsSelected()
    {
        return ScrollListParent.SelectedItem?.Index == Index;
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
