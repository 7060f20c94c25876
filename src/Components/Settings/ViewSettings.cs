/*
 * Contract for settings views: set up from a parent, save, build navigation and expose their first
 * and last selectable elements.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public abstract class ViewSettings : MonoBehaviour
    {
        public abstract void Init(SettingsComponent parent);
        public abstract void Save();
        public abstract void InitNavigation();
        public abstract Selectable GetFirstElement();
        public abstract Selectable GetLastElement();
    }
}
