/*
 * Scales a Text's font size from its value at Start toward that size divided by the screen factor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResponsiveText : ResponsiveBase
{
    private float _originalFontSize;
    private const float LerpFactor = 0.5f;

    private Text _text;
    
    private void Start () {

        _text = GetComponent<Text>();

        if (_text == null)
        {
            return;
        }

        _originalFontSize = _text.fontSize;

        Refresh();
    }

    private void Update()
    {
        RefreshIfDeviceChanged();
    }

    public override void Refresh()
    {
        // A halfway blend: size 30 with factor 10 gives 16.5, truncated to 16.
        _text.fontSize = (int)Mathf.Lerp(_originalFontSize, _originalFontSize / ScreenSpaceFactor, LerpFactor);
    }
}
