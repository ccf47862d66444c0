/*
 * Builds the digital-input parameter page for a device and keeps it in step with that device's
 * parameters. `Initialize` asks the parameter manager which parameters exist and chooses between
 * two layouts, one with and one without DI 6/7 and the assertion-level panel. It also fills a
 * connection label and, for inputs with several connections, a list button for each of DI 1 to 7.
 * At run time, value notifications for 2630:1 and 2630:2 swap images and show or hide the encoder
 * and frequency controls. A warning indicator raises events between `OnShow` and `OnHide` that
 * toggle the warning icon. `Initialize` must run before `OnShow`, because it creates the
 * indicator.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using Engineering;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Gui.ParameterDialogs;
    using Gui.ParameterToolbox;
    using GuiToolbox;
    using Lanrovel.Model.Device;

    public partial class DigitalInputControl : ParameterDialogBase
    {
        #region Private fields

        /// <summary>
        /// 9778 is hexadecimal 0x2632, so this is the id that the invert-bit control for DI 6 binds
        /// to as "I2632:6". Whether it exists decides whether DI 6/7 are shown.
        /// </summary>
        private static readonly IndexId ParameterId2632Sub6 = new IndexId(9778, 6);

        /// <summary>
        /// 9776 is hexadecimal 0x2630, so this matches the "I2630:1" id that the assertion-level
        /// control and its value component use.
        /// </summary>
        private static readonly IndexId ParameterId2630Sub1 = new IndexId(9776, 1);

        /// <summary>
        /// Matches "I2630:2", the id of the encoder-setup selector. Its allowed-value list decides
        /// whether that selector is shown.
        /// </summary>
        private static readonly IndexId ParameterId2630Sub2 = new IndexId(9776, 2);

        /// <summary>
        /// Product of every scale factor passed to `ScaleControl`. `Initialize` multiplies its
        /// hard-coded panel offset by this so the offset fits the current DPI or font scaling.
        /// </summary>
        private System.Drawing.SizeF currentScaleFactor = new SizeF(1, 1);

        /// <summary>
        /// One list per digital input. The numbers 11 to 17 are the arguments given to
        /// `GetConnectionsI2631` for DI 1 to 7. These lists are filled in `Initialize` and later
        /// passed to `ConnectionListForm` when the matching DI button is clicked.
        /// </summary>
        private IList<string> connectionList11;
        private IList<string> connectionList12;
        private IList<string> connectionList13;
        private IList<string> connectionList14;
        private IList<string> connectionList15;
        private IList<string> connectionList16;
        private IList<string> connectionList17;

        /// <summary>
        /// Created at the end of `Initialize` whether or not a parameter manager was found. It is
        /// activated in `OnShow`, deactivated in `OnHide` and disposed in `Dispose`.
        /// </summary>
        private MultipleDigitalInputWarningIndicator warningIndicator;
        /// <summary>
        /// Last value reported by the warning indicator. The handler stores it here so
        /// `UpdateWarningPictureBoxVisibility` can read it on the UI thread.
        /// </summary>
        private bool canIndicateWarning = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the designer layout. It then hides the three encoder-mode panels until a 2630:2
        /// value notification picks which one to show.
        /// </summary>
        public DigitalInputControl()
        {
            this.InitializeComponent();
            // `panelEncoderAb` and `panelFrequencyDirection` share the point (253, 280). The
            // 2630:2 handler never makes both visible, so they do not overlap on screen.
            this.panelEncoderAb.Visible = false;
            this.panelEncoderAb.Location = new System.Drawing.Point(253, 280);
            this.panelFrequency.Visible = false;
            this.panelFrequency.Location = new System.Drawing.Point(253, 305);
            this.panelFrequencyDirection.Visible = false;
            this.panelFrequencyDirection.Location = new System.Drawing.Point(253, 280);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the specified device. Called when control is loaded
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="description">The description.</param>
        /// <param name="container">The container.</param>
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            // The base call must run first because `this.Device` and `ParameterDialogContainer`,
            // used below and in the link handler, come from it.
            base.Initialize(device, description, container);

            // If no parameter manager service is registered, the whole topology and connection
            // block is skipped. The designer's visibilities stay as they are, and the connection
            // lists stay unset.
            var parameterManager = SystemManager.GetService<IParameterManager>();

            #region Link labels

            // inhibit starting + stopping
            this.linkLabelInhibitingStartingStopping.Text = Defines.GetDisplayName("PdIdFunctionAndIoSetup");
            // The tag holds the navigation key itself, separate from the localized display text.
            // `linkLabel_LinkClicked` sends the tag to `NavigateTo`.
            this.linkLabelInhibitingStartingStopping.Tag = "PdIdFunctionAndIoSetup";

            // encoder setup
            this.linkLabelEncoderSetup.Text = Defines.GetDisplayName("PdIdEncoderSetup");
            this.linkLabelEncoderSetup.Tag = "PdIdEncoderSetup";

            // frequency
            this.linkLabelFrequency.Text = Defines.GetDisplayName("PdIdSetpointSelection");
            this.linkLabelFrequency.Tag = "PdIdSetpointSelection";

            // frequency, direction qualifier
            this.linkLabelFrequencyDirection.Text = Defines.GetDisplayName("PdIdSetpointSelection");
            this.linkLabelFrequencyDirection.Tag = "PdIdSetpointSelection";

            #endregion

            #region Set toplogies
            // Each check below reads from the device's parameter set. The page therefore adapts to
            // the variant by the presence of parameters, not by any device type field.
            if (parameterManager != null)
            {
                // Set Assertion level invisible if 2630/1 does not exist
                if (parameterManager.GetParameter(this.Device, ParameterId2630Sub1) == null)
                {
                    // With no 2630:1 parameter, the assertion-level selector panel is hidden.
                    // `panel1` then moves up and left to take its place.
                    this.panel2.Visible = false;
                    // Offset (25, 5) is scaled and rounded. With an accumulated factor of 1.5, 25
                    // × 1.5 = 37.5 rounds to 38 and 5 × 1.5 = 7.5 rounds to 8. `Math.Round` rounds
                    // a midpoint to the even neighbour.
                    this.panel1.Location = new Point(System.Convert.ToInt32(Math.Round(25 * this.currentScaleFactor.Width)), System.Convert.ToInt32(Math.Round(5 * this.currentScaleFactor.Height)));
                    // With no 2630:1 to report a level, no value notification will change this
                    // image. The high-level picture is therefore fixed here.
                    this.pictureBoxAssertionLevel.Image = Resource.Assertion_Level_High__1__125x350;
                }

                // If 2632:6 exists, the application I/O picture and the DI 6/7 function, LED and
                // inversion controls are shown. Otherwise the standard I/O picture is used and
                // those six controls are hidden.
                if (parameterManager.GetParameter(this.Device, ParameterId2632Sub6) != null)
                {
                    this.pictureBoxDigitalInputConfiguration.Image = Resource.Digital_input_configuration_application_IO_475x350;
                    this.ledControl_60FD_000_21.Visible = true;
                    this.ledControl_60FD_000_22.Visible = true;
                    this.parameterControl_2633_006.Visible = true;
                    this.parameterControl_2633_007.Visible = true;
                    this.invertBitControl_2632_006.Visible = true;
                    this.invertBitControl_2632_007.Visible = true;
                }
                else
                {
                    this.pictureBoxDigitalInputConfiguration.Image = Resource.Digital_input_configuration_standard_IO_475x350;
                    this.ledControl_60FD_000_21.Visible = false;
                    this.ledControl_60FD_000_22.Visible = false;
                    this.parameterControl_2633_006.Visible = false;
                    this.parameterControl_2633_007.Visible = false;
                    this.invertBitControl_2632_006.Visible = false;
                    this.invertBitControl_2632_007.Visible = false;
                }

                // Either a missing parameter or an option that is not an `IAllowedValueList` gives
                // null here. That case falls into the hide branch below.
                IParameter parameter2630Sub2 = parameterManager.GetParameter(this.Device, ParameterId2630Sub2);
                IAllowedValueList allowedValueListOfSubParameter2630Sub2 = parameter2630Sub2 != null ? parameter2630Sub2.Option as IAllowedValueList : null;

                // The selector is shown only when there is a real choice. A list with a single
                // allowed value, or none, hides both the label and the control.
                if (allowedValueListOfSubParameter2630Sub2 != null && allowedValueListOfSubParameter2630Sub2.AllowedValues.Count > 1)
                {
                    this.label1.Visible = true;
                    this.parameterControl_2630_002.Visible = true;
                }
                else
                {
                    this.label1.Visible = false;
                    this.parameterControl_2630_002.Visible = false;
                }

                // The seven blocks below follow the same rule. For example, with three connections
                // the label shows the first sort text followed by ", ..." and the button opens the
                // full list. With one connection only that text is shown. With none the label is
                // empty.
                ConnectionHelper connectionHelper = new ConnectionHelper(device);

                // Show all connections for DI 1
                this.connectionList11 = connectionHelper.GetConnectionsI2631(11);
                // `Count` is read without a null check, so `GetConnectionsI2631` is expected to
                // return an empty list, not null, when there are no connections.
                if (this.connectionList11.Count > 0)
                {
                    // The button is only useful when the label cannot show every connection, that
                    // is with more than one.
                    if (this.connectionList11.Count > 1)
                    {
                        this.buttonDI1.Visible = true;
                        this.parameterDialogLabelDI1.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList11[0]));
                    }
                    else
                    {
                        this.buttonDI1.Visible = false;
                        this.parameterDialogLabelDI1.Text = ConnectionHelper.GetSortText(this.connectionList11[0]);
                    }
                }
                else
                {
                    // The label is cleared here and not hidden, so the layout keeps its place.
                    this.parameterDialogLabelDI1.Text = string.Empty;
                    this.buttonDI1.Visible = false;
                }

                // Show all connections for DI 2
                this.connectionList12 = connectionHelper.GetConnectionsI2631(12);
                if (this.connectionList12.Count > 0)
                {
                    if (this.connectionList12.Count > 1)
                    {
                        this.buttonDI2.Visible = true;
                        this.parameterDialogLabelDI2.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList12[0]));
                    }
                    else
                    {
                        this.buttonDI2.Visible = false;
                        this.parameterDialogLabelDI2.Text = ConnectionHelper.GetSortText(this.connectionList12[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI2.Text = string.Empty;
                    this.buttonDI2.Visible = false;
                }

                // Show all connections for DI 3
                this.connectionList13 = connectionHelper.GetConnectionsI2631(13);
                if (this.connectionList13.Count > 0)
                {
                    if (this.connectionList13.Count > 1)
                    {
                        this.buttonDI3.Visible = true;
                        this.parameterDialogLabelDI3.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...", 
                            ConnectionHelper.GetSortText(this.connectionList13[0]));
                    }
                    else
                    {
                        this.buttonDI3.Visible = false;
                        this.parameterDialogLabelDI3.Text = ConnectionHelper.GetSortText(this.connectionList13[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI3.Text = string.Empty;
                    this.buttonDI3.Visible = false;
                }

                // Show all connections for DI 4
                this.connectionList14 = connectionHelper.GetConnectionsI2631(14);
                if (this.connectionList14.Count > 0)
                {
                    if (this.connectionList14.Count > 1)
                    {
                        this.buttonDI4.Visible = true;
                        this.parameterDialogLabelDI4.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList14[0]));
                    }
                    else
                    {
                        this.buttonDI4.Visible = false;
                        this.parameterDialogLabelDI4.Text = ConnectionHelper.GetSortText(this.connectionList14[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI4.Text = string.Empty;
                    this.buttonDI4.Visible = false;
                }

                // Show all connections for DI 5
                this.connectionList15 = connectionHelper.GetConnectionsI2631(15);
                if (this.connectionList15.Count > 0)
                {
                    if (this.connectionList15.Count > 1)
                    {
                        this.buttonDI5.Visible = true;
                        this.parameterDialogLabelDI5.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList15[0]));
                    }
                    else
                    {
                        this.buttonDI5.Visible = false;
                        this.parameterDialogLabelDI5.Text = ConnectionHelper.GetSortText(this.connectionList15[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI5.Text = string.Empty;
                    this.buttonDI5.Visible = false;
                }

                // Show all connections for DI 6
                this.connectionList16 = connectionHelper.GetConnectionsI2631(16);
                if (this.connectionList16.Count > 0)
                {
                    if (this.connectionList16.Count > 1)
                    {
                        this.buttonDI6.Visible = true;
                        this.parameterDialogLabelDI6.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList16[0]));
                    }
                    else
                    {
                        this.buttonDI6.Visible = false;
                        this.parameterDialogLabelDI6.Text = ConnectionHelper.GetSortText(this.connectionList16[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI6.Text = string.Empty;
                    this.buttonDI6.Visible = false;
                }

                // Show all connections for DI 7
                this.connectionList17 = connectionHelper.GetConnectionsI2631(17);
                if (this.connectionList17.Count > 0)
                {
                    if (this.connectionList17.Count > 1)
                    {
                        this.buttonDI7.Visible = true;
                        this.parameterDialogLabelDI7.Text = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}, ...",
                            ConnectionHelper.GetSortText(this.connectionList17[0]));
                    }
                    else
                    {
                        this.buttonDI7.Visible = false;
                        this.parameterDialogLabelDI7.Text = ConnectionHelper.GetSortText(this.connectionList17[0]);
                    }
                }
                else
                {
                    this.parameterDialogLabelDI7.Text = string.Empty;
                    this.buttonDI7.Visible = false;
                }
            }

            // Multiple warning display
            this.warningIndicator = new MultipleDigitalInputWarningIndicator(device);
            #endregion
        }

        #region Event handling

        /// <summary>
        /// Called when [show].
        /// </summary>
        public override void OnShow()
        {
            // Subscribing before `Activate` lets any event raised during activation reach the
            // handler. The call after it then applies the flag already stored, in case no event
            // arrives.
            this.warningIndicator.IndicateWarning += this.WarningIndicator_OnIndicateWarning;
            this.warningIndicator.Activate();
            // This call needs `warningIndicator`, which `Initialize` creates. `OnShow` must
            // therefore follow `Initialize`.
            this.UpdateWarningPictureBoxVisibility();

            base.OnShow();
        }

        /// <summary>
        /// May be called from a thread other than the UI thread. The flag is stored first so the
        /// marshalled update reads the new value.
        /// </summary>
        private void WarningIndicator_OnIndicateWarning(object sender, IndicateWarningEventArgs e)
        {
            this.canIndicateWarning = e.CanIndicateWarning;
            // `Invoke` blocks until the UI thread has applied the visibility. Without marshalling,
            // setting `Visible` from a worker thread would touch a WinForms control off its owning
            // thread.
            if (this.pictureBoxWarning.InvokeRequired)
            {
                this.pictureBoxWarning.Invoke(new Action(this.UpdateWarningPictureBoxVisibility));
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility();
            }
        }

        /// <summary>
        /// Shared by `OnShow` and the warning event handler. It must run on the UI thread.
        /// </summary>
        private void UpdateWarningPictureBoxVisibility()
        {
            this.pictureBoxWarning.Visible = this.canIndicateWarning;
        }

        /// <summary>
        /// Mirrors `OnShow`. Deactivating and unsubscribing on each hide keeps repeated show/hide
        /// cycles from stacking duplicate handlers on the indicator.
        /// </summary>
        public override void OnHide()
        {
            this.warningIndicator.Deactivate();
            this.warningIndicator.IndicateWarning -= this.WarningIndicator_OnIndicateWarning;

            base.OnHide();
        }

        /// <summary>
        /// Wired in the designer to the value component for I2630:1. It swaps the assertion-level
        /// picture whenever a new value arrives.
        /// </summary>
        private void parameterValueComponent_2630_001_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Null or failed results are ignored, so the picture keeps whatever level was last
            // shown.
            if (e.ParameterResult == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // The raw `DeviceValue` is converted with the invariant culture. A value of 0 selects
            // the low-level image, and any other number, for example 1, selects the high-level
            // one.
            if (System.Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue, CultureInfo.InvariantCulture) == 0)
            {
                this.pictureBoxAssertionLevel.Image = Resource.Assertion_Level_Low__0__125x350;
            }
            else
            {
                this.pictureBoxAssertionLevel.Image = Resource.Assertion_Level_High__1__125x350;
            }
        }

        /// <summary>
        /// Shared by all four link labels. The target comes from the tag that `Initialize` set, so
        /// all links use the same handler.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel link = sender as LinkLabel;
            if (link != null)
            {
                // `ToString` is called on the tag directly, so every label wired here needs a
                // non-null tag from `Initialize` before it is clicked.
                if (!string.IsNullOrEmpty(link.Tag.ToString()))
                {
                    this.ParameterDialogContainer.NavigateTo(link.Tag.ToString());
                }
                else
                {
                    this.ParameterDialogContainer.NavigateTo("ToDo");
                }
            }
        }

        /// <summary>
        /// Wired to the I2630:2 value component. It reconfigures the encoder area for each input
        /// mode and shows exactly one panel, or none.
        /// </summary>
        private void parameterValueComponent_2630_002_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Ignored results leave the encoder area as it was, initially with all three panels
            // hidden by the constructor.
            if (e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null)
            {
                return;
            }

            // Unlike the 2630:1 handler, this one converts `Value` and not `DeviceValue`, using
            // the current culture.
            switch (System.Convert.ToInt32(e.ParameterResult.ParameterValue.Value))
            {
                // Modes 1 and 4 share a layout: the A/B panel, the 2C42:1 control, and DI 3 and DI
                // 4 LEDs (bits 18 and 19) hidden.
                case 1: // Encoder AB
                case 4: // Encoder AB + dir signal edge changes dir, DI6 enabled
                    this.pictureBoxEncoderSetup.Visible = true;
                    this.pictureBoxEncoderSetup.Image = Resource.x3_Encoder_2_125x175;

                    // The three panels are switched together in each case so that the two panels
                    // sharing a location are never visible at once.
                    this.panelEncoderAb.Visible = true;
                    this.panelFrequency.Visible = false;
                    this.panelFrequencyDirection.Visible = false;
                    this.parameterControl_2C42_001.Visible = true;
                    this.ledControl_60FD_000_18.Visible = false;
                    this.ledControl_60FD_000_19.Visible = false;
                    break;

                // Frequency mode uses the smaller picture and the frequency panel. Only the DI 3
                // LED (bit 18) is shown again.
                case 2: // Frequency and action, DI6 disabled
                    this.pictureBoxEncoderSetup.Visible = true;
                    this.pictureBoxEncoderSetup.Image = Resource.x3_Encoder_1_125x175;

                    this.panelEncoderAb.Visible = false;
                    this.panelFrequency.Visible = true;
                    this.panelFrequencyDirection.Visible = false;
                    this.parameterControl_2C42_001.Visible = false;
                    this.ledControl_60FD_000_18.Visible = true;
                    this.ledControl_60FD_000_19.Visible = false;
                    break;

                // Same picture as A/B mode but with the frequency-and-direction panel. Both the DI
                // 3 and DI 4 LEDs stay hidden.
                case 3: // Freuency+Direction, DI6 disabled
                    this.pictureBoxEncoderSetup.Visible = true;
                    this.pictureBoxEncoderSetup.Image = Resource.x3_Encoder_2_125x175;

                    this.panelEncoderAb.Visible = false;
                    this.panelFrequency.Visible = false;
                    this.panelFrequencyDirection.Visible = true;
                    this.parameterControl_2C42_001.Visible = false;
                    this.ledControl_60FD_000_18.Visible = false;
                    this.ledControl_60FD_000_19.Visible = false;
                    break;

                // Any other value, including 0, hides the encoder picture and all panels and shows
                // both LEDs again.
                default: // Cascading IO, DI6 disabled
                    this.pictureBoxEncoderSetup.Visible = false;

                    this.panelEncoderAb.Visible = false;
                    this.panelFrequency.Visible = false;
                    this.panelFrequencyDirection.Visible = false;
                    this.parameterControl_2C42_001.Visible = false;
                    this.ledControl_60FD_000_18.Visible = true;
                    this.ledControl_60FD_000_19.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Each DI button shows its own list in a modal dialog owned by this control. Buttons are
        /// only visible when `Initialize` found more than one connection.
        /// </summary>
        private void buttonDI1_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList11);
            dialog.ShowDialog(this);
        }

        private void buttonDI2_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList12);
            dialog.ShowDialog(this);
        }

        private void buttonDI3_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList13);
            dialog.ShowDialog(this);
        }

        private void buttonDI4_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList14);
            dialog.ShowDialog(this);
        }

        private void buttonDI5_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList15);
            dialog.ShowDialog(this);
        }

        private void buttonDI6_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList16);
            dialog.ShowDialog(this);
        }

        private void buttonDI7_Click(object sender, EventArgs e)
        {
            ConnectionListForm dialog = new ConnectionListForm(this.connectionList17);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// WinForms may call this more than once, for example for DPI and then for font scaling.
        /// The factors are therefore multiplied into `currentScaleFactor` instead of replacing it.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Example: a call with 1.25 and then one with 1.2 leaves the width factor at 1.5.
            this.currentScaleFactor = new SizeF(this.currentScaleFactor.Width * factor.Width, this.currentScaleFactor.Height * factor.Height);
        }

        /// <summary>
        /// Diposes the specified resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit `Dispose`, not from a finalizer.
            if (disposing)
            {
                if (this.warningIndicator != null)
                {
                    this.warningIndicator.Dispose();
                }

                // `components` owns the tooltip and both parameter value components, since the
                // designer created them with this container, so disposing it releases them too.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion
        #endregion
    }
}
