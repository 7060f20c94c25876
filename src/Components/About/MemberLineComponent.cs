using Assets.Scripts.Components.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.About
{
    /// <summary>
    /// One line of the about screen's team list: a name and a position.
    /// </summary>
    public class MemberLineComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _name;

        [SerializeField]
        private Text _position;

        /// <summary>
        /// Fills the line and places its layout elements on the about screen's grid.
        /// </summary>
        public void Init(LayoutGridHandler handler, string memberName, string position)
        {
            if (_name != null)
            {
                _name.text = memberName;
            }

            if (_position != null)
            {
                _position.text = position;
            }

            foreach (var element in GetComponentsInChildren<LayoutGridBaseElement>(true))
            {
                element.Handler = handler;
                element.RegisterToHandler();
            }
        }
    }
}
