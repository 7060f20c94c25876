/*
 * Plain data holder describing one tab: header, icon, its UI elements, whether choices are shown,
 * a callback taking a choice string and a default-tab flag.
 */
using Assets.Scripts.Components.Elements;
using System;

namespace Assets.Scripts.Business
{
    public class MultiActionTab
    {
        public string Header { get; set; }

        public string Icon { get; set; }

        public bool IsChoicesVisible { get; set; }

        public Action<string> OnSelectChoiceAction { get; set; }
        
        public UiElement[] ActionElements { get; set; }

        public bool IsDefaultTab { get; set; }

    }
}
