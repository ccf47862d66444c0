/*
 * Shows live I/O diagnosis for one device on a WinForms page. Parameter controls, LEDs and value
 * components all read from the single parameterMonitorComponent. Their result handlers switch
 * inversion pictures, LEDs, the relay image, encoder pictures and the encoder panel according to
 * the monitored values. Initialize must run with the device before the form is shown: it starts
 * the monitor, loads the connection lists for five digital outputs and two analog inputs into
 * labels and buttons, and creates the warning indicator that Shown dereferences. Shown attaches
 * and activates the warning indicator, FormClosing stops the monitor and detaches it, and Dispose
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Model.Device;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco;
using Lanrovel.Gui.ParameterToolbox;
using Strings = Lanrovel.Gui.Deviceixxx.ParameterDialogs.Strings;


namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    /// <summary>
    /// Diagnosis dialog page for i510 device I/O.
    /// </summary>
    public class Devicei510IoForm : Form
    {
        /// <summary>
        /// Connection lists for DO1 to DO5, filled in Initialize from GetConnectionsI2631 with
        /// indices 11 to 15. Each is kept after the label is built so its Connections button can
        /// show the whole list later.
        /// </summary>
        private IList<string> connectionListDO1;
        private IList<string> connectionListDO2;
        private IList<string> connectionListDO3;
        private IList<string> connectionListDO4;
        private IList<string> connectionListDO5;
        /// <summary>
        /// Connection lists for AI1 and AI2, filled from GetConnectionsI2860 with indices 2 and 3
        /// and shown with the FunctionBlock input type.
        /// </summary>
        private IList<string> connectionListAI1;
        private IList<string> connectionListAI2;       
        /// <summary>
        /// Created in Initialize, subscribed and activated in Shown, deactivated and unsubscribed
        /// in FormClosing, disposed in Dispose; stays null if Initialize never ran.
        /// </summary>
        private MultipleDigitalInputWarningIndicator warningIndicator;
        /// <summary>
        /// Last warning flag received from the indicator. It is written in the event handler,
        /// possibly off the UI thread, and read on the UI thread by
        /// UpdateWarningPictureBoxVisibility. It starts false, so the warning picture stays hidden
        /// until an event sets it.
        /// </summary>
        private bool canIndicateWarning;

        /// <summary>
        /// Builds the controls only; nothing is bound to a device until Initialize is called.
        /// </summary>
        public Devicei510IoForm()
        {
            InitializeComponent();
        }
        public void Initialize(IDevice device)
        {
            // The monitor gets the device before Start, since every control and value component
            // built in InitializeComponent takes its values through this one monitor.
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();

            // One helper serves all seven connection lookups below.
            ConnectionHelper connectionHelper = new ConnectionHelper(device);

            // Each list sets its label and button by the same three-way rule. With three
            // connections the label shows the first entry's sort text followed by ", ..." and the
            // button becomes visible. With exactly one it shows that text alone and the button is
            // hidden. With none the label is blank and the button hidden.
            this.connectionListDO1 = connectionHelper.GetConnectionsI2631(11);

            if (this.connectionListDO1.Count > 0)
            {
                if (this.connectionListDO1.Count > 1)
                {
                    this.buttonDO1Connections.Visible = true;
                    this.parameterDialogLabelDO1.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListDO1[0]));
                }
                else
                {
                    this.buttonDO1Connections.Visible = false;
                    this.parameterDialogLabelDO1.Text = ConnectionHelper.GetSortText(this.connectionListDO1[0]);
                }
            }
            else
            {
                this.parameterDialogLabelDO1.Text = string.Empty;
                this.buttonDO1Connections.Visible = false;
            }

            this.connectionListDO2 = connectionHelper.GetConnectionsI2631(12);

            if (this.connectionListDO2.Count > 0)
            {
                if (this.connectionListDO2.Count > 1)
                {
                    this.buttonDO2Connections.Visible = true;
                    this.parameterDialogLabelDO2.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListDO2[0]));
                }
                else
                {
                    this.buttonDO2Connections.Visible = false;
                    this.parameterDialogLabelDO2.Text = ConnectionHelper.GetSortText(this.connectionListDO2[0]);
                }
            }
            else
            {
                this.parameterDialogLabelDO2.Text = string.Empty;
                this.buttonDO2Connections.Visible = false;
            }

            this.connectionListDO3 = connectionHelper.GetConnectionsI2631(13);

            if (this.connectionListDO3.Count > 0)
            {
                if (this.connectionListDO3.Count > 1)
                {
                    this.buttonDO3Connections.Visible = true;
                    this.parameterDialogLabelDO3.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListDO3[0]));
                }
                else
                {
                    this.buttonDO3Connections.Visible = false;
                    this.parameterDialogLabelDO3.Text = ConnectionHelper.GetSortText(this.connectionListDO3[0]);
                }
            }
            else
            {
                this.parameterDialogLabelDO3.Text = string.Empty;
                this.buttonDO3Connections.Visible = false;
            }

            this.connectionListDO4 = connectionHelper.GetConnectionsI2631(14);

            if (this.connectionListDO4.Count > 0)
            {
                if (this.connectionListDO4.Count > 1)
                {
                    this.buttonDO4Connections.Visible = true;
                    this.parameterDialogLabelDO4.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListDO4[0]));
                }
                else
                {
                    this.buttonDO4Connections.Visible = false;
                    this.parameterDialogLabelDO4.Text = ConnectionHelper.GetSortText(this.connectionListDO4[0]);
                }
            }
            else
            {
                this.parameterDialogLabelDO4.Text = string.Empty;
                this.buttonDO4Connections.Visible = false;
            }

            // Same rule for DO5 with index 15, the last of the consecutive digital output indices
            // 11 to 15.
            this.connectionListDO5 = connectionHelper.GetConnectionsI2631(15);

            if (this.connectionListDO5.Count > 0)
            {
                if (this.connectionListDO5.Count > 1)
                {
                    this.buttonDO5Connections.Visible = true;
                    this.parameterDialogLabelDO5.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListDO5[0]));
                }
                else
                {
                    this.buttonDO5Connections.Visible = false;
                    this.parameterDialogLabelDO5.Text = ConnectionHelper.GetSortText(this.connectionListDO5[0]);
                }
            }
            else
            {
                this.parameterDialogLabelDO5.Text = string.Empty;
                this.buttonDO5Connections.Visible = false;
            }

            // The analog inputs use GetConnectionsI2860 instead of GetConnectionsI2631, with
            // indices 2 and 3, under the same label and button rule.
            this.connectionListAI1 = connectionHelper.GetConnectionsI2860(2);

            if (this.connectionListAI1.Count > 0)
            {
                if (this.connectionListAI1.Count > 1)
                {
                    this.buttonAI1Connections.Visible = true;
                    this.parameterDialogLabelAI1.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListAI1[0]));
                }
                else
                {
                    this.buttonAI1Connections.Visible = false;
                    this.parameterDialogLabelAI1.Text = ConnectionHelper.GetSortText(this.connectionListAI1[0]);
                }
            }
            else
            {
                this.parameterDialogLabelAI1.Text = string.Empty;
                this.buttonAI1Connections.Visible = false;
            }

            this.connectionListAI2 = connectionHelper.GetConnectionsI2860(3);

            if (this.connectionListAI2.Count > 0)
            {
                if (this.connectionListAI2.Count > 1)
                {
                    this.buttonAI2Connections.Visible = true;
                    this.parameterDialogLabelAI2.Text = string.Format(CultureInfo.InvariantCulture, "{0}, ...",
                        ConnectionHelper.GetSortText(this.connectionListAI2[0]));
                }
                else
                {
                    this.buttonAI2Connections.Visible = false;
                    this.parameterDialogLabelAI2.Text = ConnectionHelper.GetSortText(this.connectionListAI2[0]);
                }
            }
            else
            {
                this.parameterDialogLabelAI2.Text = string.Empty;
                this.buttonAI2Connections.Visible = false;
            }

            // Both encoder pictures get their images here but start hidden; only the I2630:2
            // result handler makes one of them visible.
            this.pictureBoxEncoderOneTrack.Image = Pictures.encoder_1_50x25;            
            this.pictureBoxEncoderOneTrack.Visible = false;
            this.pictureBoxEncoderTwoTrack.Image = Pictures.encoder_2_50x50;
            this.pictureBoxEncoderTwoTrack.Visible = false;

            // Created last and not yet subscribed; its handler is attached only in Shown, so
            // warnings reach the picture only after the form is shown.
            warningIndicator = new MultipleDigitalInputWarningIndicator(device);
        }
        /// <summary>
        /// The flag is stored before the visibility update so the marshalled call reads the new
        /// value. When the event arrives on another thread, InvokeRequired is true and the update
        /// runs synchronously on the picture box's UI thread.
        /// </summary>
        private void WarningIndicator_OnIndicateWarning(object sender, IndicateWarningEventArgs e)
        {
            canIndicateWarning = e.CanIndicateWarning;

            if (this.pictureBoxWarning.InvokeRequired == true)
            {
                this.pictureBoxWarning.Invoke(new Action(this.UpdateWarningPictureBoxVisibility));
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility();
            }
        }

        /// <summary>
        /// Also called from Shown to apply whatever flag is current at that moment.
        /// </summary>
        private void UpdateWarningPictureBoxVisibility()
        {
            this.pictureBoxWarning.Visible = canIndicateWarning;
        }

        /// <summary>
        /// Error results are skipped and leave the picture as it was. A value of 1 shows the NOT
        /// picture for DO1, and any other integer hides it. The X9 and DI1 to DI5 handlers below
        /// work the same way.
        /// </summary>
        private void parameterValueComponentI2635_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDO1.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        private void parameterValueComponentI2635_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotX9.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        private void parameterValueComponentI2632_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDI1.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }
        private void parameterValueComponentI2632_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDI2.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        private void parameterValueComponentI2632_3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDI3.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        private void parameterValueComponentI2632_4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDI4.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        private void parameterValueComponentI2632_5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            this.pictureBoxNotDI5.Visible = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 1;
        }

        /// <summary>
        /// Successful results are stored in buttonAI1.Tag for buttonAI_Click to read. The LED is on
        /// when any of bits 8 to 11 is set: 0x0300 &amp; 0xF00 is 0x300, so on; 0x00FF &amp; 0xF00
        /// is 0, so off.
        /// </summary>
        private void parameterValueComponentI2DA4_16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                return;
            }

            this.buttonAI1.Tag = e.ParameterResult.ParameterValue;
            this.ledControlAI1.LedState = (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) & 0xF00) != 0;
        }

        /// <summary>
        /// Same as the AI1 handler, for I2DA5:16, buttonAI2 and ledControlAI2.
        /// </summary>
        private void parameterValueComponentI2DA5_16_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                return;
            }

            this.buttonAI2.Tag = e.ParameterResult.ParameterValue;
            this.ledControlAI2.LedState = (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) & 0xF00) != 0;
        }

        /// <summary>
        /// Picks which I2DAA control is visible. Values 1 to 3 show I2DAA:1, and 4 or 5 show
        /// I2DAA:2. Any other value, such as 0 or 6, hides both.
        /// </summary>
        private void parameterValueComponentI2639_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                return;
            }

            int encoderIndex = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            if (encoderIndex >= 1 && encoderIndex <= 3)
            {
                parameterControlI2DAA_1.Visible = true;
                parameterControlI2DAA_2.Visible = false;
            }
            else if (encoderIndex >= 4 && encoderIndex <= 5)
            {
                parameterControlI2DAA_1.Visible = false;
                parameterControlI2DAA_2.Visible = true;
            }
            else
            {
                parameterControlI2DAA_1.Visible = false;
                parameterControlI2DAA_2.Visible = false;
            }
        }

        /// <summary>
        /// Zero selects the off image of the relay and any nonzero value the on image; the designer
        /// starts the picture on the off image.
        /// </summary>
        private void parameterValueComponentI4018_5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            Int32 value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            pictureBoxRelay.Image = value == 0 ? Pictures.X9_off_150x100 : Pictures.X9_on_150x100;
        }

        /// <summary>
        /// Shared by buttonAI1 and buttonAI2. Tag is null until the matching I2DA4:16 or I2DA5:16
        /// handler receives a result without error, so clicking earlier does nothing.
        /// </summary>
        private void buttonAI_Click(object sender, EventArgs e)
        {
            IParameterValue parameterValue = ((Button)sender).Tag as IParameterValue;
            if (parameterValue == null) return;

            // The using block disposes the bit list dialog after the modal call returns.
            using (BitListForm dialog = new BitListForm())
            {
                // The same parameter is passed for both of the first two arguments, followed by
                // the value itself.
                dialog.Initialize(parameterValue.Parameter, parameterValue.Parameter, parameterValue);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The LED tooltip is the parameter's full name followed by the bit 8 to 11 text, formatted
        /// with the regional culture settings rather than the invariant culture.
        /// </summary>
        private void parameterValueComponentI2DA4_16_Initialized(object sender, ParameterEventArgs e)
        {
            this.ledControlAI1.SetToolTipText(string.Format(CultureSettings.RegionalSettings, "{0} {1}", e.Parameter.FullName, Strings.Bit_8_9_10_11));
        }

        private void parameterValueComponentI2DA5_16_Initialized(object sender, ParameterEventArgs e)
        {
            this.ledControlAI2.SetToolTipText(string.Format(CultureSettings.RegionalSettings, "{0} {1}", e.Parameter.FullName, Strings.Bit_8_9_10_11));
        }

        /// <summary>
        /// Error results are skipped; this conversion uses the current culture rather than
        /// InvariantCulture. Values 1 and 4 show the two-track picture, hide the DO3 and DO4
        /// labels, and put the panel at (620, 265). Value 2 shows the one-track picture, keeps
        /// DO3's label, hides DO4's, and places the panel at (620, 280). Any other value hides both
        /// pictures and the panel and shows both labels. Only the labels are toggled: the DO3 and
        /// DO4 Connections buttons keep the visibility Initialize gave them.
        /// </summary>
        private void parameterValueComponentI2630_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError) return;
            int checkedEncoderTrace = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

            switch (checkedEncoderTrace)
            {
                case 0x1:
                case 0x4:
                    this.pictureBoxEncoderTwoTrack.Visible = true;
                    this.pictureBoxEncoderOneTrack.Visible = false;
                    this.parameterDialogLabelDO3.Visible = false;
                    this.parameterDialogLabelDO4.Visible = false;

                    this.panelEncoder.Visible = true;
                    this.panelEncoder.Location = new Point(620, 265);
                    break;

                case 0x2:
                    this.pictureBoxEncoderTwoTrack.Visible = false;
                    this.pictureBoxEncoderOneTrack.Visible = true;

                    this.parameterDialogLabelDO3.Visible = true;
                    this.parameterDialogLabelDO4.Visible = false;

                    this.panelEncoder.Visible = true;
                    this.panelEncoder.Location = new Point(620, 280);
                    break;
                default:
                    this.pictureBoxEncoderTwoTrack.Visible = false;
                    this.pictureBoxEncoderOneTrack.Visible = false;

                    this.parameterDialogLabelDO3.Visible = true;
                    this.parameterDialogLabelDO4.Visible = true;

                    this.panelEncoder.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// The analog input lists open with the FunctionBlock input type; the digital output
        /// handlers below use the one-argument constructor.
        /// </summary>
        private void buttonAI1Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListAI1,
                ConnectionListForm.InputType.FunctionBlock);
            dlg.ShowDialog(this);
        }

        private void buttonAI2Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListAI2,
                ConnectionListForm.InputType.FunctionBlock);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Shows the full DO1 list stored by Initialize; the button is visible only when that list
        /// holds more than one entry.
        /// </summary>
        private void buttonDO1Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListDO1);
            dlg.ShowDialog(this);
        }

        private void buttonDO2Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListDO2);
            dlg.ShowDialog(this);
        }

        private void buttonDO3Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListDO3);
            dlg.ShowDialog(this);
        }

        private void buttonDO4Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListDO4);
            dlg.ShowDialog(this);
        }

        private void buttonDO5Connections_Click(object sender, EventArgs e)
        {
            ConnectionListForm dlg = new ConnectionListForm(this.connectionListDO5);
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Undoes Shown in reverse: the monitor is stopped, the indicator deactivated, and the
        /// handler removed so no warning event reaches the closing form.
        /// </summary>
        private void Devicei510IoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            parameterMonitorComponent.Stop();
            warningIndicator.Deactivate();
            warningIndicator.IndicateWarning -= new EventHandler<IndicateWarningEventArgs>(WarningIndicator_OnIndicateWarning);
        }

        /// <summary>
        /// The handler is attached before Activate so that any event raised during activation is
        /// received. Start is called here as well as in Initialize. The final call applies the
        /// current flag and hides the picture if no event has set it yet.
        /// </summary>
        private void Devicei510IoForm_Shown(object sender, EventArgs e)
        {
            warningIndicator.IndicateWarning += new EventHandler<IndicateWarningEventArgs>(WarningIndicator_OnIndicateWarning);
            warningIndicator.Activate();

            parameterMonitorComponent.Start();
            UpdateWarningPictureBoxVisibility();
        }

        /// <summary>
        /// warningIndicator is null when Initialize never ran, hence the check. components holds
        /// the monitor, the value components and the tooltip, all created with this container, so
        /// disposing it releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != warningIndicator)
                {
                    warningIndicator.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        /// <summary>
        /// Designer layout. Each parameter control and LED is tied to the monitor by a ParameterId;
        /// the five DI LEDs read bits 16 to 20 of I60FD. Each value component wires its result
        /// handler, while ledControlAI1 and ledControlAI2 have no ParameterId and are driven only
        /// by the I2DA4:16 and I2DA5:16 handlers. Shown and FormClosing are hooked at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Devicei510IoForm));
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControlDI1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControlI2DAA_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControlDI2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlDI3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlDI4 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlDI5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlDO1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelAI1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelAI2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDO1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDO2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDO3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDO4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDO5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel11 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterValueComponentI2635_2 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2635_1 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2632_1 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2632_2 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2632_3 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2632_4 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2632_5 = new ParameterValueComponent(this.components);
            this.ledControlAI1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlAI2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.buttonAI1 = new System.Windows.Forms.Button();
            this.buttonAI2 = new System.Windows.Forms.Button();
            this.parameterValueComponentI2DA4_16 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2DA5_16 = new ParameterValueComponent(this.components);
            this.parameterValueComponentI2639_1 = new ParameterValueComponent(this.components);
            this.parameterControlI2DAA_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBoxNotX9 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDO1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDI5 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDI4 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDI3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDI2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxNotDI1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxRelay = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.parameterValueComponentI4018_5 = new ParameterValueComponent(this.components);
            this.pictureBoxEncoderTwoTrack = new System.Windows.Forms.PictureBox();
            this.panelEncoder = new System.Windows.Forms.Panel();
            this.parameterControl_2C42_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponentI2630_2 = new ParameterValueComponent(this.components);
            this.pictureBoxEncoderOneTrack = new System.Windows.Forms.PictureBox();
            this.buttonDO5Connections = new System.Windows.Forms.Button();
            this.buttonDO4Connections = new System.Windows.Forms.Button();
            this.buttonDO3Connections = new System.Windows.Forms.Button();
            this.buttonDO2Connections = new System.Windows.Forms.Button();
            this.buttonDO1Connections = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonAI2Connections = new System.Windows.Forms.Button();
            this.buttonAI1Connections = new System.Windows.Forms.Button();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotX9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDO1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderTwoTrack)).BeginInit();
            this.panelEncoder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderOneTrack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
             this.SuspendLayout();
            // 
            // parameterControl1
            // 
            this.parameterControl1.AllowEdit = false;
            this.parameterControl1.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.COB;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "I2634:1";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControlDI1
            // 
            this.ledControlDI1.BitExpression = null;
            this.ledControlDI1.BitIndex = 16;
            resources.ApplyResources(this.ledControlDI1, "ledControlDI1");
            this.ledControlDI1.Name = "ledControlDI1";
            this.ledControlDI1.ParameterId = "I60FD";
            this.ledControlDI1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDI1.TextRequired = false;
            // 
            // parameterControl2
            // 
            this.parameterControl2.AllowEdit = false;
            this.parameterControl2.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.DEC;
            resources.ApplyResources(this.parameterControl2, "parameterControl2");
            this.parameterControl2.Name = "parameterControl2";
            this.parameterControl2.ParameterId = "I2DA4:1";
            this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl3
            // 
            this.parameterControl3.AllowEdit = false;
            this.parameterControl3.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.DEC;
            resources.ApplyResources(this.parameterControl3, "parameterControl3");
            this.parameterControl3.Name = "parameterControl3";
            this.parameterControl3.ParameterId = "I2DA5:1";
            this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlI2DAA_1
            // 
            this.parameterControlI2DAA_1.AllowEdit = false;
            this.parameterControlI2DAA_1.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.DEC;
            resources.ApplyResources(this.parameterControlI2DAA_1, "parameterControlI2DAA_1");
            this.parameterControlI2DAA_1.Name = "parameterControlI2DAA_1";
            this.parameterControlI2DAA_1.ParameterId = "I2DAA:1";
            this.parameterControlI2DAA_1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl5
            // 
            this.parameterControl5.AllowEdit = false;
            this.parameterControl5.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.COB;
            resources.ApplyResources(this.parameterControl5, "parameterControl5");
            this.parameterControl5.Name = "parameterControl5";
            this.parameterControl5.ParameterId = "I2639:2";
            this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl6
            // 
            this.parameterControl6.AllowEdit = false;
            this.parameterControl6.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.COB;
            resources.ApplyResources(this.parameterControl6, "parameterControl6");
            this.parameterControl6.Name = "parameterControl6";
            this.parameterControl6.ParameterId = "I2634:2";
            this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControlDI2
            // 
            this.ledControlDI2.BitExpression = null;
            this.ledControlDI2.BitIndex = 17;
            resources.ApplyResources(this.ledControlDI2, "ledControlDI2");
            this.ledControlDI2.Name = "ledControlDI2";
            this.ledControlDI2.ParameterId = "I60FD";
            this.ledControlDI2.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDI2.TextRequired = false;
            // 
            // ledControlDI3
            // 
            this.ledControlDI3.BitExpression = null;
            this.ledControlDI3.BitIndex = 18;
            resources.ApplyResources(this.ledControlDI3, "ledControlDI3");
            this.ledControlDI3.Name = "ledControlDI3";
            this.ledControlDI3.ParameterId = "I60FD";
            this.ledControlDI3.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDI3.TextRequired = false;
            // 
            // ledControlDI4
            // 
            this.ledControlDI4.BitExpression = null;
            this.ledControlDI4.BitIndex = 19;
            resources.ApplyResources(this.ledControlDI4, "ledControlDI4");
            this.ledControlDI4.Name = "ledControlDI4";
            this.ledControlDI4.ParameterId = "I60FD";
            this.ledControlDI4.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDI4.TextRequired = false;
            // 
            // ledControlDI5
            // 
            this.ledControlDI5.BitExpression = null;
            this.ledControlDI5.BitIndex = 20;
            resources.ApplyResources(this.ledControlDI5, "ledControlDI5");
            this.ledControlDI5.Name = "ledControlDI5";
            this.ledControlDI5.ParameterId = "I60FD";
            this.ledControlDI5.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDI5.TextRequired = false;
            // 
            // ledControlDO1
            // 
            this.ledControlDO1.BitExpression = null;
            resources.ApplyResources(this.ledControlDO1, "ledControlDO1");
            this.ledControlDO1.Name = "ledControlDO1";
            this.ledControlDO1.ParameterId = "I4016:5";
            this.ledControlDO1.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControlDO1.TextRequired = false;
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterDialogLabelAI1
            // 
            resources.ApplyResources(this.parameterDialogLabelAI1, "parameterDialogLabelAI1");
            this.parameterDialogLabelAI1.Name = "parameterDialogLabelAI1";
            // 
            // parameterDialogLabelAI2
            // 
            resources.ApplyResources(this.parameterDialogLabelAI2, "parameterDialogLabelAI2");
            this.parameterDialogLabelAI2.Name = "parameterDialogLabelAI2";
            // 
            // parameterDialogLabel3
            // 
            resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            // 
            // parameterDialogLabel4
            // 
            resources.ApplyResources(this.parameterDialogLabel4, "parameterDialogLabel4");
            this.parameterDialogLabel4.Name = "parameterDialogLabel4";
            // 
            // parameterDialogLabelDO1
            // 
            resources.ApplyResources(this.parameterDialogLabelDO1, "parameterDialogLabelDO1");
            this.parameterDialogLabelDO1.Name = "parameterDialogLabelDO1";
            // 
            // parameterDialogLabelDO2
            // 
            resources.ApplyResources(this.parameterDialogLabelDO2, "parameterDialogLabelDO2");
            this.parameterDialogLabelDO2.Name = "parameterDialogLabelDO2";
            // 
            // parameterDialogLabelDO3
            // 
            resources.ApplyResources(this.parameterDialogLabelDO3, "parameterDialogLabelDO3");
            this.parameterDialogLabelDO3.Name = "parameterDialogLabelDO3";
            // 
            // parameterDialogLabelDO4
            // 
            resources.ApplyResources(this.parameterDialogLabelDO4, "parameterDialogLabelDO4");
            this.parameterDialogLabelDO4.Name = "parameterDialogLabelDO4";
            // 
            // parameterDialogLabelDO5
            // 
            resources.ApplyResources(this.parameterDialogLabelDO5, "parameterDialogLabelDO5");
            this.parameterDialogLabelDO5.Name = "parameterDialogLabelDO5";
            // 
            // parameterDialogLabel11
            // 
            resources.ApplyResources(this.parameterDialogLabel11, "parameterDialogLabel11");
            this.parameterDialogLabel11.Name = "parameterDialogLabel11";
            // 
            // parameterValueComponentI2635_2
            // 
            this.parameterValueComponentI2635_2.ParameterId = "I2635:2";
            this.parameterValueComponentI2635_2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2635_2.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2635_2_ParameterResultNotified);
            // 
            // parameterValueComponentI2635_1
            // 
            this.parameterValueComponentI2635_1.ParameterId = "I2635:1";
            this.parameterValueComponentI2635_1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2635_1.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2635_1_ParameterResultNotified);
            // 
            // parameterValueComponentI2632_1
            // 
            this.parameterValueComponentI2632_1.ParameterId = "I2632:1";
            this.parameterValueComponentI2632_1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2632_1.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2632_1_ParameterResultNotified);
            // 
            // parameterValueComponentI2632_2
            // 
            this.parameterValueComponentI2632_2.ParameterId = "I2632:2";
            this.parameterValueComponentI2632_2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2632_2.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2632_2_ParameterResultNotified);
            // 
            // parameterValueComponentI2632_3
            // 
            this.parameterValueComponentI2632_3.ParameterId = "I2632:3";
            this.parameterValueComponentI2632_3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2632_3.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2632_3_ParameterResultNotified);
            // 
            // parameterValueComponentI2632_4
            // 
            this.parameterValueComponentI2632_4.ParameterId = "I2632:4";
            this.parameterValueComponentI2632_4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2632_4.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2632_4_ParameterResultNotified);
            // 
            // parameterValueComponentI2632_5
            // 
            this.parameterValueComponentI2632_5.ParameterId = "I2632:5";
            this.parameterValueComponentI2632_5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2632_5.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2632_5_ParameterResultNotified);
            // 
            // ledControlAI1
            // 
            this.ledControlAI1.BitExpression = null;
            resources.ApplyResources(this.ledControlAI1, "ledControlAI1");
            this.ledControlAI1.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControlAI1.Name = "ledControlAI1";
            this.ledControlAI1.ParameterId = null;
            this.ledControlAI1.TextRequired = false;
            // 
            // ledControlAI2
            // 
            this.ledControlAI2.BitExpression = null;
            resources.ApplyResources(this.ledControlAI2, "ledControlAI2");
            this.ledControlAI2.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControlAI2.Name = "ledControlAI2";
            this.ledControlAI2.ParameterId = null;
            this.ledControlAI2.TextRequired = false;
            // 
            // buttonAI1
            // 
            resources.ApplyResources(this.buttonAI1, "buttonAI1");
            this.buttonAI1.Name = "buttonAI1";
            this.buttonAI1.UseVisualStyleBackColor = true;
            this.buttonAI1.Click += new System.EventHandler(this.buttonAI_Click);
            // 
            // buttonAI2
            // 
            resources.ApplyResources(this.buttonAI2, "buttonAI2");
            this.buttonAI2.Name = "buttonAI2";
            this.buttonAI2.UseVisualStyleBackColor = true;
            this.buttonAI2.Click += new System.EventHandler(this.buttonAI_Click);
            // 
            // parameterValueComponentI2DA4_16
            // 
            this.parameterValueComponentI2DA4_16.ParameterId = "I2DA4:16";
            this.parameterValueComponentI2DA4_16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2DA4_16.Initialized += new System.EventHandler<ParameterEventArgs>(this.parameterValueComponentI2DA4_16_Initialized);
            this.parameterValueComponentI2DA4_16.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2DA4_16_ParameterResultNotified);
            // 
            // parameterValueComponentI2DA5_16
            // 
            this.parameterValueComponentI2DA5_16.ParameterId = "I2DA5:16";
            this.parameterValueComponentI2DA5_16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2DA5_16.Initialized += new System.EventHandler<ParameterEventArgs>(this.parameterValueComponentI2DA5_16_Initialized);
            this.parameterValueComponentI2DA5_16.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2DA5_16_ParameterResultNotified);
            // 
            // parameterValueComponentI2639_1
            // 
            this.parameterValueComponentI2639_1.ParameterId = "I2639:1";
            this.parameterValueComponentI2639_1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2639_1.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2639_1_ParameterResultNotified);
            // 
            // parameterControlI2DAA_2
            // 
            this.parameterControlI2DAA_2.AllowEdit = false;
            this.parameterControlI2DAA_2.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.DEC;
            resources.ApplyResources(this.parameterControlI2DAA_2, "parameterControlI2DAA_2");
            this.parameterControlI2DAA_2.Name = "parameterControlI2DAA_2";
            this.parameterControlI2DAA_2.ParameterId = "I2DAA:2";
            this.parameterControlI2DAA_2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxNotX9
            // 
            this.pictureBoxNotX9.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotX9, "pictureBoxNotX9");
            this.pictureBoxNotX9.Name = "pictureBoxNotX9";
            this.pictureBoxNotX9.TabStop = false;
            // 
            // pictureBoxNotDO1
            // 
            this.pictureBoxNotDO1.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDO1, "pictureBoxNotDO1");
            this.pictureBoxNotDO1.Name = "pictureBoxNotDO1";
            this.pictureBoxNotDO1.TabStop = false;
            // 
            // pictureBoxNotDI5
            // 
            this.pictureBoxNotDI5.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDI5, "pictureBoxNotDI5");
            this.pictureBoxNotDI5.Name = "pictureBoxNotDI5";
            this.pictureBoxNotDI5.TabStop = false;
            // 
            // pictureBoxNotDI4
            // 
            this.pictureBoxNotDI4.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDI4, "pictureBoxNotDI4");
            this.pictureBoxNotDI4.Name = "pictureBoxNotDI4";
            this.pictureBoxNotDI4.TabStop = false;
            // 
            // pictureBoxNotDI3
            // 
            this.pictureBoxNotDI3.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDI3, "pictureBoxNotDI3");
            this.pictureBoxNotDI3.Name = "pictureBoxNotDI3";
            this.pictureBoxNotDI3.TabStop = false;
            // 
            // pictureBoxNotDI2
            // 
            this.pictureBoxNotDI2.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDI2, "pictureBoxNotDI2");
            this.pictureBoxNotDI2.Name = "pictureBoxNotDI2";
            this.pictureBoxNotDI2.TabStop = false;
            // 
            // pictureBoxNotDI1
            // 
            this.pictureBoxNotDI1.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.NOT_25x25;
            resources.ApplyResources(this.pictureBoxNotDI1, "pictureBoxNotDI1");
            this.pictureBoxNotDI1.Name = "pictureBoxNotDI1";
            this.pictureBoxNotDI1.TabStop = false;
            // 
            // pictureBoxRelay
            // 
            this.pictureBoxRelay.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.X9_off_150x100;
            resources.ApplyResources(this.pictureBoxRelay, "pictureBoxRelay");
            this.pictureBoxRelay.Name = "pictureBoxRelay";
            this.pictureBoxRelay.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.X3_i510_complete_275x375;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // parameterValueComponentI4018_5
            // 
            this.parameterValueComponentI4018_5.ParameterId = "I4018:5";
            this.parameterValueComponentI4018_5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI4018_5.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI4018_5_ParameterResultNotified);
            // 
            // pictureBoxEncoderTwoTrack
            // 
            resources.ApplyResources(this.pictureBoxEncoderTwoTrack, "pictureBoxEncoderTwoTrack");
            this.pictureBoxEncoderTwoTrack.Name = "pictureBoxEncoderTwoTrack";
            this.pictureBoxEncoderTwoTrack.TabStop = false;
            // 
            // panelEncoder
            // 
            this.panelEncoder.Controls.Add(this.parameterControl_2C42_006);
            resources.ApplyResources(this.panelEncoder, "panelEncoder");
            this.panelEncoder.Name = "panelEncoder";
            // 
            // parameterControl_2C42_006
            // 
            this.parameterControl_2C42_006.AllowEdit = false;
            this.parameterControl_2C42_006.LanrovelLayout = Lanrovel.Engineering.ParameterBook.LanrovelLayout.PSC;
            resources.ApplyResources(this.parameterControl_2C42_006, "parameterControl_2C42_006");
            this.parameterControl_2C42_006.Name = "parameterControl_2C42_006";
            this.parameterControl_2C42_006.ParameterId = "I2C42:6";
            this.parameterControl_2C42_006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponentI2630_2
            // 
            this.parameterValueComponentI2630_2.ParameterId = "I2630:2";
            this.parameterValueComponentI2630_2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponentI2630_2.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentI2630_2_ParameterResultNotified);
            // 
            // pictureBoxEncoderOneTrack
            // 
            resources.ApplyResources(this.pictureBoxEncoderOneTrack, "pictureBoxEncoderOneTrack");
            this.pictureBoxEncoderOneTrack.Name = "pictureBoxEncoderOneTrack";
            this.pictureBoxEncoderOneTrack.TabStop = false;
            // 
            // buttonDO5Connections
            // 
            resources.ApplyResources(this.buttonDO5Connections, "buttonDO5Connections");
            this.buttonDO5Connections.Name = "buttonDO5Connections";
            this.toolTip.SetToolTip(this.buttonDO5Connections, resources.GetString("buttonDO5Connections.ToolTip"));
            this.buttonDO5Connections.UseVisualStyleBackColor = true;
            this.buttonDO5Connections.Click += new System.EventHandler(this.buttonDO5Connections_Click);
            // 
            // buttonDO4Connections
            // 
            resources.ApplyResources(this.buttonDO4Connections, "buttonDO4Connections");
            this.buttonDO4Connections.Name = "buttonDO4Connections";
            this.toolTip.SetToolTip(this.buttonDO4Connections, resources.GetString("buttonDO4Connections.ToolTip"));
            this.buttonDO4Connections.UseVisualStyleBackColor = true;
            this.buttonDO4Connections.Click += new System.EventHandler(this.buttonDO4Connections_Click);
            // 
            // buttonDO3Connections
            // 
            resources.ApplyResources(this.buttonDO3Connections, "buttonDO3Connections");
            this.buttonDO3Connections.Name = "buttonDO3Connections";
            this.toolTip.SetToolTip(this.buttonDO3Connections, resources.GetString("buttonDO3Connections.ToolTip"));
            this.buttonDO3Connections.UseVisualStyleBackColor = true;
            this.buttonDO3Connections.Click += new System.EventHandler(this.buttonDO3Connections_Click);
            // 
            // buttonDO2Connections
            // 
            resources.ApplyResources(this.buttonDO2Connections, "buttonDO2Connections");
            this.buttonDO2Connections.Name = "buttonDO2Connections";
            this.toolTip.SetToolTip(this.buttonDO2Connections, resources.GetString("buttonDO2Connections.ToolTip"));
            this.buttonDO2Connections.UseVisualStyleBackColor = true;
            this.buttonDO2Connections.Click += new System.EventHandler(this.buttonDO2Connections_Click);
            // 
            // buttonDO1Connections
            // 
            resources.ApplyResources(this.buttonDO1Connections, "buttonDO1Connections");
            this.buttonDO1Connections.Name = "buttonDO1Connections";
            this.toolTip.SetToolTip(this.buttonDO1Connections, resources.GetString("buttonDO1Connections.ToolTip"));
            this.buttonDO1Connections.UseVisualStyleBackColor = true;
            this.buttonDO1Connections.Click += new System.EventHandler(this.buttonDO1Connections_Click);
            // 
            // buttonAI2Connections
            // 
            resources.ApplyResources(this.buttonAI2Connections, "buttonAI2Connections");
            this.buttonAI2Connections.Name = "buttonAI2Connections";
            this.toolTip.SetToolTip(this.buttonAI2Connections, resources.GetString("buttonAI2Connections.ToolTip"));
            this.buttonAI2Connections.UseVisualStyleBackColor = true;
            this.buttonAI2Connections.Click += new System.EventHandler(this.buttonAI2Connections_Click);
            // 
            // buttonAI1Connections
            // 
            resources.ApplyResources(this.buttonAI1Connections, "buttonAI1Connections");
            this.buttonAI1Connections.Name = "buttonAI1Connections";
            this.toolTip.SetToolTip(this.buttonAI1Connections, resources.GetString("buttonAI1Connections.ToolTip"));
            this.buttonAI1Connections.UseVisualStyleBackColor = true;
            this.buttonAI1Connections.Click += new System.EventHandler(this.buttonAI1Connections_Click);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.Pictures.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
            // 
            // Devicei510IoForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.buttonAI2Connections);
            this.Controls.Add(this.buttonAI1Connections);
            this.Controls.Add(this.buttonDO5Connections);
            this.Controls.Add(this.buttonDO4Connections);
            this.Controls.Add(this.buttonDO3Connections);
            this.Controls.Add(this.buttonDO2Connections);
            this.Controls.Add(this.buttonDO1Connections);
            this.Controls.Add(this.pictureBoxEncoderOneTrack);
            this.Controls.Add(this.panelEncoder);
            this.Controls.Add(this.pictureBoxEncoderTwoTrack);
            this.Controls.Add(this.parameterControlI2DAA_2);
            this.Controls.Add(this.buttonAI2);
            this.Controls.Add(this.buttonAI1);
            this.Controls.Add(this.ledControlAI2);
            this.Controls.Add(this.ledControlAI1);
            this.Controls.Add(this.parameterDialogLabel11);
            this.Controls.Add(this.parameterDialogLabelDO5);
            this.Controls.Add(this.parameterDialogLabelDO4);
            this.Controls.Add(this.parameterDialogLabelDO3);
            this.Controls.Add(this.parameterDialogLabelDO2);
            this.Controls.Add(this.parameterDialogLabelDO1);
            this.Controls.Add(this.parameterDialogLabel4);
            this.Controls.Add(this.parameterDialogLabel3);
            this.Controls.Add(this.parameterDialogLabelAI2);
            this.Controls.Add(this.parameterDialogLabelAI1);
            this.Controls.Add(this.parameterDialogLabel5);
            this.Controls.Add(this.ledControlDO1);
            this.Controls.Add(this.ledControlDI5);
            this.Controls.Add(this.ledControlDI4);
            this.Controls.Add(this.ledControlDI3);
            this.Controls.Add(this.ledControlDI2);
            this.Controls.Add(this.parameterControl6);
            this.Controls.Add(this.parameterControl5);
            this.Controls.Add(this.parameterControlI2DAA_1);
            this.Controls.Add(this.parameterControl3);
            this.Controls.Add(this.parameterControl2);
            this.Controls.Add(this.ledControlDI1);
            this.Controls.Add(this.parameterControl1);
            this.Controls.Add(this.pictureBoxNotX9);
            this.Controls.Add(this.pictureBoxNotDO1);
            this.Controls.Add(this.pictureBoxNotDI5);
            this.Controls.Add(this.pictureBoxNotDI4);
            this.Controls.Add(this.pictureBoxNotDI3);
            this.Controls.Add(this.pictureBoxNotDI2);
            this.Controls.Add(this.pictureBoxNotDI1);
            this.Controls.Add(this.pictureBoxRelay);
            this.Controls.Add(this.pictureBox1);
            this.Name = "Devicei510IoForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Devicei510IoForm_FormClosing);
            this.Shown += new System.EventHandler(this.Devicei510IoForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotX9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDO1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotDI1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderTwoTrack)).EndInit();
            this.panelEncoder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderOneTrack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Owns every non-control component created in InitializeComponent; disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The single monitor that every parameter control, LED and value component on the page is
        /// bound to; started in Initialize and Shown, stopped in FormClosing.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBoxRelay;
        private System.Windows.Forms.PictureBox pictureBoxNotDI1;
        private System.Windows.Forms.PictureBox pictureBoxNotDI2;
        private System.Windows.Forms.PictureBox pictureBoxNotDI3;
        private System.Windows.Forms.PictureBox pictureBoxNotDI4;
        private System.Windows.Forms.PictureBox pictureBoxNotDI5;
        private System.Windows.Forms.PictureBox pictureBoxNotDO1;
        private System.Windows.Forms.PictureBox pictureBoxNotX9;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAA_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl6;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI2;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI3;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI4;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI5;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDO1;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelAI1;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelAI2;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel4;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO1;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO2;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO3;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO4;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO5;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel11;
        private ParameterValueComponent parameterValueComponentI2635_2;
        private ParameterValueComponent parameterValueComponentI2635_1;
        private ParameterValueComponent parameterValueComponentI2632_1;
        private ParameterValueComponent parameterValueComponentI2632_2;
        private ParameterValueComponent parameterValueComponentI2632_3;
        private ParameterValueComponent parameterValueComponentI2632_4;
        private ParameterValueComponent parameterValueComponentI2632_5;
        /// <summary>
        /// Unbound to the monitor; their state comes from the I2DA4:16 and I2DA5:16 result
        /// handlers.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlAI1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlAI2;
        /// <summary>
        /// Their Tag holds the latest parameter value, which buttonAI_Click opens in a bit list
        /// dialog.
        /// </summary>
        private System.Windows.Forms.Button buttonAI1;
        private System.Windows.Forms.Button buttonAI2;
        private ParameterValueComponent parameterValueComponentI2DA4_16;
        private ParameterValueComponent parameterValueComponentI2DA5_16;
        private ParameterValueComponent parameterValueComponentI2639_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAA_2;
        private ParameterValueComponent parameterValueComponentI4018_5;
        private System.Windows.Forms.PictureBox pictureBoxEncoderTwoTrack;
        /// <summary>
        /// Holds the I2C42:6 control and is shown, hidden and moved by the I2630:2 handler.
        /// </summary>
        private System.Windows.Forms.Panel panelEncoder;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2C42_006;
        private ParameterValueComponent parameterValueComponentI2630_2;
        private System.Windows.Forms.PictureBox pictureBoxEncoderOneTrack;
        private System.Windows.Forms.Button buttonDO5Connections;
        private System.Windows.Forms.Button buttonDO4Connections;
        private System.Windows.Forms.Button buttonDO3Connections;
        private System.Windows.Forms.Button buttonDO2Connections;
        private System.Windows.Forms.Button buttonDO1Connections;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button buttonAI2Connections;
        private System.Windows.Forms.Button buttonAI1Connections;
        /// <summary>
        /// Its visibility mirrors canIndicateWarning and is only ever set through
        /// UpdateWarningPictureBoxVisibility.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxWarning;
    }
}
