// Stands in for the TextMesh Pro package (TMPro): a text label that holds its values.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public float fontSize { get; set; } = 36f;
    }
}
