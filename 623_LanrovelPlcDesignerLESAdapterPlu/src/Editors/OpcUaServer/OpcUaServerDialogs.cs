/*
 * Shows a controller's OPC UA server parameters as a two-column list of name and value, with a
 * firewall link below. Initialize stores the device and fills the list, and OnShow fills it again,
 * so values are read anew each time the page appears. Filling clears the list, asks the
 * engineering system's parameter manager for the device's parameters, keeps those whose display
 * name contains OPCUA once spaces are removed, and reads each kept parameter. The two subclasses
 * differ only in their title.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.LESAdapter.Plugin;

namespace Lanrovel.Gui.OpcUaServerDialogs
{
    /// <summary>
    /// The OPC UA server settings of a controller: its parameters whose names speak of the OPC UA
    /// server, with their values as the engineering system's parameter manager reads them; read
    /// again each time the page is shown.
    /// </summary>
    public class OpcUaServerControlDialog : UserControl
    {
        private readonly Label labelTitle = new Label();
        private readonly ListView listParameters = new ListView();
        private readonly LinkLabel linkFirewall = new LinkLabel();
        /// <summary>
        /// Null until Initialize runs. While it is null, ReadParameters only clears the list.
        /// </summary>
        private IDevice device;

        public OpcUaServerControlDialog(string title)
        {
            labelTitle.Text = title;
            labelTitle.Dock = DockStyle.Top;
            linkFirewall.Text = "Firewall settings";
            linkFirewall.Dock = DockStyle.Bottom;
            listParameters.Dock = DockStyle.Fill;
            listParameters.View = View.Details;
            listParameters.Columns.Add("Parameter", 300);
            listParameters.Columns.Add("Value", 200);
            // The list is added before the title and link, so docking gives them their edges first
            // and the list fills the rest.
            Controls.Add(listParameters);
            Controls.Add(labelTitle);
            Controls.Add(linkFirewall);
        }

        public bool IsFirewallLinkLableVisible
        {
            get { return linkFirewall.Visible; }
            set { linkFirewall.Visible = value; }
        }

        internal ListView.ListViewItemCollection Parameters => listParameters.Items;

        public void Initialize(IDevice device)
        {
            this.device = device;
            ReadParameters();
        }

        public void OnShow()
        {
            ReadParameters();
        }

        public void OnHide()
        {
        }

        private void ReadParameters()
        {
            // Clearing comes first so that a missing device or parameter manager leaves an empty
            // list rather than rows from an earlier read.
            listParameters.Items.Clear();
            IParameterManager parameterManager = APEnvironment.EngineeringSystemProvider?.ParameterManager;
            if (device == null || parameterManager == null)
                return;
            foreach (IParameter parameter in parameterManager.GetParameters(device).Where(IsOpcUaParameter))
            {
                IParameterResult result = parameterManager.Read(parameter);
                // A missing or failed read still adds the row, with an empty value.
                string value = result == null || result.HasError ? string.Empty : result.ParameterValue?.ValueText;
                listParameters.Items.Add(new ListViewItem(new[] { parameter.DisplayName, value }));
            }
        }

        private static bool IsOpcUaParameter(IParameter parameter)
        {
            // "OPC UA Server Port" becomes "OPCUAServerPort" and matches. "Opc Ua" also matches
            // because case is ignored, while a null name becomes empty and never matches.
            string name = (parameter.DisplayName ?? string.Empty).Replace(" ", string.Empty);
            return name.IndexOf("OPCUA", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>OPC UA server settings of a C5xx controller.</summary>
    public class OpcUaServerControlDialogForC5xx : OpcUaServerControlDialog
    {
        public OpcUaServerControlDialogForC5xx() : base("OPC UA server (C5xx)") { }
    }

    /// <summary>OPC UA server settings of an i900 controller.</summary>
    public class OpcUaServerControlDialogForI900 : OpcUaServerControlDialog
    {
        public OpcUaServerControlDialogForI900() : base("OPC UA server (i900)") { }
    }
}
