namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Gui.ParameterDialogs;
    using Lanrovel.Model.Device;
    using Defines = Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines;

    /// <summary>
    /// Written for the build: the part of the motor brake page that no part holds, written from the other
    /// three parts' calls: its fields, its set-up (the motion object it shows, 0x500D where the device has the
    /// CiA 402 advanced application's 0x500D:5, else 0x500A as its designer part names it), the connection it
    /// follows while shown, and the handlers its designer part joins that the others lack, written as their
    /// siblings: the control word (0x500x:4) and status word (0x500x:5) that enable the start buttons, and the
    /// reaction time (0x500x:144) of the grind-in travel calculation.
    /// </summary>
    public partial class MotorBrakeControl
    {
        /// <summary>The test step whose progress the 20 % image shows, between the steps 2 and 40.</summary>
        private readonly ushort QswitchRel = 20;

        private System.ComponentModel.IContainer components;
        private IDevice device;
        private IConnectionManager connectionManager;
        private IIndexParameterManager indexParameterManager;
        private ConnectionState connectionState;
        private int parameterIndex = 0x500A;

        private int txtboxMinStaticBrakeTorqTolVal;
        private int txtboxOffOnTimeVal;
        private int txtboxDynamicBrakeTorqueVal;
        private int txtboxBrakeEnergyVal;
        private int lastValidValueMinStaticBrakeTorq;
        private int lastValidValueOffOnTime;
        private int lastValidValueDynamicBrake;
        private int lastValidValueBrakeEnergy;

        private bool offlineToolTipShow;
        private bool isStartEnabled;
        private bool isStart1Enabled;
        private bool _isAbortEnabled;
        private bool _isAbort1Enabled;
        private bool ToolTipStartisShown;
        private bool ToolTipStart1isShown;
        private bool ToolTipAbortisShown;
        private bool ToolTipAbort1isShown;
        private bool toolTipButtonRightShown;
        private string tooltipButtonRightText;

        private IParameterValue parameterValue0x28E4Sub0;
        private IParameterValue parameterValue0x28E5Sub0;
        private IParameterValue parameterValue0x2820Sub5;
        private IParameterValue parameterValue0x2820Sub23;
        private IParameterValue parameterValue0x2634Sub2;

        private int _param0x500xSub4Value;
        private object _motionStatusWord;
        private IBitField _bitOption;
        private ushort _mode;
        private int _ton;
        private int _toff;
        private int _cact;
        private int _motorSpeedParam;
        private int _tr;

        public MotorBrakeControl()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            this.device = device;
            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (Defines.ExistsParameter(device, new IndexId(0x500D, 5)))
            {
                this.parameterIndex = 0x500D;
            }

            // The designer part names the motion object's fields 0x500x; they show the object chosen above.
            foreach (FieldInfo field in this.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.Contains("0x500x")))
            {
                PropertyInfo idProperty = field.FieldType.GetProperty("ParameterId");
                object item = field.GetValue(this);
                if (idProperty != null && item != null && idProperty.GetValue(item) is string id && id.StartsWith("I500", StringComparison.Ordinal))
                {
                    idProperty.SetValue(item, string.Format("I{0:X4}{1}", this.parameterIndex, id.Substring(id.IndexOf(':'))));
                }
            }

            base.Initialize(device, description, container);
        }

        /// <inheritdoc />
        public override void OnShow()
        {
            base.OnShow();
            this.connectionState = this.connectionManager.GetConnectionState(this.Device);
            this.connectionManager.ConnectionStateChanged += this.connectionManager_ConnectionStateChanged;
            this.RefreshControls();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>An entry not yet taken over is shown in bold, a taken-over one in the regular style.</summary>
        private void SetFont(TextBox textBox, bool edited)
        {
            textBox.Font = new Font(textBox.Font, edited ? FontStyle.Bold : FontStyle.Regular);
        }

        private static bool HasValue(ParameterResultEventArgs e)
        {
            return e?.ParameterResult?.ParameterValue?.Value != null && !e.ParameterResult.HasError;
        }

        private void parameterValueComponent0x500xSub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this._param0x500xSub4Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                this.RefreshControls();
            }
        }

        private void parameterValueComponent0x500xSub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e))
            {
                this._motionStatusWord = e.ParameterResult.ParameterValue.Value;
                this._bitOption = e.ParameterResult.Parameter?.Option as IBitField;
                this.RefreshControls();
            }
        }

        private void parameterValueComponent0x500xSub144_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (HasValue(e) && this.expandablePanelGrindInBrake.IsExpanded)
            {
                this._tr = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                this.CalculateMaxExpectedTravelDistance();
            }
        }

        /// <summary>While the take-over button is locked, its panel shows why, once until the mouse leaves.</summary>
        private void panel_ButtonRight_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.buttonRight.Enabled || this.toolTipButtonRightShown || string.IsNullOrEmpty(this.tooltipButtonRightText))
            {
                return;
            }

            this.toolTip1.Show(this.tooltipButtonRightText, this.panel_ButtonRight, e.Location.X + 10, e.Location.Y + 10);
            this.toolTipButtonRightShown = true;
        }

        private void panel_ButtonRight_MouseLeave(object sender, EventArgs e)
        {
            if (this.toolTipButtonRightShown)
            {
                this.toolTip1.Hide(this.panel_ButtonRight);
                this.toolTipButtonRightShown = false;
            }
        }
    }
}
