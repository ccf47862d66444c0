namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using Lanrovel.Engineering;
	using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Services;
	using Lanrovel.Gui.Common;
	using Lanrovel.Model.Device;

	/// <summary>
	/// This class represents a custom textbox control fo editing parameter values.
	/// </summary>
	public class ValueTextBoxControl : TextBox
	{
		private bool isValueChanged;
		/// <summary>
		/// Programatic change is internal use while updating control values
		/// </summary>
		private bool programaticChange = false;
		/// <summary>
		/// Numeric value of the control if it is numeric
		/// </summary>
		private decimal value;
		private DeviceState deviceState = DeviceState.Unknown;
		private bool isEditable;
		private Font defaultFont;
		private Font editFont;
		private IParameterManager ParameterManager { get; set; }
		public IParameter Parameter { get; set; }
		public string FormatString { get; set; }

		/// <summary>
		/// Gets or sets the connection manager.
		/// </summary>
		/// <value>The connection manager.</value>
		private IConnectionManager ConnectionManager { get; set; }
		/// <summary>
		/// Gets or sets the Device.
		/// </summary>
		/// <value>The app device.</value>
		private IDevice Device { get; set; }
		/// <summary>
		/// Defined color
		/// </summary>
		private Color defaultForeColor = Color.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueTextBoxControl"/> class.
		/// </summary>
		public ValueTextBoxControl()
		{
			this.FormatString = string.Empty;
			// Start text matches the initial zero value so validation parses it.
			this.Text = "0";
			if (SystemManager.IsInitialized)
			{
				this.ParameterManager = SystemManager.GetService<IIndexParameterManager>();
				this.ConnectionManager = SystemManager.GetService<IConnectionManager>();
			}

			isValueChanged = false;
			IsValueValid = true;
			this.IsEditable = true;
		}

		/// <summary>
		/// Sets the device sate.
		/// </summary>
		/// <param name="state">The state.</param>
		private void SetDeviceSate(Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState state)
		{
			switch (state)
			{
				case Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected:
					deviceState = DeviceState.Online;
					break;
				case Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Disconnected:
					deviceState = DeviceState.Offline;
					break;
				case Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Error:
					deviceState = DeviceState.Error;
					break;
				default:
					deviceState = DeviceState.Unknown;
					break;
			}

			this.SetBackColor();
		}

		/// <summary>
		///  Connection state has been changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="deviceEventArgs"></param>
		private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
		{
			this.SetDeviceSate(this.ConnectionManager.GetConnectionState(this.Device));
		}

		/// <summary>
		/// Initialize the control
		/// </summary>
		/// <param name="device">Device type</param>
		public void Initialize(IDevice device)
		{
			this.Device = device;
			// Requires the ConnectionManager, which exists only when SystemManager was initialized
			// at construction.
			this.SetDeviceSate(this.ConnectionManager.GetConnectionState(this.Device));
			this.ConnectionManager.ConnectionStateChanged += this.ConnectionManagerOnConnectionStateChanged;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Unsubscribes on every Dispose call, finalizer included, so the manager no longer
			// holds this control.
			if (this.ConnectionManager != null)
			{
				this.ConnectionManager.ConnectionStateChanged -= this.ConnectionManagerOnConnectionStateChanged;
			}

			if (disposing && this.editFont != null)
			{
				this.editFont.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public decimal Value
		{
			get
			{
				return value;
			}

			set
			{
				this.value = value;
				this.programaticChange = true;
				// Default shows whole numbers; a linear option adds its decimal places, e.g.
				// AfterCommaDigits 2 gives "{0:0.00}"; a non-empty FormatString overrides both.
				string format = "{0:0}";
				if (this.Parameter != null)
				{
					var linearValue = this.Parameter.Option as ILinearValue;
					if (linearValue != null)
					{
						string currentFormat = "{0:0";
						if (linearValue.AfterCommaDigits > 0)
						{
							currentFormat += ".";
						}

						for (int i = 0; i < linearValue.AfterCommaDigits; i++)
						{
							currentFormat += "0";
						}

						currentFormat += "}";
						format = currentFormat;
					}
				}

				if (!string.IsNullOrEmpty(this.FormatString))
				{
					format = this.FormatString;
				}

				// Formatted with the regional settings, so the text uses the user's decimal
				// separator, which later parsing must accept.
				this.Text = string.Format(Engineering.CultureSettings.RegionalSettings, format, value);
				this.programaticChange = false;
				// Revalidates after a programmatic change so an earlier invalid state is cleared.
				this.ValidateInput();
			}
		}

		/// <summary>
		/// Sets device state on parameter
		/// </summary>
		public DeviceState AppliedDeviceState
		{
			get
			{
				return deviceState;
			}

			set
			{
				deviceState = value;
				this.SetBackColor();
			}
		}

		/// <summary>
		/// Sets parameter color
		/// </summary>
		private void SetBackColor()
		{
			// A read error colour wins over editability and leaves ReadOnly as it was.
			if (deviceState == DeviceState.Error)
			{
				this.BackColor = Colors.ReadError;
				return;
			}

			if (this.IsEditable)
			{
				this.ReadOnly = false;
				if (deviceState == DeviceState.Offline)
				{
					this.BackColor = Colors.OfflineValue;
					return;
				}

				this.BackColor = Colors.DeviceValue;
			}
			else
			{
				this.ReadOnly = true;
				if (deviceState == DeviceState.Offline)
				{
					this.BackColor = Colors.OfflineReadOnlyValue;
					return;
				}

				this.BackColor = Colors.DeviceReadOnlyValue;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this control is editable..
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is editable; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(true)]
		public bool IsEditable
		{
			get
			{
				return isEditable;
			}

			set
			{
				this.isEditable = value;
				this.SetBackColor();
			}
		}

		/// <summary>
		/// Validates the input.
		/// </summary>
		private void ValidateInput()
		{ // ignore exceptions
			// The typed value is checked to still fit an int once multiplied by the Denominator,
			// e.g. with 100 anything above 21474836.47 is invalid.
			int divident = 1;
			if (this.Parameter != null)
			{
				var linearValue = this.Parameter.Option as ILinearValue;
				if (linearValue != null)
				{
					divident = linearValue.Denominator; // Getting Denominator value
				}
			}

			try
			{
				decimal decValue;
				// Validating denominator
				if (decimal.TryParse(this.Text, NumberStyles.Number, Engineering.CultureSettings.RegionalSettings, out decValue))
				{
					if ((decValue * divident <= int.MaxValue) && (decValue * divident >= int.MinValue))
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

			this.SetFont();
			this.SetForeColor();
		}

		/// <summary>
		/// Sets the color of the fore.
		/// </summary>
		private void SetForeColor()
		{
			// Captures the first fore colour as the default so later colour changes can be undone.
			if (defaultForeColor.IsEmpty)
			{
				this.defaultForeColor = this.ForeColor;
			}

			if (!this.IsValueValid)
			{
				this.ForeColor = Colors.EditInvalid;
				return;
			}

			if (this.IsValueChanged)
			{
				this.ForeColor = Colors.EditChanged;
				return;
			}

			this.ForeColor = defaultForeColor;
		}

		/// <summary>
		/// Sets the font.
		/// </summary>
		private void SetFont()
		{
			if (this.defaultFont == null)
			{
				this.defaultFont = this.Font;
			}

			if (this.editFont == null)
			{
				// Italic copy of the current font marks unconfirmed edits; it is created once and
				// disposed with the control.
				this.editFont = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Italic);
			}

			if (this.IsValueChanged)
			{
				this.Font = this.editFont;
				return;
			}

			this.Font = this.defaultFont;
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="e">null.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			if (this.programaticChange)
			{
				return;
			}

			// Only user typing reaches here; it marks the value changed and raises ValueChanged.
			this.IsValueChanged = true;
			this.ValidateInput();
			base.OnTextChanged(e); // keep this line to not disturb existining behavior
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="e">null.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{ // ESC==>cancel control
				this.CancelEdit();
				e.Handled = true;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="e">null.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Return commits a valid entry; an invalid one is thrown away and the last value
				// restored.
				if (this.IsValueValid)
				{
					this.ConfirmEdit();
				}
				else
				{
					this.CancelEdit();
				}
			}

			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		///  Sets confirmed value
		/// </summary>
		private void ConfirmEdit()
		{
			// Reparses the text to normalise its format; ValueConfirmed handlers read Value, so it
			// must be set before the event.
			this.Value = Convert.ToDecimal(this.Text, Engineering.CultureSettings.RegionalSettings);
			
			if (this.ValueConfirmed != null)
			{
				this.ValueConfirmed(this, new EventArgs());
			}

			// Cleared through the field, not the property, so ValueChanged is not raised.
			this.isValueChanged = false;

			this.SetForeColor();
			this.SetFont();
		}

		/// <summary>
		/// Cancels the edit.
		/// </summary>
		public void CancelEdit()
		{
			this.ShowLastValue();
			this.isValueChanged = false;
			this.IsValueValid = true;
			this.SetForeColor();
			this.SetFont();
			if (this.EditCanceled != null)
			{
				this.EditCanceled(this, new EventArgs());
			}
		}

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="e">null.</param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Leaving the box with an unconfirmed edit discards it; only Return writes a value.
			if (this.IsValueChanged)
			{
				this.CancelEdit();
			}
		}

		/// <summary>
		/// Event raised on value changed
		/// </summary>
		public event EventHandler<EventArgs> ValueChanged;

		/// <summary>
		/// Event raised on value confirmed
		/// </summary>
		public event EventHandler<EventArgs> ValueConfirmed;

		/// <summary>
		/// Event raised on edit canceled
		/// </summary>
		public event EventHandler<EventArgs> EditCanceled;

		/// <summary>
		///  Gets a value indicating if the value is changed
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is value changed; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.Browsable(false)]
		public bool IsValueChanged
		{
			get
			{
				return this.isValueChanged;
			}

			private set
			{
				this.isValueChanged = value;
				if (this.isValueChanged)
				{
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, new EventArgs());
					}
				}
			}
		}

		/// <summary>
		/// Gets if value is valid or not.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [this instance is value valid]; otherwise, <c>false</c>.
		/// </value>
		[System.ComponentModel.Browsable(false)]
		public bool IsValueValid { get; private set; }

		/// <summary>
		/// Shows the last value.
		/// </summary>
		public void ShowLastValue()
		{
			// Uses ToString with the regional settings, which ConfirmEdit parses with, instead of
			// the format from Value, so decimal places can differ from normal display.
			this.Text = this.Value.ToString(Engineering.CultureSettings.RegionalSettings);
			this.SetBackColor();
		}
	}
}
