/*
 * Base page of a device's diagnosis view, built as a tool bar docked at the top with seven option
 * buttons. Every button's click is routed, with the button's own DiagnosisOption, to the virtual
 * OnDiagnosisOptionButtonClick, which derived pages override. The public Visible and Enabled
 * properties switch single buttons on or off. The empty virtual hooks are where derived pages add
 * setup and show or hide behaviour.
 */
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
        /// <summary>
        /// Protected so that derived pages can reach the strip and its buttons directly, for
        /// example to add items or change texts.
        /// </summary>
        protected ToolStrip tsDiagnosisOptions;
        protected ToolStripButton tsLogbook;
        protected ToolStripButton tsFieldBus;
        protected ToolStripButton tsIOTerminal;
        protected ToolStripButton tsDeviceIdentification;
        protected ToolStripButton tsTimersAndCounters;
        protected ToolStripButton tsTechnologyApplication;
        protected ToolStripButton tsSafetyDiagnosis;

        public DiagnosisMainControl()
        {
            // Each button gets its click handler here, in CreateButton, before the strip exists.
            // Buttons added to the strip later therefore need no extra wiring.
            this.tsLogbook = this.CreateButton("Logbook", DiagnosisOption.Logbook);
            this.tsFieldBus = this.CreateButton("Fieldbus", DiagnosisOption.FieldBus);
            this.tsIOTerminal = this.CreateButton("I/O terminal", DiagnosisOption.IOTerminal);
            this.tsDeviceIdentification = this.CreateButton("Device identification", DiagnosisOption.DeviceIdentification);
            // The ToolStrip constructor takes the first four buttons in this order. Dock Top keeps
            // the bar above the derived page's controls.
            this.tsDiagnosisOptions = new ToolStrip(this.tsLogbook, this.tsFieldBus, this.tsIOTerminal, this.tsDeviceIdentification) { Dock = DockStyle.Top };
            this.Controls.Add(this.tsDiagnosisOptions);
            // These three are appended after the first four. The bar reads left to right: Logbook,
            // Fieldbus, I/O terminal, Device identification, Timers and counters, Technology
            // application, Safety diagnosis.
            this.tsTimersAndCounters = this.CreateButton("Timers and counters", DiagnosisOption.TimersAndCounter);
            this.tsTechnologyApplication = this.CreateButton("Technology application", DiagnosisOption.TechnologyFunction);
            this.tsSafetyDiagnosis = this.CreateButton("Safety diagnosis", DiagnosisOption.SafetyDiagnosis);
            this.tsDiagnosisOptions.Items.AddRange(new ToolStripItem[] { this.tsTimersAndCounters, this.tsTechnologyApplication, this.tsSafetyDiagnosis });
        }

        /// <summary>The i900 and i750 pages' name for the I/O terminal option.</summary>
        protected ToolStripButton tsIOdiagnosis => this.tsIOTerminal;

        /// <summary>
        /// Returns the page itself, so the host places this control directly. It is virtual so that
        /// a derived page can hand over another control.
        /// </summary>
        public virtual Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; set; }

        /// <summary>
        /// Uses Available rather than Visible. Available reports the button's own setting and takes
        /// it out of the layout when false. Visible reads false whenever the strip itself is not
        /// shown.
        /// </summary>
        public bool LogbookVisible
        {
            get { return this.tsLogbook.Available; }
            set { this.tsLogbook.Available = value; }
        }

        /// <summary>
        /// Enabled only greys the button out; the button stays on the bar.
        /// </summary>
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

        public bool TimersAndCountersVisible
        {
            get { return this.tsTimersAndCounters.Available; }
            set { this.tsTimersAndCounters.Available = value; }
        }

        public bool TechnologyApplicationVisible
        {
            get { return this.tsTechnologyApplication.Available; }
            set { this.tsTechnologyApplication.Available = value; }
        }

        public bool SafetyDiagnosisVisible
        {
            get { return this.tsSafetyDiagnosis.Available; }
            set { this.tsSafetyDiagnosis.Available = value; }
        }

        /// <summary>
        /// Called by a derived page once its device is known, for what the page sets up beyond its fixed
        /// controls; the base page has nothing of its own to set up.
        /// </summary>
        protected virtual void InitializeCustomPage(object device)
        {
        }

        /// <summary>
        /// Empty in the base page. A derived page overrides it to react when it is shown.
        /// </summary>
        public virtual void OnShowAddInControl()
        {
        }

        /// <summary>
        /// Empty in the base page. A derived page overrides it to react when it is hidden.
        /// </summary>
        public virtual void OnHideAddInControl()
        {
        }

        /// <summary>Called when an option of the tool bar is clicked.</summary>
        protected virtual void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
        }

        /// <summary>
        /// The lambda captures this call's option, so each button reports its own option; for
        /// example, the Logbook button passes DiagnosisOption.Logbook. The handler is never
        /// removed, and it lives as long as the button.
        /// </summary>
        private ToolStripButton CreateButton(string text, DiagnosisOption option)
        {
            var button = new ToolStripButton(text);
            button.Click += (sender, e) => this.OnDiagnosisOptionButtonClick(option);
            return button;
        }
    }
}
