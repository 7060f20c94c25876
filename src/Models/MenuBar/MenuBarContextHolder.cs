using Assets.Scripts.Business.CrossBarEnums;
using UnityEngine;

namespace Assets.Scripts.Models.MenuBar
{
    /// <summary>
    /// Put on a selectable object or a view: tells the menu bar which context to open with and
    /// which item it works on.
    /// </summary>
    public class MenuBarContextHolder : MonoBehaviour
    {
        public MenuBarContextsEnum ContextType;

        public object Source;
    }
}
