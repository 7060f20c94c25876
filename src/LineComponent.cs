/*
 * One cache category row. It keeps its directory list, shows a size label, and makes its
 * background and deleted-item groups visible only while its button is selected.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class LineComponent : MonoBehaviour
{
    [SerializeField]
    private CustomButton _button;
    [SerializeField]
    private Text _valueText;
    [SerializeField]
    private CanvasGroup _deletedItemGroup;
    [SerializeField]
    private CanvasGroup _backgroundCanvasGroup;
    public string[] Directories { get; private set; }
    
    private void Awake()
    {
        // Both groups start hidden until the first selection.
        _backgroundCanvasGroup.alpha = 0;
        _deletedItemGroup.alpha = 0;

        _button.OnSelected += OnSelect;
        _button.OnDeselected += OnDeselect;
    }

    private void OnSelect()
    {
        _backgroundCanvasGroup.alpha = 1;
        _deletedItemGroup.alpha = 1;
    }

    private void OnDeselect()
    {
        _backgroundCanvasGroup.alpha = 0;
        _deletedItemGroup.alpha = 0;
    }

    public void Init(string[] directories)
    {
        Directories = directories;
    }

    public void UpdateSizeValue(double size)
    {
        _valueText.text = GetReadableSize(size);
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or the TB unit is reached, keeping up to two
    /// decimals: 1536 gives "1.5 KB", 5,000,000 gives "4.77 MB" and 1023 gives "1023 B".
    /// </summary>
    private string GetReadableSize(double size)
    {
        int order = 0;
        while (size >= 1024 && order < _sizes.Length - 1)
        {
            order++;
            size = size / 1024;
        }

        return string.Format("{0:0.##} {1}", size, _sizes[order]);
    }

    private string[] _sizes = { "B", "KB", "MB", "GB", "TB" };
}
