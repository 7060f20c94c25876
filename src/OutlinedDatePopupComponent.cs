/*
 * Edits a date through three fields read as day, month and year. Ending an edit in any field
 * parses the fields, clamps them into a real date and writes it back as two-digit day, two-digit
 * month and four-digit year. It also shows the date in a long pattern of the current language.
 * Save repeats the clamp and raises OnSave with the date's ticks, and WaitForClose lets a caller
 * wait until the popup is destroyed.
 */
using System;
using System.Collections;
using System.Globalization;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Framework.Language;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OutlinedDatePopupComponent : MonoBehaviour
{
    [SerializeField] private InputField _leftInputField;
    [SerializeField] private InputField _middleInputField;
    [SerializeField] private InputField _rightInputField;
    [SerializeField] private Text _finalText;
    [SerializeField] private Button _saveButton;
    [SerializeField] private GameObject _outlinedinputTimer;
    [SerializeField] private Text _numbersHint;
    [SerializeField] private NumbersFocusSelectable _numbersFocusSelectable;

    public event Action<long> OnSave;
    private string _date;
    private DateTime _finalDate;

    void Start()
    {
        _leftInputField.interactable = true;
        _middleInputField.interactable = true;
        _rightInputField.interactable = true;
        _outlinedinputTimer.SetActive(false);
        _numbersHint.gameObject.SetActive(false);
        _numbersFocusSelectable.gameObject.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);

        // Every field goes through UpdatePopup, so a bad entry is replaced by its clamped value as
        // soon as editing ends.
        _leftInputField.onEndEdit.AddListener(a => { UpdatePopup(); });
        _middleInputField.onEndEdit.AddListener(a => { UpdatePopup(); });
        _rightInputField.onEndEdit.AddListener(a => { UpdatePopup(); });
    }

    public void InitDate(long? releaseDate)
    {
        if (releaseDate != null)
        {
            // The value is read as DateTime ticks, the same unit Save reports; a null value leaves
            // the fields as they are.
            DateTime finalDate = new DateTime((long) releaseDate);
            UpdateFinalDate(finalDate);
        }
    }

    public void Save()
    {
        _finalDate = GetValidDate();

        if (_finalDate != DateTime.MinValue)
        {
            OnSave?.Invoke(_finalDate.Ticks);
        }
    }

    private void UpdatePopup()
    {
        DateTime date = GetValidDate();
        _finalDate = date;
        UpdateFinalDate(date);
    }

    private DateTime GetValidDate()
    {
        int year = 1800;
        int month = 1;
        int date = 1;

        // A failed parse writes 0 into the variable, so empty text ends up as year 1800, month 1
        // and day 1 after the clamps below.
        int.TryParse(_rightInputField.text, out year);
        int.TryParse(_middleInputField.text, out month);
        int.TryParse(_leftInputField.text, out date);

        if (year < 1800)
        {
            year = 1800;
        }
        else if (year > DateTime.MaxValue.Year)
        {
            year = DateTime.MaxValue.Year;
        }

        month = Math.Max(1, Math.Min(month, 12));
        // The day is capped by the month's length only after the year and month are fixed, e.g.
        // 31, 02, 2023 becomes 28 February 2023.
        date = Math.Max(1, Math.Min(date, DateTime.DaysInMonth(year, month)));

        return new DateTime(year, month, date, 0, 0, 0);
    }

    private void UpdateFinalDate(DateTime date)
    {
        _leftInputField.text = date.ToString("dd");
        _middleInputField.text = date.ToString("MM");
        _rightInputField.text = date.ToString("yyyy");

        var culture = LanguageManager.Instance.CurrentCultureInfo;
        var format = GetDateFormat(culture);

        if (string.IsNullOrWhiteSpace(format))
        {
            // Hardcode english format if current language has problem parsing
            culture = new CultureInfo("en-US");
            format = GetDateFormat(culture);
        }

        _finalText.text = date.ToString(format, culture);
    }

    private string GetDateFormat(CultureInfo culture)
    {
        string[] formats = culture.DateTimeFormat.GetAllDateTimePatterns('D');

        foreach (var format in formats)
        {
            // Take first format that contains exactly one 'd' character
            if (!string.IsNullOrWhiteSpace(format) && format.Split('d').Length == 2)
            {
                return format;
            }
        }

        return null;
    }

    private bool _isDisposed;

    private void OnDestroy()
    {
        _isDisposed = true;
    }

    public IEnumerator WaitForClose()
    {
        // Yields once per frame until OnDestroy sets the flag.
        while (!_isDisposed)
        {
            yield return null;
        }
    }
}
