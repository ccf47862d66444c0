/*
 * Initialize must run before the form is shown. It creates the sequence, subscribes to
 * CurrentStepChanged, and starts it, so ShowStep runs for the first step. ShowStep swaps the view:
 * it builds a new step control for a mode selection step and reuses the one change list for any
 * other step. It also moves the PropertyChanged subscription to the new step, whose changes
 * refresh the change list and the buttons on the UI thread. Dispose detaches that handler and
 * disposes the sequence, and with it every step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals
{
    /// <summary>
    /// Written for the build: the assistant that configures the device's IO terminals, opened from
    /// the overview page. It runs the terminal configuration sequence for the device it is
    /// initialized with: one mode selection page per terminal, then the parameter take-over, which
    /// lists the changes and writes them with OK. The buttons follow what the current step offers.
    /// </summary>
    public class SequenceForm2 : Form
    {
        private readonly Panel stepPanel = new Panel { Dock = DockStyle.Fill };
        private readonly Button backButton = new Button { Text = "< Back" };
        private readonly Button nextButton = new Button { Text = "Next >" };
        private readonly Button okButton = new Button { Text = "OK" };
        private readonly Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// Reused for every non-mode step. ShowStep only removes it from the panel and never
        /// disposes it.
        /// </summary>
        private readonly ListBox changeList = new ListBox { Dock = DockStyle.Fill };
        /// <summary>
        /// The step whose PropertyChanged is attached, kept so the handler can be detached again.
        /// </summary>
        private Step2 shownStep;
        private StepControl2 stepControl;

        public SequenceForm2()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // The flow runs right to left, so on screen from the right the order is Cancel, OK,
            // Next, Back.
            buttons.Controls.AddRange(new Control[] { this.cancelButton, this.okButton, this.nextButton, this.backButton });
            this.backButton.Click += (s, e) => this.Sequence?.NavigateBackward();
            this.nextButton.Click += (s, e) => this.Sequence?.NavigateForward();
            // OK has no DialogResult, so clicking it leaves the form open; the current step's Ok
            // decides what happens.
            this.okButton.Click += (s, e) => this.Sequence?.CurrentStep?.Ok();
            this.Controls.Add(this.stepPanel);
            this.Controls.Add(buttons);
            this.CancelButton = this.cancelButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(900, 640);
        }

        public IDevice Device { get; private set; }

        public Sequence2 Sequence { get; private set; }

        /// <summary>The control that shows the current step, null for the take-over step, which is shown as its change list.</summary>
        public StepControl2 StepControl => this.stepControl;

        public void Initialize(IDevice device)
        {
            this.Device = device;
            this.Sequence = new Sequence2(device);
            // Subscribed before Start, so the event for the first step already reaches ShowStep.
            this.Sequence.CurrentStepChanged += (s, e) => this.ShowStep(this.Sequence.CurrentStep);
            this.Sequence.Start();
            this.UpdateButtons();
        }

        private void ShowStep(Step2 step)
        {
            // The old step is detached before the swap, so its late changes no longer refresh this
            // view.
            if (this.shownStep != null)
                this.shownStep.PropertyChanged -= this.HandleStepPropertyChanged;
            if (this.stepControl != null)
            {
                // OnHide runs before Dispose, and the reference is cleared so a later swap does
                // not dispose the control twice.
                this.stepControl.OnHide();
                this.stepControl.Dispose();
                this.stepControl = null;
            }

            this.stepPanel.Controls.Clear();
            this.shownStep = step;
            // Only mode selection steps get a control; any other step, which means the take-over
            // step, is shown as the change list.
            if (step is SingleTerminalModeSelectionStep2)
            {
                this.stepControl = new SingleTerminalModeSelectionStepControl2 { Dock = DockStyle.Fill };
                // Initialized before it is added to the panel, and OnShow runs only after it is in
                // place.
                this.stepControl.Initialize(step);
                this.stepPanel.Controls.Add(this.stepControl);
                this.stepControl.OnShow();
            }
            else if (step != null)
            {
                this.stepPanel.Controls.Add(this.changeList);
                this.FillChangeList();
            }

            if (step != null)
                step.PropertyChanged += this.HandleStepPropertyChanged;
            this.UpdateButtons();
        }

        private void HandleStepPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores events that arrive after disposal, where BeginInvoke could not post to the
            // form.
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                // PropertyChanged may be raised off the UI thread. This posts the same call, with
                // the same arguments, to the UI thread and returns.
                this.BeginInvoke(new PropertyChangedEventHandler(this.HandleStepPropertyChanged), sender, e);
                return;
            }

            // FillChangeList returns at once unless the take-over step is shown, so other steps
            // only refresh the buttons.
            this.FillChangeList();
            this.UpdateButtons();
        }

        private void FillChangeList()
        {
            var takeOver = this.shownStep as ParameterTakeOverStep2;
            if (takeOver == null)
                return;
            this.changeList.Items.Clear();
            // The status is the first row and each change follows it; a null change list leaves
            // only the status row.
            this.changeList.Items.Add(takeOver.Status);
            foreach (var change in takeOver.ParameterChangeList ?? Enumerable.Empty<Lanrovel.Engineering.IoLink.Contracts.Model.ParameterChange>())
                this.changeList.Items.Add(change);
        }

        private void UpdateButtons()
        {
            Step2 step = this.Sequence?.CurrentStep;
            this.backButton.Visible = step != null && step.NavigateBackwardAvailable;
            // The step's flags are combined with its position. For example, with 2 terminals there
            // are 3 steps: Back stays disabled at index 0 and Next at index 2, whatever the flags
            // say.
            this.backButton.Enabled = step != null && step.NavigateBackwardEnabled && this.Sequence.Steps.IndexOf(step) > 0;
            this.nextButton.Visible = step != null && step.NavigateForwardAvailable;
            this.nextButton.Enabled = step != null && step.NavigateForwardEnabled && this.Sequence.Steps.IndexOf(step) < this.Sequence.Steps.Count - 1;
            this.okButton.Visible = step != null && step.OkAvailable;
            this.okButton.Enabled = step != null && step.OkEnabled;
            // With no step, Cancel stays enabled so the form can still be closed.
            this.cancelButton.Enabled = step == null || step.CancelOrClosedEnabled;
            // Only the text changes; the button still closes the form with DialogResult Cancel.
            this.cancelButton.Text = step != null && step.ReplaceCancelByClose ? "Close" : "Cancel";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.shownStep != null)
                    this.shownStep.PropertyChanged -= this.HandleStepPropertyChanged;
                // Detached first so no step event reaches this form while the sequence disposes
                // its steps.
                this.Sequence?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
