// Written for the build: the control of the terminal configuration assistant that edits one
// IO-Link port setting with a list of allowed values (validation, backup, revision check, warning
// and error response); no part holds it. It lists the setting's allowed values and stores the
// chosen one in the setting; the related device parameter gives the tooltip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    [CLSCompliant(false)]
    public class AllowedValueControl : UserControl
    {
        private readonly Label label = new Label { Location = new Point(0, 4), Size = new Size(200, 20), AutoEllipsis = true };
        private readonly ComboBox comboBox = new ComboBox { Location = new Point(205, 0), Size = new Size(220, 24), DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ToolTip toolTip = new ToolTip();
        private ConfigurationSettingAllowedValue setting;

        public AllowedValueControl()
        {
            this.Size = new Size(430, 26);
            this.Controls.Add(this.label);
            this.Controls.Add(this.comboBox);
            this.comboBox.SelectedIndexChanged += (s, e) =>
            {
                if (this.setting != null && this.comboBox.SelectedItem is KeyValuePair<int, string> item)
                    this.setting.DeviceValue = item.Key;
            };
        }

        public ConfigurationSetting Setting => this.setting;

        public void Initialize(ConfigurationSettingAllowedValue configurationSettingAllowedValue, IParameter parameter)
        {
            this.setting = null;
            this.label.Text = parameter?.DisplayName ?? configurationSettingAllowedValue?.Id;
            this.toolTip.SetToolTip(this.comboBox, parameter?.FullName);
            this.comboBox.DisplayMember = "Value";
            this.comboBox.Items.Clear();
            if (configurationSettingAllowedValue == null)
                return;
            foreach (KeyValuePair<int, string> allowed in configurationSettingAllowedValue.AllowedValues)
                this.comboBox.Items.Add(allowed);
            this.comboBox.SelectedIndex = this.comboBox.Items.Cast<KeyValuePair<int, string>>().ToList()
                .FindIndex(i => i.Key == configurationSettingAllowedValue.DeviceValue);
            this.setting = configurationSettingAllowedValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
