/*
 * Gives the EtherCAT master page its runtime behaviour around the designer controls. The
 * constructor fetches the connection and index-parameter services. Initialize binds the page to a
 * device, hooks the execution-level event, and starts or stops the detailed-diagnosis monitor to
 * match its panel. Mouse handlers on the previous/next panel explain why those buttons cannot be
 * used while the device is not online, and the pbIcon handlers name the object each icon stands
 * for. Every diagnosis value handler funnels into ShowDiagnosisBytes, which colours and fills four
 * or eight byte boxes. Dispose unhooks the execution-level handler when the actionManager field is
 * set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using global::ParameterDialogs.Devicec500.Properties;

namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
    /// <summary>
    /// Written for the build: the page's constructor, its set-up and the state its handlers share,
    /// which the first commit's parts of the page name but do not hold.
    /// </summary>
    public partial class EtherCatMasterControl
    {
        /// <summary>Put at the end of a slave parameter name cut to fit its label.</summary>
        private const string threePoints = "...";

        /// <summary>
        /// Read by the previous/next mouse handler to decide whether the device is online.
        /// </summary>
        private readonly IConnectionManager connectionManager;
        private readonly IIndexParameterManager indexParameterManager;
        private IActionManager actionManager;
        private ConnectionState connectionState;
        private IDevice device;
        private bool tooltipShown;
        /// <summary>
        /// Set once the disabled-button tooltip is up, so repeated MouseMove events do not call
        /// Show again; cleared by panelPrevNextButtons_MouseLeave.
        /// </summary>
        private bool tooltipShown2;

        public EtherCatMasterControl()
        {
            // Creates the designer controls; the services below are looked up afterwards and kept
            // in readonly fields for the page's lifetime.
            this.InitializeComponent();
            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        }

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            this.device = device;
            // The monitor gets its device here, before the expanded-changed call at the end can
            // Start it.
            this.parameterMonitorComponentDetailedDiagnosis.Initialize(device);
            this.AssignParameterNamesForSlaveParameters();
            // Subscribed here and unhooked in Dispose; a second Initialize call would add the
            // handler a second time.
            this.ActionManager.ExecutionLevelChanged += this.ActionManager_ExecutionLevelChanged;
            // Called directly so monitoring matches the panel's state at start: reading begins
            // only if the panel is already expanded.
            this.expandablePanelSlaveDetailedDiagnosis_ExpandedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The previous and next buttons, like the command buttons, tell why they are disabled while
        /// the device is offline.
        /// </summary>
        private void panelPrevNextButtons_MouseMove(object sender, MouseEventArgs e)
        {
            Panel panel = sender as Panel;
            // Only a Panel sender can be hit-tested; any other sender is ignored.
            if (panel == null)
            {
                return;
            }

            // The hit test runs on the panel with the pointer in panel coordinates; invisible and
            // transparent children are skipped, so only a visible button can match.
            Control control = panel.GetChildAtPoint(e.Location, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);
            // The tooltip is wanted only while the pointer is over one of the two buttons and the
            // connection state is anything other than Online.
            if ((control == this.buttonNext || control == this.buttonPrevious)
                && this.connectionManager.GetConnectionState(this.Device) != ConnectionState.Online)
            {
                if (!this.tooltipShown2)
                {
                    this.toolTipForDisabledButtons.ShowAlways = true;
                    // Shown 18 pixels below the pointer for 5000 ms; ShowAlways lets it appear
                    // even when the page's window is not active.
                    this.toolTipForDisabledButtons.Show(Resources.OnlineConnectionNecessary, control, e.Location.X, e.Location.Y + 18, 5000);
                    this.tooltipShown2 = true;
                }

                return;
            }

            // Any other position, or an online device, hides the tooltip by reusing the leave
            // handler.
            this.panelPrevNextButtons_MouseLeave(sender, e);
        }

        private void panelPrevNextButtons_MouseLeave(object sender, System.EventArgs e)
        {
            // Both buttons are hidden because the flag does not record which one the tooltip was
            // shown on.
            this.toolTipForDisabledButtons.Hide(this.buttonNext);
            this.toolTipForDisabledButtons.Hide(this.buttonPrevious);
            this.tooltipShown2 = false;
        }

        /// <summary>The index icon beside a slave's diagnosis value names the object it shows, e.g. 0x585C:12.</summary>
        private void ShowIndex(object sender)
        {
            Control icon = (Control)sender;
            // The control name must start with pbIcon: pbIcon585DSub13 becomes 585DSub13 and then
            // 585D:13. A name shorter than the prefix makes Substring throw.
            string name = icon.Name.Substring("pbIcon".Length);
            this.pbIconToolTip.SetToolTip(icon, name.Replace("Sub", ":"));
        }

        /// <summary>
        /// All twelve icon handlers share ShowIndex, and the sender's name alone picks the text, so
        /// a new icon needs only to follow the naming pattern.
        /// </summary>
        private void pbIcon585CSub12_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585CSub13_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585CSub16_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585DSub12_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585DSub13_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585DSub16_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585ESub12_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585ESub13_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585ESub16_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585FSub12_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585FSub13_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        private void pbIcon585FSub16_MouseEnter(object sender, System.EventArgs e)
        {
            this.ShowIndex(sender);
        }

        /// <summary>
        /// Shows a slave's 64-bit (subindex 12) or 32-bit (13, 16) diagnosis value byte by byte in its text
        /// boxes, coloured by the value's source, as the 0x585C:12 handler does.
        /// </summary>
        private void ShowDiagnosisBytes(ParameterResultEventArgs e, params TextBox[] boxes)
        {
            // Read-error colour when the event, result, value or its Value is null, or when the
            // result reports an error. Otherwise device-sourced values get the read-only device
            // colour and every other source gets the plain control colour.
            Color color = e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ? Gui.Common.Colors.ReadError
                : e.ParameterResult.DataSource == ParameterValueDataSource.Device ? Gui.Common.Colors.DeviceReadOnlyValue
                : SystemColors.Control;
            foreach (TextBox box in boxes)
            {
                box.BackColor = color;
            }

            // On a failed read or an unverified value only the colour changes and the boxes keep
            // their old text. The null checks above ensure the code below dereferences only
            // non-null values.
            if (color == Gui.Common.Colors.ReadError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // Callers pass eight boxes for a 64-bit value or four for a 32-bit one. Any other
            // count of four or more takes the 32-bit path using the first four boxes, and fewer
            // than four throws on indexing.
            if (boxes.Length == 8)
            {
                // Convert.ToUInt64 throws for a negative or non-numeric value.
                this.SetValueForTextBox(Convert.ToUInt64(e.ParameterResult.ParameterValue.Value), boxes[0], boxes[1], boxes[2], boxes[3], boxes[4], boxes[5], boxes[6], boxes[7]);
            }
            else
            {
                // Convert.ToUInt32 throws for values outside 0 to 4294967295, so a 64-bit value
                // handed to four boxes fails instead of being cut short.
                this.SetValueForTextBox(Convert.ToUInt32(e.ParameterResult.ParameterValue.Value), boxes[0], boxes[1], boxes[2], boxes[3]);
            }
        }

        /// <summary>The detailed diagnosis of the slaves is read only while its panel is open.</summary>
        private void expandablePanelSlaveDetailedDiagnosis_ExpandedChanged(object sender, EventArgs e)
        {
            // Also called from Initialize with the page as sender, so it reads the panel's state
            // directly rather than relying on sender.
            if (this.expandablePanelSlaveDetailedDiagnosis.IsExpanded)
            {
                this.parameterMonitorComponentDetailedDiagnosis.Start();
            }
            else
            {
                this.parameterMonitorComponentDetailedDiagnosis.Stop();
            }
        }

        /// <summary>The device's logbook is a tab of its own beside the settings; the page has no way to it.</summary>
        private void buttonLogbook_Click(object sender, EventArgs e)
        {
        }

        private void parameterValueComponent0x585CSub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Boxes are passed lowest byte first, and ShowDiagnosisBytes hands them on in that
            // order.
            this.ShowDiagnosisBytes(e, this.textBox585CSub13Bit0_Bit7, this.textBox585CSub13Bit8_Bit15, this.textBox585CSub13Bit16_Bit23, this.textBox585CSub13Bit24_Bit31);
        }

        private void parameterValueComponent0x585CSub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585CSub16Bit0_Bit7, this.textBox585CSub16Bit8_Bit15, this.textBox585CSub16Bit16_Bit23, this.textBox585CSub16Bit24_Bit31);
        }

        /// <summary>
        /// Subindex 12 passes eight boxes, bits 0-7 first, so ShowDiagnosisBytes takes the 64-bit
        /// path.
        /// </summary>
        private void parameterValueComponent0x585DSub12_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585DSub12Bit0_Bit7, this.textBox585DSub12Bit8_Bit15, this.textBox585DSub12Bit16_Bit23, this.textBox585DSub12Bit24_Bit31, this.textBox585DSub12Bit32_Bit39, this.textBox585DSub12Bit40_Bit47, this.textBox585DSub12Bit48_Bit55, this.textBox585DSub12Bit56_Bit63);
        }

        private void parameterValueComponent0x585DSub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585DSub13Bit0_Bit7, this.textBox585DSub13Bit8_Bit15, this.textBox585DSub13Bit16_Bit23, this.textBox585DSub13Bit24_Bit31);
        }

        private void parameterValueComponent0x585DSub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585DSub16Bit0_Bit7, this.textBox585DSub16Bit8_Bit15, this.textBox585DSub16Bit16_Bit23, this.textBox585DSub16Bit24_Bit31);
        }

        private void parameterValueComponent0x585ESub12_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585ESub12Bit0_Bit7, this.textBox585ESub12Bit8_Bit15, this.textBox585ESub12Bit16_Bit23, this.textBox585ESub12Bit24_Bit31, this.textBox585ESub12Bit32_Bit39, this.textBox585ESub12Bit40_Bit47, this.textBox585ESub12Bit48_Bit55, this.textBox585ESub12Bit56_Bit63);
        }

        private void parameterValueComponent0x585ESub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585ESub13Bit0_Bit7, this.textBox585ESub13Bit8_Bit15, this.textBox585ESub13Bit16_Bit23, this.textBox585ESub13Bit24_Bit31);
        }

        private void parameterValueComponent0x585ESub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585ESub16Bit0_Bit7, this.textBox585ESub16Bit8_Bit15, this.textBox585ESub16Bit16_Bit23, this.textBox585ESub16Bit24_Bit31);
        }

        private void parameterValueComponent0x585FSub12_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585FSub12Bit0_Bit7, this.textBox585FSub12Bit8_Bit15, this.textBox585FSub12Bit16_Bit23, this.textBox585FSub12Bit24_Bit31, this.textBox585FSub12Bit32_Bit39, this.textBox585FSub12Bit40_Bit47, this.textBox585FSub12Bit48_Bit55, this.textBox585FSub12Bit56_Bit63);
        }

        private void parameterValueComponent0x585FSub13_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585FSub13Bit0_Bit7, this.textBox585FSub13Bit8_Bit15, this.textBox585FSub13Bit16_Bit23, this.textBox585FSub13Bit24_Bit31);
        }

        private void parameterValueComponent0x585FSub16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            this.ShowDiagnosisBytes(e, this.textBox585FSub16Bit0_Bit7, this.textBox585FSub16Bit8_Bit15, this.textBox585FSub16Bit16_Bit23, this.textBox585FSub16Bit24_Bit31);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooked only when the actionManager field holds a manager.
                if (this.actionManager != null)
                {
                    this.actionManager.ExecutionLevelChanged -= this.ActionManager_ExecutionLevelChanged;
                }

                // Disposes the designer's component container if one was created.
                this.components?.Dispose();
            }

            // The base call runs for both values of disposing so the control's own resources are
            // released.
            base.Dispose(disposing);
        }
    }
}
