/*
 * On start, finds the ScrollRect on this object, keeps its vertical scrollbar, and enables the
 * scroll rect only when it has content.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollHelper : MonoBehaviour
{
    private ScrollRect _scrollRect;
    private Scrollbar _scrollBar;
    private float _speed = 0f;


    void Start()
    {
        _scrollRect = this.GetComponent<ScrollRect>();
        if (_scrollRect == null)
        {
            return;
        }

        _scrollBar = _scrollRect.verticalScrollbar;
        _scrollRect.enabled = _scrollRect.content != null;
    }
}
