using System;

namespace Lanrovel.Motion.Gui.OtherControls
{
    /// <summary> Class to provide additional data via sent, when a setting control notifies of value changes </summary>
    public class SettingControlEventArgs : EventArgs
    {
        /// <summary> Value of the setting (converted to text) </summary>
        public string Value { get; set; }

        /// <summary> The setting parameter </summary>
        public SettingControlParameter SettingParameter { get; set; }
    }
}
