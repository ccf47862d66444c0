namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Model.Device;

    /// <summary>
    /// The layout of the module diagnosis: the entry 0x5005:1 on top, below it one panel per module
    /// type of which only the diagnosed module's is shown. A panel holds its LEDs and labels in
    /// the order they are declared; an LED named after a bit of 0x5005 (ledControl0x5005_2_bit0_P1
    /// is bit 0 of 0x5005:2) shows that bit as read when the dialog opens.
    /// </summary>
    public partial class DetailModuleDiagnosis
    {
        private static readonly Regex LedBitName = new Regex(@"0x5005_(\d+)_bit(\d+)");

        private static readonly Regex LabelName = new Regex(@"^(?:label|lbl)(.*?)_?(?:P\d|E\d{3})?$");

        private readonly List<KeyValuePair<LedControl, Tuple<int, int>>> ledBits = new List<KeyValuePair<LedControl, Tuple<int, int>>>();

        public DetailModuleDiagnosis(IDevice device, ModuleType? moduleType)
        {
            this.device = device;
            this.InitializeComponent();

            this.connectionState = SystemManager.GetService<IConnectionManager>().GetConnectionState(device);
            this.isOnlineDevice = this.connectionState == ConnectionState.Online;
            string panelName = moduleType.HasValue ? "panel" + moduleType.Value : null;
            foreach (var panel in this.Controls.OfType<Panel>().Where(p => p.Name.StartsWith("panelEPMS", StringComparison.Ordinal)))
            {
                panel.Visible = panel.Name == panelName;
            }

            this.parameterMonitor.Initialize(device);
            this.Shown += (sender, e) => this.ShowModuleDiagnosis();
        }

        /// <summary>The panel shown: the one of the diagnosed module's type, none for an unknown type.</summary>
        internal Panel ModulePanel
        {
            get { return this.Controls.OfType<Panel>().FirstOrDefault(p => p.Visible && p.Name.StartsWith("panelEPMS", StringComparison.Ordinal)); }
        }

        /// <summary>
        /// Reads the entries of 0x5005 that the shown panel's LEDs stand for, once, while the device
        /// is online; offline every LED stays off.
        /// </summary>
        internal void ShowModuleDiagnosis()
        {
            this.parameterMonitor.Start();
            if (!this.isOnlineDevice)
            {
                return;
            }

            var parameterManager = SystemManager.GetService<IParameterManager>();
            var panel = this.ModulePanel;
            foreach (var group in this.ledBits.Where(led => led.Key.Parent == panel).GroupBy(led => led.Value.Item1))
            {
                var parameter = parameterManager.GetParameter(this.device, new IndexId(0x5005, group.Key));
                var result = parameter == null ? null : parameterManager.Read(parameter);
                object value = result == null || result.HasError || result.ParameterValue == null ? null : result.ParameterValue.Value;
                foreach (var led in group)
                {
                    led.Key.LedState = value != null && ((Convert.ToInt64(value) >> led.Value.Item2) & 1) == 1;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.Text = "Module diagnosis";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Width = 520;
            this.Height = 480;
            this.readOnlyBackColor = Gui.Common.Colors.DeviceReadOnlyValue;
            this.writeableBackColor = Gui.Common.Colors.DeviceValue;

            var header = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            Panel current = header;
            foreach (var field in typeof(DetailModuleDiagnosis).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.FieldType == typeof(ParameterMonitorComponent))
                {
                    field.SetValue(this, new ParameterMonitorComponent(this.components));
                }
                else if (field.FieldType == typeof(Panel))
                {
                    current = new FlowLayoutPanel { Name = field.Name, Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.LeftToRight };
                    field.SetValue(this, current);
                    this.Controls.Add(current);
                }
                else if (field.FieldType == typeof(LedControl) || field.FieldType == typeof(Label) || field.FieldType == typeof(ParameterControl))
                {
                    var control = (Control)Activator.CreateInstance(field.FieldType);
                    control.Name = field.Name;
                    field.SetValue(this, control);
                    current.Controls.Add(control);
                    this.LayOutControl(control);
                }
            }

            this.parameter0x5005_1.ParameterId = "I0x5005:1";
            this.parameter0x5005_1.ParameterMonitor = this.parameterMonitor;
            this.parameterControl0x5005_1x.Visible = false;
            this.Controls.Add(header);
            this.ResumeLayout(false);
        }

        private void LayOutControl(Control control)
        {
            var led = control as LedControl;
            if (led != null)
            {
                led.LedColorStyle = LedColorStyle.Red;
                var match = LedBitName.Match(led.Name);
                if (match.Success)
                {
                    this.ledBits.Add(new KeyValuePair<LedControl, Tuple<int, int>>(led, Tuple.Create(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value))));
                }
                return;
            }

            var label = control as Label;
            if (label != null)
            {
                // The label text comes from its name: labelModuleFaultP1 reads "Module fault",
                // lblAO0E414 reads "AO 0"; labels named only by a number stay empty.
                string words = LabelName.Match(label.Name).Groups[1].Value;
                words = Regex.Replace(words, @"(?<=[a-z])(?=[A-Z0-9])|(?<=[A-Z])(?=[0-9])|(?<=[A-Z])(?=[A-Z][a-z])", " ").Trim();
                label.Text = words.All(char.IsDigit) ? string.Empty : words.Substring(0, 1) + Regex.Replace(words.Substring(1), @" [A-Z][a-z]", m => m.Value.ToLowerInvariant());
                label.AutoSize = true;
                if (label.Text.Length > 0)
                {
                    ((FlowLayoutPanel)label.Parent).SetFlowBreak(label, true);
                }
            }
        }
    }
}
