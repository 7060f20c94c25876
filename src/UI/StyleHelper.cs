/*
 * Sets the font from DefaultStyle on every Text under this object, at Start and whenever DoUpdate
 * is ticked, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Assets.Scripts.UI
{
    [ExecuteInEditMode]
    public class StyleHelper : MonoBehaviour
    {
        public Style DefaultStyle;
        public bool DoUpdate;

        void Start()
        {
            Refresh();
        }

        private void Update()
        {
            if (DoUpdate)
            {
                // Reset first, so ticking the box triggers a single refresh.
                DoUpdate = false;
                Refresh();
            }
        }
        private void Refresh()
        {
            var texts = transform.GetComponentsInChildren<Text>();
            foreach (var text in texts)
            {
                text.font = DefaultStyle.Font;
            }
        }
    }
}
