using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FitLayoutElementWidthWith : MonoBehaviour
{
    public RectTransform Source;
    public LayoutElement Dest;
    public float offset;
    // Use this for initialization
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Width is rewritten only when it differs, and flexible width is zeroed so the layout
        // cannot stretch past it.
        if (Dest.minWidth + offset!= Source.rect.width)
        {
            Dest.minWidth = Source.rect.width + offset;
            Dest.flexibleWidth = 0;
        }
    }
}
