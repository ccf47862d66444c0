using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI900.DiagnosticDialogs
{
    /// <summary>
    /// The diagnostic dialogs of the diagnosis page are declared by no part; written from their callers
    /// (Initialize with the device, then shown) as one list each: the device's parameters of the objects
    /// the dialog is about, read when it opens, by name and value. A parameter that does not read shows no value.
    /// </summary>
    public abstract class DiagnosticParametersForm : Form
    {
        private readonly ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        protected DiagnosticParametersForm()
        {
            this.ClientSize = new System.Drawing.Size(480, 360);
            this.listView.Columns.Add(string.Empty, 280);
            this.listView.Columns.Add(string.Empty, 160);
            this.Controls.Add(this.listView);
        }

        /// <summary>The objects (indexes) whose parameters the dialog lists, in this order.</summary>
        protected abstract int[] Indexes { get; }

        /// <summary>The listed rows: each parameter's name and value text.</summary>
        public IEnumerable<KeyValuePair<string, string>> Rows => this.listView.Items.Cast<ListViewItem>().Select(item => new KeyValuePair<string, string>(item.Text, item.SubItems[1].Text));

        public void Initialize(IDevice device)
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            this.listView.Items.Clear();
            IEnumerable<IParameter> parameters = parameterManager.GetParameters(device) ?? Enumerable.Empty<IParameter>();
            foreach (IParameter parameter in parameters
                .Where(p => p.Id is IndexId && this.Indexes.Contains(((IndexId)p.Id).Index))
                .OrderBy(p => System.Array.IndexOf(this.Indexes, ((IndexId)p.Id).Index)).ThenBy(p => ((IndexId)p.Id).SubIndex))
            {
                IParameterResult result = parameterManager.Read(parameter);
                string value = result == null || result.HasError || result.ParameterValue == null ? string.Empty : result.ParameterValue.ValueText;
                this.listView.Items.Add(new ListViewItem(new[] { parameter.DisplayName, value }));
            }
        }
    }

    /// <summary>The device's identity: name, hardware and software version, identity object.</summary>
    public class DeviceIdentificationForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x1008, 0x1009, 0x100A, 0x1018 };
    }

    /// <summary>The pending error: error code, error register and the device's error information.</summary>
    public class ErrorDetailsForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x603F, 0x1001, 0x2010 };
    }

    /// <summary>The digital inputs and outputs.</summary>
    public class IoDiagnosisForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x60FD, 0x60FE };
    }

    /// <summary>The field bus, whose objects the page looks for at 0x5810.</summary>
    public class NetworkDiagnosisForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x5810 };
    }

    /// <summary>The technology application, whose status the page reads at 0x500A.</summary>
    public class TADiagnosisForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x500A };
    }

    /// <summary>The device's operating timers and counters.</summary>
    public class TimerAndCountersForm : DiagnosticParametersForm
    {
        protected override int[] Indexes => new[] { 0x2D81 };
    }
}
