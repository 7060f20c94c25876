/*
 * Shows a selector image while the wrapped CustomButton is selected and hides it on deselection,
 * forwarding each selection to OnSelected; the background image is switched only by callers
 * through ChangeBackgroundStatus.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class TopBannerButtonComponent : MonoBehaviour
{
    [SerializeField]
    private Image _selector;
    [SerializeField]
    private Image _background;
    [SerializeField]
    private CustomButton _customButton;

    public Action OnSelected;

    private void Awake()
    {
        // Assigns an empty click event when none is set, so onClick is never null after Awake.
        if (_customButton.onClick == null)
        {
            _customButton.onClick = new Button.ButtonClickedEvent();
        }

        _customButton.OnSelected += SelectButton();
        _customButton.OnDeselected += DeselectButton();
    }

    private Action SelectButton() => () =>
    {
        _selector.enabled = true;
        OnSelected?.Invoke();
    };
    private Action DeselectButton() => () =>
    {
        _selector.enabled = false;
    };

    private void OnDestroy()
    {
        _customButton.OnSelected -= SelectButton();
        _customButton.OnDeselected -= DeselectButton();
    }

    public void ChangeBackgroundStatus(bool enabled)
    {
        _background.enabled = enabled;
    }
}
