using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Gui.Common;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput
{
    /// <summary>
    /// This text box displays a parameter value in decimal format. Parameter applying is done by pressing
    /// the enter key.
    /// </summary>
    public class ValueTextBoxControl : TextBox
    {
        #region fields
        private bool isValueChanged;
        private bool programaticChange;
        private decimal value;
        private DeviceState deviceState;
        private bool isEditable;
        private Font defaultFont;
        private Font editFont;
        /// <summary>
        /// This is null in design mode. Initialize and any connection handling depend on it being
        /// set.
        /// </summary>
        private IParameterManager ParameterManager { get; set; }
        public IParameter Parameter { get; set; }
        private IConnectionManager ConnectionManager { get; set; }
        private IDevice Device { get; set; }

        // Custom format string used instead of the format derived from the parameter.
        public string FormatString { get; set; }


        private Color defaultForeColor = Color.Empty;
        #endregion

        #region constructors and dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueTextBoxControl"/> class.
        /// </summary>
        public ValueTextBoxControl()
        {
            // An empty FormatString means the format is derived from the parameter's linear value
            // option.
            FormatString = string.Empty;
            Text = "0";

            // avoid loading managers in visual studio design mode 
            if (SystemManager.IsInitialized)
            {
                ParameterManager = SystemManager.GetService<IIndexParameterManager>();
                ConnectionManager = SystemManager.GetService<IConnectionManager>();
            }

            isValueChanged = false;
            IsValueValid = true;
            IsEditable = true;
        }
        private void SetDeviceSate(Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Online:
                    deviceState = DeviceState.Online;
                    break;
                case ConnectionState.Offline:
                    deviceState = DeviceState.Offline;
                    break;
                case ConnectionState.Error:
                    deviceState = DeviceState.Error;
                    break;
                default:
                    deviceState = DeviceState.Unknown;
                    break;
            }
            SetBackColor();
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            SetDeviceSate(ConnectionManager.GetConnectionState(Device));
        }

        public void Initialize(IDevice device)
        {
            Device = device;
            // The state is applied once right away, then kept current through the event. Calling
            // Initialize more than once subscribes the handler again.
            SetDeviceSate(ConnectionManager.GetConnectionState(Device));
            ConnectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing runs even when disposing is false.
            if(ConnectionManager != null)
            {
                ConnectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
            }
            
            if (disposing && editFont != null)
            {
                editFont.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region properties
        public decimal Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
                // This suppresses OnTextChanged, so setting the value from code does not mark the
                // field as edited.
                programaticChange = true;

                // Convert the number into a string
                string formatString = "{0:0}";
                if (Parameter != null)
                {
                    var lv = Parameter.Option as ILinearValue;
                    if (lv != null)
                    {
                        // Builds a fixed-decimal format. For example, AfterCommaDigits 2 gives
                        // "{0:0.00}", so 15 shows as "15.00". With 0 digits it gives "{0:0}".
                        string newFormat = "{0:0";
                        if (lv.AfterCommaDigits > 0)
                        {
                            newFormat += ".";
                        }
                        for (int i = 0; i < lv.AfterCommaDigits; i++)
                        {
                            newFormat += "0";
                        }
                        newFormat += "}";
                        formatString = newFormat;
                    }
                }
                if (!string.IsNullOrEmpty(FormatString))
                {
                    formatString = FormatString;
                }
                // Formatting uses the regional settings, as ConfirmEdit and ValidateInput parse
                // with them. The two must agree for a round trip to work.
                Text = string.Format(CultureSettings.RegionalSettings, formatString, value);
                
                programaticChange = false;

                // The new text is revalidated, but IsValueChanged keeps its previous state.
                ValidateInput();
            }
        }

        public DeviceState AppliedDeviceState
        {
            get
            {
                return deviceState;
            }

            set
            {
                deviceState = value;
                SetBackColor();
            }
        }

        private void SetBackColor()
        {
            // The error colour takes priority but leaves ReadOnly unchanged.
            if (deviceState == DeviceState.Error)
            {
                BackColor = Colors.ReadError;
                return;
            }

            if (IsEditable)
            {
                ReadOnly = false;
                if (deviceState == DeviceState.Offline)
                {
                    BackColor = Colors.OfflineValue;
                    return;
                }

                BackColor = Colors.DeviceValue;
                return;
            }
            ReadOnly = true;
            if (deviceState == DeviceState.Offline)
            {
                BackColor = Colors.OfflineReadOnlyValue;
                return;
            }

            BackColor = Colors.DeviceReadOnlyValue;
        }

        /// <summary>
        /// Gets a value indicating whether the value can be changed by mouse edit or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if the value can be changed; otherwise, <c>false</c>.
        /// </value>
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
                SetBackColor();
            }
        }
        #endregion
        #region methods

        /// <summary>
        /// Validates the input
        /// </summary>
        private void ValidateInput()
        {
            int denominator = 1;
            if (Parameter != null)
            {
                var linearValue = Parameter.Option as ILinearValue;
                if (linearValue != null)
                {
                    denominator = linearValue.Denominator;
                }
            }
            try
            {
                decimal tempval;
                if (decimal.TryParse(Text, NumberStyles.Number, CultureSettings.RegionalSettings, out tempval))
                {
                    // The value is only accepted if it still fits into an int once scaled to raw.
                    // For example, with denominator 100 the limit is about 21474836.47.
                    if ((tempval * denominator <= int.MaxValue) && (tempval * denominator >= int.MinValue))
                    {
                        IsValueValid = true;
                    }
                    else
                    {
                        IsValueValid = false;
                    }
                }
                else
                {
                    IsValueValid = false;
                }
            }
            catch
            {
                IsValueValid = false;
            }

            SetFont();
            SetForeColor();
        }

        /// <summary>
        /// Sets the color of the current fore.
        /// </summary>
        private void SetForeColor()
        {
            // The first fore colour seen is captured as the default, so it must be set before
            // validation first runs.
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = ForeColor;
            }

            if (!IsValueValid)
            {
                ForeColor = Colors.EditInvalid;
                return;
            }

            if (IsValueChanged)
            {
                ForeColor = Colors.EditChanged;
                return;
            }

            ForeColor = defaultForeColor;
        }

        /// <summary>
        /// Sets the font.
        /// Use an italic font for a changed value and a normal font otherwise.
        /// </summary>
        private void SetFont()
        {
            if (defaultFont == null)
            {
                defaultFont = Font;
            }

            if (editFont == null)
            {
                // The italic font is created once from the font in use at that time and is
                // disposed in Dispose.
                editFont = new Font(Font.FontFamily, Font.Size, FontStyle.Italic);
            }

            if (IsValueChanged)
            {
                Font = editFont;
            }
            else
            {
                Font = defaultFont;
            }
        }
        #endregion
        #region events
        public event EventHandler<EventArgs> ValueChanged;
        public event EventHandler<EventArgs> ValueConfirmed;
        public event EventHandler<EventArgs> EditCanceled;

        /// <summary>
        /// Called when text changed.
        /// Does nothing if we are in programatic change mode.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (programaticChange)
            {
                return;
            }

            // Setting this raises ValueChanged on every user edit.
            IsValueChanged = true;
            ValidateInput();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Called when a key in the text box is pressed.
        /// </summary>
        /// <param name="e">event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Marks the key as handled so the escape key is not processed any further.
                CancelEdit();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PreviewKeyDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PreviewKeyDownEventArgs"/> that contains the event data.</param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter with invalid text reverts the field instead of writing.
                if (IsValueValid)
                {
                    ConfirmEdit();
                }
                else
                {
                    CancelEdit();
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Preforms the actions for accepting a value change.
        /// </summary>
        private void ConfirmEdit()
        {
            // Reassigning Value reformats the text, and the listener then reads the new Value.
            // Because isValueChanged is cleared only afterwards, the italic font stays until then.
            Value = Convert.ToDecimal(Text, CultureSettings.RegionalSettings);
            if (ValueConfirmed != null)
            {
                ValueConfirmed(this, new EventArgs());
            }

            isValueChanged = false;
            SetForeColor();
            SetFont();
        }

        /// <summary>
        /// Preforms the action for canceling a value change.
        /// </summary>
        public void CancelEdit()
        {
            ShowLastValue();
            isValueChanged = false;
            IsValueValid = true;
            SetForeColor();
            SetFont();
            if (EditCanceled != null)
            {
                EditCanceled(this, new EventArgs());
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            // A pending edit is canceled when the control loses focus
            base.OnLeave(e);
            // Leaving the field drops any unconfirmed edit. Only Enter writes a value.
            if (IsValueChanged)
            {
                CancelEdit();
            }
        }
        #endregion
        #region helper methods

        /// <summary>
        /// Gets a value indicating whether [IsValue changed].
        /// </summary>
        /// <value>true if [IsValue changed]; otherwise, false.</value>
        [Browsable(false)]
        public bool IsValueChanged
        {
            get
            {
                return isValueChanged;
            }

            private set
            {
                isValueChanged = value;
                if (isValueChanged && ValueChanged != null)
                {
                    ValueChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [IsValue valid].
        /// </summary>
        /// <value>true if [IsValue valid]; otherwise, false.</value>
        [Browsable(false)]
        public bool IsValueValid { get; private set; }

        /// <summary>
        /// Replaces the value in the text box with the last known valid value.
        /// </summary>
        public void ShowLastValue()
        {
            // This uses default decimal formatting, not the parameter's format, so the text can
            // differ from what the Value setter would show.
            Text = Value.ToString(CultureSettings.RegionalSettings);

            SetBackColor();
        }
        #endregion
    }
}
