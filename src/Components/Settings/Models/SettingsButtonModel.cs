/*
 * A settings entry with a label and a parameterless callback run when clicked; the constructor
 * tags it as a Button.
 */
using System;

namespace Assets.Scripts.Components.Settings.Models
{
    public class SettingsButtonModel : SettingsModel
    {
        public string Label;
        public Action OnClick;

        public SettingsButtonModel(string label, Action onClick)
        {
            Type = SettingsModelType.Button;
            Label = label;
            OnClick = onClick;
        }
    }
}
