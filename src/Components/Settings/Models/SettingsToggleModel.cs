/*
 * A settings entry for an on/off switch, holding its label, its starting state and a callback that
 * receives a bool when clicked; the constructor tags it Toggle.
 */
using System;

namespace Assets.Scripts.Components.Settings.Models
{
    public class SettingsToggleModel : SettingsModel
    {
        public string Label;
        public Action<bool> OnClick;
        public bool IsEnabled;

        public SettingsToggleModel(string label, bool isEnabled, Action<bool> onClick)
        {
            Type = SettingsModelType.Toggle;
            Label = label;
            IsEnabled = isEnabled;
            OnClick = onClick;
        }
    }
}
