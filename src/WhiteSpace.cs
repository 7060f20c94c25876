using UnityEngine;

/// <summary>
/// Deactive this game object if its rect transform height is 0
/// </summary>
public class WhiteSpace : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Refreshes canvases before reading the height, so the check sees current layout values.
        Canvas.ForceUpdateCanvases();

        if (this.gameObject.activeSelf && this.GetComponent<RectTransform>().sizeDelta.y == 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
