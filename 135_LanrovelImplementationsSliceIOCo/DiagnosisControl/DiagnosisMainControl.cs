using System;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.GUI.HelpManager;

namespace Lanrovel.Gui.DiagnosisControl
{
    /// <summary>
    /// Base of a device's diagnosis add-in page: a tool bar with the diagnosis options above the
    /// page of the derived control. A click on an option calls OnDiagnosisOptionButtonClick.
    /// </summary>
    public class DiagnosisMainControl : BasicDialogHelpControl, IAddInControl
    {
        protected ToolStrip tsDiagnosisOptions;
        protected ToolStripButton tsLogbook;
        protected ToolStripButton tsFieldBus;
        protected ToolStripButton tsIOTerminal;
        protected ToolStripButton tsDeviceIdentification;

        public DiagnosisMainControl()
        {
            this.tsLogbook = this.CreateButton("Logbook", DiagnosisOption.Logbook);
            this.tsFieldBus = this.CreateButton("Fieldbus", DiagnosisOption.FieldBus);
            this.tsIOTerminal = this.CreateButton("I/O terminal", DiagnosisOption.IOTerminal);
            this.tsDeviceIdentification = this.CreateButton("Device identification", DiagnosisOption.DeviceIdentification);
            this.tsDiagnosisOptions = new ToolStrip(this.tsLogbook, this.tsFieldBus, this.tsIOTerminal, this.tsDeviceIdentification) { Dock = DockStyle.Top };
            this.Controls.Add(this.tsDiagnosisOptions);
        }

        public virtual Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; set; }

        public bool LogbookVisible
        {
            get { return this.tsLogbook.Available; }
            set { this.tsLogbook.Available = value; }
        }

        public bool LogbookEnabled
        {
            get { return this.tsLogbook.Enabled; }
            set { this.tsLogbook.Enabled = value; }
        }

        public bool FieldBusDiagnosisVisible
        {
            get { return this.tsFieldBus.Available; }
            set { this.tsFieldBus.Available = value; }
        }

        public bool IOTerminalVisible
        {
            get { return this.tsIOTerminal.Available; }
            set { this.tsIOTerminal.Available = value; }
        }

        public bool DeviceIdentificationVisible
        {
            get { return this.tsDeviceIdentification.Available; }
            set { this.tsDeviceIdentification.Available = value; }
        }

        public virtual void OnShowAddInControl()
        {
        }

        public virtual void OnHideAddInControl()
        {
        }

        /// <summary>Called when an option of the tool bar is clicked.</summary>
        protected virtual void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
        }

        private ToolStripButton CreateButton(string text, DiagnosisOption option)
        {
            var button = new ToolStripButton(text);
            button.Click += (sender, e) => this.OnDiagnosisOptionButtonClick(option);
            return button;
        }
    }
}
