using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco;
using System.Security.Permissions;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AnalogOutput
{
    /// <summary>
    /// This control displays a parameter control and a text box control. The text box control shows
    /// the minimum or maximum signal value scaled according to the parameter selected by the function parameter.
    /// This control is meant to display up to two user control instances of this class.
    /// </summary>
    public class MinMaxSignalValueControl : UserControl, IParameterMonitorClient
    {
        #region fields
        /// <summary>
        /// Holds the parameter last passed to Initialize and is cleared by Release. Notify
        /// dereferences it, so a result that arrives after Release or before Initialize throws a
        /// NullReferenceException.
        /// </summary>
        private IParameter currentParameter;
        private IParameterMonitor parameterMonitor;
        private string parameterId;
        private string parameterIdFunction;
        private bool hasWriteProtection;
        private int parameterValueFunction;
        /// <summary>
        /// Last raw min/max value received, kept unscaled so that a later change of the function
        /// parameter can redisplay it with the new denominator.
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
        #endregion

        #region constructors and dispose

        private IParameterManager ParameterManager { get; set; }

        private IApplicationController ApplicationController { get; set; }

        private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }

        private WriteProtectionState WapState { get; set; }

        private bool allowEdit = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MinMaxSignalValueControl"/> class.
        /// </summary>
        public MinMaxSignalValueControl()
        {
            InitializeComponent();

            // avoid loading managers in visual studio design mode 
            if (SystemManager.IsInitialized)
            {
                // The manager is requested through the index parameter manager interface and
                // stored as the plain parameter manager.
                ParameterManager = SystemManager.GetService<IIndexParameterManager>();
                ApplicationController = SystemManager.GetService<IApplicationController>();
                WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();

                // The handler is detached only in Dispose, and only when components is not null.
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

                // hide write access protection during parameter transfer
                if (ApplicationController.IsSwitchSet(ApplicationSwitches.SuppressWapDialog))
                {
                    // When the switch is set the field starts locked. The state handler keeps it
                    // locked as long as the switch stays set.
                    SetWriteProtection(true);
                }
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the limit (min/max) of the signal
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(MinMaxLimit.Min)]
        public MinMaxLimit Limit { get; set; }

        /// <summary>
        /// Gets or sets the device
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the parameter monitor instance.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(null)]
        public IParameterMonitor ParameterMonitor
        {
            get
            {
                return parameterMonitor;
            }

            set
            {
                // The control is taken off the old monitor before the new one is assigned, so it
                // is never registered with two monitors at the same time.
                if (parameterMonitor != null)
                {
                    parameterMonitor.Unregister(this);
                }

                parameterMonitor = value;
                // All three child parts share this monitor. The function and value components only
                // report results once they have one.
                parameterControlMinMaxignal.ParameterMonitor = parameterMonitor;
                parameterValueComponentFunction.ParameterMonitor = parameterMonitor;
                parameterValueComponentValue.ParameterMonitor = parameterMonitor;
                if (parameterMonitor != null)
                {
                    parameterMonitor.Register(this);
                }
            }
        }

        /// <summary>
        /// Gets or sets the parameter id which is assigned to the control.
        /// </summary>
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
                parameterControlMinMaxignal.ParameterId = parameterId;
                // The same id drives the visible parameter control and the hidden component that
                // feeds the raw value.
                parameterValueComponentValue.ParameterId = parameterId;
            }
        }

        /// <summary>
        /// Gets or sets the parameter id of the function which is assigned to the control.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue("")]
        public string ParameterIdFunction
        {
            get
            {
                return parameterIdFunction;
            }

            set
            {
                parameterIdFunction = value;
                parameterValueComponentFunction.ParameterId = parameterIdFunction;
            }
        }

        /// <summary>
        /// Intializes all UI components of this control to handle the given parameter <paramref name="parameter"/>.
        /// </summary>
        /// <param name="parameter">The parameter this control will handle.</param>
        public void Initialize(IParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            Visible = true;
            this.currentParameter = parameter;
            // Called with null arguments to apply the current write protection state right away
            // instead of waiting for the next change event. It does nothing while Device is null.
            WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(null, null);
        }

        /// <summary>
        /// Releases the handling from the given parameter <paramref name="parameter"/>
        /// </summary>
        /// <param name="parameter">The parameter that should be released by this control.</param>
        public void Release(IParameter parameter)
        {
           this.currentParameter = null;
        }

        public void NotifyParameterNotFound()
        {
            // Hides the control when the monitored parameter does not exist on the device.
            Visible = false;
        }

        /// <summary>
        /// Notifies the UI about a new incomming parameter result.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        public void Notify(IParameterResult parameterResult)
        {
            if (parameterResult == null)
            {
                return;
            }

            // The monitor can deliver results for other parameters, so any result not for the
            // current parameter is ignored.
            if (parameterResult.Parameter.Id.IdString != currentParameter.Id.IdString)
            {
                return;
            }

            // indicate if there occurred an error while parameter request
            if (parameterResult.HasError)
            {
                valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Error;
                valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Error;

                // On error the shown value is left as it was; only the colour changes.
                return;
            }

            // set source (online/offline) for representation
            if (parameterResult.DataSource == ParameterValueDataSource.Offline)
            {
                valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Offline;
            }
            else if (parameterResult.DataSource == ParameterValueDataSource.Online)
            {
                valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Online;
            }

            // The raw value is scaled by the current denominator. For example, a raw 1500 with
            // denominator 100 shows as 15.
            valueTextBoxControlMinMaxValue.Value = GetDisplayValue(Convert.ToInt32(parameterResult.ParameterValue.Value));
        }

        /// <summary>
        /// Gets or sets a value indicating the parameter value can be changed from GUI or not.
        /// If set to true the GUI element can be edited, otherwise only view mode.
        /// </summary>
        /// <value>
        /// True if the GUI element can be edited, otherwise only view mode.
        /// </value>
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
                UpdateEditState();
            }
        }

        public void SetWriteProtection(bool isProtected)
        {
            hasWriteProtection = isProtected;
            // allowEdit follows the protection state; UpdateEditState honours both
            // hasWriteProtection and the AllowEdit flag.
            allowEdit = !isProtected;
            UpdateEditState();
        }

        /// <summary>
        /// Updates the edit state.
        /// Overrides given AllowEdit flag if write protection is set.
        /// </summary>
        private void UpdateEditState()
        {
            if (hasWriteProtection)
            {
                valueTextBoxControlMinMaxValue.IsEditable = false;
                return;
            }
            valueTextBoxControlMinMaxValue.IsEditable = allowEdit;
        }

        #endregion

        #region Value Calculation
        private void valueTextBoxControl_ValueConfirmed(object sender, EventArgs e)
        {
            CalculateMinMaxLimit();
        }

        private void CalculateMinMaxLimit()
        {
            // convert text box content to raw value
            var value = Convert.ChangeType(GetRawValue(valueTextBoxControlMinMaxValue.Value), currentParameter.ValueDataType, CultureInfo.InvariantCulture);

            // convert value to parameter value
            var parameterValue = ParameterManager.CreateParameterValue(currentParameter, null, value);

            // write parameter value 
            ParameterManager.Write(parameterValue);
        }
        /// <summary>
        /// Convert the parameter raw value in decimal part into text format 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public decimal GetDisplayValue(int value)
        {
            // A denominator of 0 or below means no scaling, so the raw value is shown as is.
            if (Denominator > 0)
            {
                return Convert.ToDecimal((decimal)value / (decimal)Denominator);
            }
            else
            {
                return Convert.ToDecimal(value);
            }
        }
        /// <summary>
        /// Convert the decimal part value to the device raw data
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int GetRawValue(decimal value)
        {
            if (Denominator > 0)
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to even. For
                // example, 15.005 with denominator 100 gives 1500.5, which becomes 1500.
                return Convert.ToInt32(value * Denominator);
            }
            else
            {
                return Convert.ToInt32(value);
            }
        }
        // Gets or sets the denominator used to scale the raw value.
        private int Denominator { get; set; }

        private void parameterValueComponentFunction_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult == null || e.ParameterResult.HasError)
            {
                return;
            }

            // The function value picks which device parameter gives the unit and scaling of this
            // signal. Unlisted values show the raw number with no unit.
            parameterValueFunction = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            IndexId id = null;
            switch (parameterValueFunction)
            {
                case 1:
                    id = new IndexId(11741, 0);
                    break;
                case 2:
                    id = new IndexId(11022, 0);
                    break;
                case 3:
                    id = new IndexId(11684, 1);
                    break;
                case 4:
                    id = new IndexId(11685, 1);
                    break;
                case 5:
                    id = new IndexId(11656, 0);
                    break;
                case 6:
                    id = new IndexId(11682, 1);
                    break;
                case 7:
                    id = new IndexId(24695, 0);
                    break;
                case 10:
                    id = new IndexId(16422, 5);
                    break;
                case 20:
                    id = new IndexId(16392, 3);
                    break;
                case 21:
                    id = new IndexId(16392, 4);
                    break;
                default:
                    id = null;
                    break;
            }
            if (id != null)
            {
                Visible = true;
                IParameter param = ParameterManager.GetParameter(Device, id);
                if (param != null)
                {
                    // If the new parameter has no linear option, the Denominator is reset
                    // so that no scaling is applied.
                    if (param.Option is ILinearValue)
                    {
                        Denominator = (param.Option as ILinearValue).Denominator;
                    }
                    else
                    {
                        Denominator = 0;
                    }
                    valueTextBoxControlMinMaxValue.Parameter = param;
                    label2.Text = param.Unit;
                    // The last raw value is redisplayed so that its scaling and format match the
                    // new function parameter.
                    valueTextBoxControlMinMaxValue.Value = GetDisplayValue(rawValue);
                }
                else
                {
                    this.Denominator = 0;
                    valueTextBoxControlMinMaxValue.Parameter = null;
                    valueTextBoxControlMinMaxValue.Value = GetDisplayValue(rawValue);
                    label2.Text = string.Empty;
                }
            }
            else
            {
                this.Denominator = 0;
                valueTextBoxControlMinMaxValue.Parameter = null;
                valueTextBoxControlMinMaxValue.Value = GetDisplayValue(rawValue);
                label2.Text = string.Empty;
            }

            // Limit is only applied when a function result arrives, so the label and reference
            // number stay at their designer defaults until then.
            switch (this.Limit)
            {
                case MinMaxLimit.Min:
                    referenceNumberControl1.ReferenceNumber = 1;
                    label1.Text = Resource.MinimumSignal;
                    break;
                case MinMaxLimit.Max:
                    referenceNumberControl1.ReferenceNumber = 2; 
                    label1.Text = Resource.MaximumSignal;
                    break;
                default:
                    break;
            }
        }

        private void parameterValueComponentValue_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult == null || e.ParameterResult.HasError)
            {
                return;
            }
            // Conversion uses the current culture here, unlike the invariant culture used for the
            // function value.
            rawValue = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            valueTextBoxControlMinMaxValue.Value = GetDisplayValue(rawValue);
        }

        #endregion

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (Device == null)
            {
                return;
            }

            var newWapState = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device);

            // Protection is only reapplied when the state actually changes. Repeating a call with
            // the same state does nothing.
            if (newWapState != WapState)
            {
                WapState = newWapState;

                // remove write access protection if coupled devices parameter transfer finished
                // or suppress if a transfer is in progress OR action object is in process
                if (WapState == WriteProtectionState.Unlocked && !ApplicationController.IsSwitchSet(ApplicationSwitches.SuppressWapDialog))
                {
                    SetWriteProtection(false);
                }
                else
                {
                    SetWriteProtection(true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Event unsubscription is tied to components being non-null, which InitializeComponent
            // always ensures.
            if (disposing && components != null)
            {
                if (WriteAccessProtectionManager != null)
                {
                    WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                }

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MinMaxSignalValueControl));
            label1 = new Label();
            label2 = new Label();
            parameterControlMinMaxignal = new ParameterControl();
            valueTextBoxControlMinMaxValue = new ValueTextBoxControl();
            parameterValueComponentFunction = new ParameterValueComponent(components);
            parameterValueComponentValue = new ParameterValueComponent(components);
            referenceNumberControl1 = new ReferenceNumberControl();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // parameterControlMinMaxignal
            // 
            parameterControlMinMaxignal.AllowEdit = false;
            resources.ApplyResources(parameterControlMinMaxignal, "parameterControlMinMaxignal");
            parameterControlMinMaxignal.Name = "parameterControlMinMaxignal";
            parameterControlMinMaxignal.ParameterId = "I1016:1";
            // 
            // valueTextBoxControlMinMaxValue
            // 
            valueTextBoxControlMinMaxValue.BackColor = Color.Khaki;
            valueTextBoxControlMinMaxValue.AppliedDeviceState = DeviceState.Unknown;
            resources.ApplyResources(valueTextBoxControlMinMaxValue, "valueTextBoxControlMinMaxValue");
            valueTextBoxControlMinMaxValue.ForeColor = SystemColors.WindowText;
            valueTextBoxControlMinMaxValue.FormatString = "";
            valueTextBoxControlMinMaxValue.Name = "valueTextBoxControlMinMaxValue";
            valueTextBoxControlMinMaxValue.Parameter = null;
            valueTextBoxControlMinMaxValue.Value = new decimal(new int[] { 0, 0, 0, 0 });
            valueTextBoxControlMinMaxValue.ValueConfirmed += valueTextBoxControl_ValueConfirmed;
            // 
            // parameterValueComponentFunction
            // 
            parameterValueComponentFunction.ParameterId = "I2639:2";
            parameterValueComponentFunction.ParameterMonitor = null;
            parameterValueComponentFunction.ParameterResultNotified += parameterValueComponentFunction_ParameterResultNotified;
            // 
            // parameterValueComponentValue
            // 
            parameterValueComponentValue.ParameterId = "I2639:3";
            parameterValueComponentValue.ParameterMonitor = null;
            parameterValueComponentValue.ParameterResultNotified += parameterValueComponentValue_ParameterResultNotified;
            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(referenceNumberControl1, "referenceNumberControl1");
            referenceNumberControl1.Name = "referenceNumberControl1";
            referenceNumberControl1.ReferenceNumber = 1;
            // 
            // MinMaxSignalValueControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(referenceNumberControl1);
            Controls.Add(valueTextBoxControlMinMaxValue);
            Controls.Add(parameterControlMinMaxignal);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "MinMaxSignalValueControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
