using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// The command bar of the PROFINET device scan (MenuController's ToolBar, shown beside the scan list): a button
    /// per scan command, each enabled as the menu controller says and running its command there, a box with the
    /// selected device's information and the device being signalled. Written from the menu controller.
    /// </summary>
    internal class ScanToolBarControl : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip();
        private readonly ToolStripButton getIMButton = new ToolStripButton("I&M");
        private readonly ToolStripButton setIPButton = new ToolStripButton("Set IP");
        private readonly ToolStripButton nominateButton = new ToolStripButton("Nominate");
        private readonly ToolStripButton assignOnlineButton = new ToolStripButton("Assign online");
        private readonly ToolStripButton assignConfiguredButton = new ToolStripButton("Assign configured");
        private readonly ToolStripButton resetButton = new ToolStripButton("Reset");
        private readonly ToolStripButton signalButton = new ToolStripButton("Blink");
        private readonly TextBox infoTextBox = new TextBox();
        private Online.PNScanInfo signalledSlave;

        internal ScanToolBarControl()
        {
            toolStrip.Items.AddRange(new ToolStripItem[] { getIMButton, setIPButton, nominateButton, assignOnlineButton, assignConfiguredButton, resetButton, signalButton });
            toolStrip.Dock = DockStyle.Top;
            signalButton.CheckOnClick = true;
            infoTextBox.Multiline = true;
            infoTextBox.ReadOnly = true;
            infoTextBox.Dock = DockStyle.Fill;
            Controls.Add(infoTextBox);
            Controls.Add(toolStrip);

            getIMButton.Click += delegate { Controller.GetIMData(); };
            setIPButton.Click += delegate { Controller.SetIP(); };
            nominateButton.Click += delegate { Controller.Nominate(); };
            assignOnlineButton.Click += delegate { Controller.AssignOnline(); };
            assignConfiguredButton.Click += delegate { Controller.AssignConfigured(); };
            resetButton.Click += delegate { Controller.ResetToFactoryDefaults(); };
            signalButton.Click += delegate { Controller.Signal(signalButton.Checked); };
        }

        internal MenuController Controller { get; set; }

        /// <summary>The device being signalled (blinking); null while none is.</summary>
        internal Online.PNScanInfo SignalledSlave { get { return signalledSlave; } }

        internal string InfoText { get { return infoTextBox.Text; } }

        /// <summary>Enables each command as the controller allows it now; none while a command runs.</summary>
        internal void UpdateButtons()
        {
            if (Controller == null)
                return;
            bool idle = !Controller.IsExecutingCommand;
            getIMButton.Enabled = idle && Controller.IsGetIMButtonEnabled;
            setIPButton.Enabled = idle && Controller.IsSetIPEnabled;
            nominateButton.Enabled = idle && Controller.IsNominateEnabled;
            assignOnlineButton.Enabled = idle && Controller.IsAssignOnlineEnabled;
            assignConfiguredButton.Enabled = idle && Controller.IsAssignConfiguredEnabled;
            resetButton.Enabled = idle && Controller.IsResetEnabled;
            signalButton.Enabled = idle && (Controller.IsSignalEnabled || signalledSlave != null);
        }

        internal void SetInfoText(string info)
        {
            infoTextBox.Text = (info ?? string.Empty).Replace("\n", Environment.NewLine);
        }

        internal void StartSignal(Online.PNScanInfo slave)
        {
            signalledSlave = slave;
            signalButton.Checked = true;
        }

        internal void StopSignal()
        {
            signalledSlave = null;
            signalButton.Checked = false;
        }

        /// <summary>Redraws the bar after the scan list changed its data.</summary>
        internal void RefreshDisplayedData()
        {
            UpdateButtons();
            Refresh();
        }
    }
}
