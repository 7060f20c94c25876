/*
 * A one-field text popup. Callers set the title and placeholder, subscribe to OnValidate or
 * OnCancel, and can yield on WaitForClose in a coroutine. Validate hands the current text to
 * subscribers before destroying the popup; cancel only notifies. WaitForClose ends once OnDestroy
 * sets _isDisposed, however the popup was destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SimpleInputFieldPopupComponent : MonoBehaviour
{
    [SerializeField]
    private Selectable _inputFieldContent;

    [SerializeField]
    private InputField _inputField;

    [SerializeField]
    private Text _titleText;

    private bool _isDisposed;

    public event Action<string> OnValidate;
    public event Action OnCancel;

    public void SetTitle(string title)
    {
        _titleText.text = title;
    }

    public void SetPlaceholder(string data)
    {
        _inputField.placeholder.GetComponent<Text>().text = data;
    }

    public void Select()
    {
        _inputFieldContent.Select();
    }

    public string GetData()
    {
        return _inputField.text;
    }
    
    public void ClickValidate()
    {
        OnValidate?.Invoke(_inputField.text);
        Destroy(this.gameObject);
    }

    public void ClickCancel()
    {
        OnCancel?.Invoke();
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        _isDisposed = true;
    }

    public IEnumerator WaitForClose()
    {
        while (!_isDisposed) yield return null;
    }

}
