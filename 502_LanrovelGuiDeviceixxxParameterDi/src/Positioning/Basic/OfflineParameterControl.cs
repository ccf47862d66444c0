using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    /// <summary>
    /// A number field for a value that lives only in the tool while the device is offline: name,
    /// value and unit. A typed value within MinValue and MaxValue becomes ParameterValue on Enter
    /// or on leaving the field and raises ValueChanged; any other text is put back.
    /// </summary>
    public class OfflineParameterControl : UserControl
    {
        private readonly Label nameLabel = new Label { Dock = DockStyle.Left, AutoSize = true };
        private readonly TextBox valueBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Label unitLabel = new Label { Dock = DockStyle.Right, AutoSize = true };
        private double parameterValue;

        public OfflineParameterControl()
        {
            this.Controls.Add(this.valueBox);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.unitLabel);
            this.valueBox.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    this.TakeValue();
                }
            };
            this.valueBox.Leave += (sender, e) => this.TakeValue();
            this.MinValue = double.MinValue;
            this.MaxValue = double.MaxValue;
        }

        public event EventHandler ValueChanged;

        public string ParameterName
        {
            get { return this.nameLabel.Text; }
            set { this.nameLabel.Text = value; }
        }

        public string ParameterUnit
        {
            get { return this.unitLabel.Text; }
            set { this.unitLabel.Text = value; }
        }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public double ParameterValue
        {
            get { return this.parameterValue; }
            set
            {
                this.parameterValue = value;
                this.valueBox.Text = value.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Takes the parameter's unit; the value stays the tool's own.</summary>
        public void Initialize(IDevice device, IParameter parameter)
        {
            this.ParameterUnit = parameter?.Unit;
        }

        private void TakeValue()
        {
            if (double.TryParse(this.valueBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value)
                && value >= this.MinValue && value <= this.MaxValue)
            {
                bool changed = value != this.parameterValue;
                this.ParameterValue = value;
                if (changed)
                {
                    this.ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                this.ParameterValue = this.parameterValue;
            }
        }
    }
}
