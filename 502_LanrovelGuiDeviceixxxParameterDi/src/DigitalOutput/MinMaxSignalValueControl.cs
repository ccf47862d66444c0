/*
 * Shows one minimum or maximum signal limit as a scaled decimal and writes user edits back to the
 * device as a raw integer. Two value components feed it: the function parameter's notifications
 * choose which device parameter supplies the scaling denominator, unit and number format, and the
 * value parameter's notifications supply the raw integer that is divided by that denominator for
 * display. A confirmed edit is multiplied back by the same denominator and written through the
 * parameter manager. Write access protection and the ignore switch decide whether the text box can
 * be edited. The monitor must be set so that Initialize runs and stores the parameter before any
 * Notify or edit reaches it.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using ApplicationSwitches = Lanrovel.Engineering.ApplicationController.Contracts.Services.ApplicationSwitches;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput;
using System.Globalization;
using System.ComponentModel;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalOutput
{
	/// <summary>
	/// This class represents a combination of refernce number, parameter description and parameter value for min and max values.
	/// </summary>
	public class MinMaxSignalValueControl : UserControl, IParameterMonitorClient
	{
		private IParameter currentParameter;
		private IParameterMonitor parameterMonitor;
		private string parameterId;
		private string parameterIdFunction;
		private bool hasWriteProtection;
		private int parameterValueFunction;
		/// <summary>
		/// Last raw integer from the value parameter, kept so that a later change of Denominator
		/// can redisplay it with the new scaling.
		/// </summary>
		private int rawValue;
		private IContainer components;
		private Label label1;
		private Label label2;
		private ParameterControl parameterControlMinMaxignal;
		private ValueTextBoxControl valueTextBoxControlMinMaxValue;
		private ParameterValueComponent parameterValueComponentFunction;
		private ParameterValueComponent parameterValueComponentValue;
		private ReferenceNumberControl referenceNumberControl1;
		private IParameterManager ParameterManager { get; set; }
		private IApplicationController ApplicationController { get; set; }
		/// <summary>
		/// Parameter conmtainer for getting WriteProtection upfate for device
		/// </summary>
		private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }
		/// <summary>
		/// Write protection state of device
		/// </summary>
		private WriteProtectionState WapState { get; set; }
		private bool allowEdit = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="MinMaxSignalValueControl"/> class.
		/// </summary>
		public MinMaxSignalValueControl()
		{
			this.InitializeComponent();
			// Services exist only at run time, so in the designer the control has no manager and
			// takes no write protection events.
			if (SystemManager.IsInitialized)
			{
				this.ParameterManager = SystemManager.GetService<IIndexParameterManager>();
				this.ApplicationController = SystemManager.GetService<IApplicationController>();
				this.WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
				this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged +=
					this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
				// With the ignore switch set, the control starts protected, and the state handler
				// keeps it protected as long as the switch stays set.
				if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.IgnoreWriteProtection))
				{
					this.SetWriteProtection(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the app limit.
		/// </summary>
		/// <value>The app limit.</value>
		[Category("Behavior")]
		[DefaultValue(MinMaxLimit.Min)]
		public MinMaxLimit Limit { get; set; }

		/// <summary>
		/// Gets or sets the Device.
		/// </summary>
		/// <value>The app device.</value>
		public IDevice Device { get; set; }

		/// <summary>
		/// This property is used to inject the parameter monitor.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(null)]
		public IParameterMonitor ParameterMonitor
		{
			get
			{
				return this.parameterMonitor;
			}

			set
			{
				// The old monitor is unregistered first so that this control never gets
				// notifications from two monitors.
				if (this.parameterMonitor != null)
				{
					this.parameterMonitor.Unregister(this);
				}

				this.parameterMonitor = value;
				// The child components share this monitor; without it their
				// ParameterResultNotified handlers, which drive scaling and the displayed value,
				// would never run.
				this.parameterControlMinMaxignal.ParameterMonitor = this.parameterMonitor;
				this.parameterValueComponentFunction.ParameterMonitor = this.parameterMonitor;
				this.parameterValueComponentValue.ParameterMonitor = this.parameterMonitor;
				if (this.parameterMonitor != null)
				{
					this.parameterMonitor.Register(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the parameter id. For instance Direct ID and ElreVia ID are supported.
		/// </summary>
		/// <value>The parameter id.</value>
		[Category("Behavior")]
		[DefaultValue("")]
		public string ParameterId
		{
			get
			{
				return parameterId;
			}

			set
			{
				parameterId = value;
				// The same id feeds the read-only parameter control and the value component whose
				// notifications set rawValue.
				this.parameterControlMinMaxignal.ParameterId = this.parameterId;
				this.parameterValueComponentValue.ParameterId = parameterId;
			}
		}

		/// <summary>
		/// Gets or sets the parameter id. For instance Direct ID and ElreVia ID are supported.
		/// </summary>
		/// <value>The parameter id.</value>
		[Category("Behavior")]
		[DefaultValue("")]
		public string ParameterIdFunction
		{
			get
			{
				return this.parameterIdFunction;
			}

			set
			{
				this.parameterIdFunction = value;
				this.parameterValueComponentFunction.ParameterId = this.parameterIdFunction;
			}
		}

		/// <summary>
		/// Initializes the specified parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <exception cref="System.ArgumentNullException">If parameter is null.</exception>
		public void Initialize(IParameter parameter)
		{
			if (parameter == null) throw new ArgumentNullException("parameter");
			this.Visible = true;
			this.currentParameter = parameter;
			// Pulls the current protection state right away rather than waiting for the next
			// change event; the handler only acts if the state differs from the stored WapState.
			this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(null, null);
		}

		/// <summary>
		/// Releases the specified parameter.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public void Release(IParameter parameter)
		{
			this.currentParameter = null;
		}

		/// <summary>
		/// Notifies parameter not found. This method is called, if the parameter which is configured to be displayed by this client can not be found in the device model.
		/// </summary>
		public void NotifyParameterNotFound()
		{
			this.Visible = false;
		}

		/// <summary>
		/// Notifies the specified new value for the parameter result.
		/// </summary>
		/// <param name="parameterResult">The new parameter result.</param>
		public void Notify(IParameterResult parameterResult)
		{
			if (parameterResult == null) return;

			// Results for any parameter other than the one given to Initialize are ignored.
			if (parameterResult.Parameter.Id.IdString != currentParameter.Id.IdString) return;

			if (parameterResult.HasError)
			{
				valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Error;
				valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Error;
				return;
			}

			// DatasetValues shows the value as offline and ReadFromDevice as online; any other
			// source keeps the previous device state.
			if (parameterResult.DataSource == ParameterValueDataSource.DatasetValues)
			{
				valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Offline;
			}
			else if (parameterResult.DataSource == ParameterValueDataSource.ReadFromDevice)
			{
				valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Online;
			}

			valueTextBoxControlMinMaxValue.Value = GetDisplayValue(Convert.ToInt32(parameterResult.ParameterValue.Value));
		}

		/// <summary>
		/// This property decides whether the display parameter value may be changed by the user.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool AllowEdit
		{
			get
			{
				return allowEdit;
			}

			set
			{
				allowEdit = value;
				this.UpdateEditState();
			}
		}

		/// <summary>
		/// Sets the write protection.
		/// </summary>
		/// <param name="isProtected">if set to <c>true</c> [is protected].</param>
		public void SetWriteProtection(bool isProtected)
		{
			hasWriteProtection = isProtected;
			// Write protection also resets AllowEdit, so a later AllowEdit = true does not lift
			// protection; UpdateEditState checks hasWriteProtection before allowEdit.
			allowEdit = !isProtected;
			this.UpdateEditState();
		}


		/// <summary>
		/// Protection wins over AllowEdit: while hasWriteProtection is true, the box stays
		/// read-only whatever allowEdit holds.
		/// </summary>
		private void UpdateEditState()
		{
			if (hasWriteProtection)
			{
				valueTextBoxControlMinMaxValue.IsEditable=false;
				return;
			}

			valueTextBoxControlMinMaxValue.IsEditable = allowEdit;
		}

		private void valueTextBoxControl_ValueConfirmed(object sender, EventArgs e)
		{
			this.CalculateMinMaxLimit();
		}

		void CalculateMinMaxLimit()
		{
			// Converts the shown decimal back to a raw integer, then to the parameter's own data
			// type with the invariant culture. This needs currentParameter, which Release sets to
			// null.
			object newValue = Convert.ChangeType(GetRawValue(this.valueTextBoxControlMinMaxValue.Value), this.currentParameter.ValueDataType, CultureInfo.InvariantCulture);
			IParameterValue parameterValue = ParameterManager.CreateParameterValue(this.currentParameter, null,
				newValue);
			ParameterManager.Write(parameterValue);
		}

		/// <summary>
		/// With Denominator 10, a raw 235 is shown as 23.5; a denominator of zero or less shows the
		/// raw value unchanged.
		/// </summary>
		public decimal GetDisplayValue(Int32 value)
		{
			if (Denominator > 0)
			{
				return Convert.ToDecimal((decimal)value / Denominator);
			}

			return Convert.ToDecimal(value);
		}

		/// <summary>
		/// Inverse of GetDisplayValue: with Denominator 10, 23.5 becomes 235. Convert.ToInt32
		/// rounds halves to even, so 23.45 gives 234.5 and then 234.
		/// </summary>
		public int GetRawValue(decimal value)
		{
			if (Denominator > 0)
			{
				return Convert.ToInt32(value * Denominator);
			}

			return Convert.ToInt32(value);
		}

		/// <summary>
		/// Zero means no scaling. It is set only by the function handler, from the chosen
		/// parameter's linear option.
		/// </summary>
		private int Denominator { get; set; }

		private void parameterValueComponentFunction_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null) return;
			if (e.ParameterResult.HasError) return;
			// The function code picks the parameter whose linear option, unit and format apply to
			// the limit value; codes not listed in the switch fall to default and get no scaling.
			parameterValueFunction = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

			IndexId minMaxparamId;
			switch (parameterValueFunction)
			{
				case 1:
					minMaxparamId = new IndexId(11741, 0);
					break;
				case 2:
					minMaxparamId = new IndexId(11022, 0);
					break;
				case 3:
					minMaxparamId = new IndexId(11684, 1);
					break;
				case 4:
					minMaxparamId = new IndexId(11685, 1);
					break;
				case 5:
					minMaxparamId = new IndexId(11656, 0);
					break;
				case 6:
					minMaxparamId = new IndexId(11682, 1);
					break;
				case 7:
					minMaxparamId = new IndexId(24695, 0);
					break;
				case 20:
					minMaxparamId = new IndexId(16392, 3);
					break;
				case 21:
					minMaxparamId = new IndexId(16392, 4);
					break;
				default:
					minMaxparamId = null;
					break;
			}

			// Even with no matching code, the value is still redisplayed from rawValue, unscaled
			// and without a unit.
			if (minMaxparamId != null)
			{
				// A known function code makes the control visible again after
				// NotifyParameterNotFound may have hidden it.
				this.Visible = true;
				var minMaxparam = this.ParameterManager.GetParameter(this.Device, minMaxparamId);
				if (minMaxparam != null)
				{
					var linearValue = minMaxparam.Option as ILinearValue;

					// Without a linear option the Denominator is reset to zero, so no scaling is
					// applied.
					if (linearValue != null)
					{
						Denominator = linearValue.Denominator;
					}
					else
					{
						Denominator = 0;
					}

					// The parameter is given to the text box before Value is set, because the
					// Value setter reads its linear option to choose the number of decimal places.
					this.valueTextBoxControlMinMaxValue.Parameter = minMaxparam;
					this.label2.Text = minMaxparam.Unit;
					// Redisplays the stored raw value under the new denominator, so the display
					// stays right whichever of the two notifications arrives first.
					this.valueTextBoxControlMinMaxValue.Value = GetDisplayValue(rawValue);
				}
				else
				{
					Denominator = 0;
					this.valueTextBoxControlMinMaxValue.Parameter = null;
					this.valueTextBoxControlMinMaxValue.Value = this.GetDisplayValue(rawValue);
					this.label2.Text = string.Empty;
				}
			}
			else
			{
				Denominator = 0;
				this.valueTextBoxControlMinMaxValue.Parameter = null;
				this.valueTextBoxControlMinMaxValue.Value = this.GetDisplayValue(rawValue);
				this.label2.Text = string.Empty;
			}

			// Label and reference number follow Limit and are refreshed on each function
			// notification; any other Limit value leaves the designer texts.
			switch (this.Limit)
			{
				case MinMaxLimit.Min:
					this.referenceNumberControl1.ReferenceNumber = 1;
					this.label1.Text = Resource.MinimumSignal;
					break;
				case MinMaxLimit.Max:
					this.referenceNumberControl1.ReferenceNumber = 2;
					this.label1.Text = Resource.MaximumSignal;
					break;
				default:
					break;
			}
		}

		private void parameterValueComponentValue_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		{
			if (e.ParameterResult == null) return;
			if (e.ParameterResult.HasError) return;
			// Stored as well as shown, so a later function change can rescale it.
			rawValue = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
			this.valueTextBoxControlMinMaxValue.Value = GetDisplayValue(this.rawValue);
		}

		private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
		{
			WriteProtectionState tempWapstate = this.WriteAccessProtectionManager.GetWriteAccessProtectionState(this.Device);
			// Only a change of state triggers an update, so repeated events with the same state
			// leave edit settings alone.
			if (tempWapstate != this.WapState)
			{
				this.WapState = tempWapstate;
				// Editing is allowed only when the device is not protected and the ignore switch
				// is not set; every other state protects the control.
				if ((this.WapState == WriteProtectionState.NotProtected) && (!this.ApplicationController.IsSwitchSet(ApplicationSwitches.IgnoreWriteProtection)))
				{
					this.SetWriteProtection(false);
				}
				else
				{
					this.SetWriteProtection(true);
				}
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// Removes the subscription the constructor made, so the manager no longer calls
				// back into a disposed control.
				if (WriteAccessProtectionManager != null)
				{
					WriteAccessProtectionManager.WriteAccessProtectionStateChanged -=
						WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
				}

				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the child controls and wires their events. The text box's ValueConfirmed leads to
		/// the device write, and the two value components' notifications lead to scaling and
		/// display.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MinMaxSignalValueControl));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.parameterControlMinMaxignal = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.valueTextBoxControlMinMaxValue = new ValueTextBoxControl();
			this.parameterValueComponentFunction = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentValue = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.referenceNumberControl1 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// parameterControlMinMaxignal
			// 
			this.parameterControlMinMaxignal.AllowEdit = false;
			resources.ApplyResources(this.parameterControlMinMaxignal, "parameterControlMinMaxignal");
			this.parameterControlMinMaxignal.Name = "parameterControlMinMaxignal";
			this.parameterControlMinMaxignal.ParameterId = "I1016:1";
			// 
			// valueTextBoxControlMinMaxValue
			// 
			this.valueTextBoxControlMinMaxValue.BackColor = System.Drawing.Color.Khaki;
			this.valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Unknown;
			resources.ApplyResources(this.valueTextBoxControlMinMaxValue, "valueTextBoxControlMinMaxValue");
			this.valueTextBoxControlMinMaxValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.valueTextBoxControlMinMaxValue.FormatString = "";
			this.valueTextBoxControlMinMaxValue.Name = "valueTextBoxControlMinMaxValue";
			this.valueTextBoxControlMinMaxValue.Parameter = null;
			this.valueTextBoxControlMinMaxValue.Value = new decimal(new int[] { 0, 0, 0, 0 });
			this.valueTextBoxControlMinMaxValue.ValueConfirmed += new System.EventHandler<System.EventArgs>(this.valueTextBoxControl_ValueConfirmed);
			// 
			// parameterValueComponentFunction
			// 
			this.parameterValueComponentFunction.ParameterId = "I2639:2";
			this.parameterValueComponentFunction.ParameterMonitor = null;
			this.parameterValueComponentFunction.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentFunction_ParameterResultNotified);
			// 
			// parameterValueComponentValue
			// 
			this.parameterValueComponentValue.ParameterId = "I2639:3";
			this.parameterValueComponentValue.ParameterMonitor = null;
			this.parameterValueComponentValue.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponentValue_ParameterResultNotified);
			// 
			// referenceNumberControl1
			// 
			resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
			this.referenceNumberControl1.Name = "referenceNumberControl1";
			this.referenceNumberControl1.ReferenceNumber = 1;
			// 
			// MinMaxSignalValueControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.referenceNumberControl1);
			this.Controls.Add(this.valueTextBoxControlMinMaxValue);
			this.Controls.Add(this.parameterControlMinMaxignal);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "MinMaxSignalValueControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
