using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Shown while a test records: the user moves the motor as the test describes and confirms when done. Where the
    /// test allows manual movement, the view takes control of the drive and runs its test movement with the
    /// revolutions and speed set in the device (0x2921:2 and 0x2921:3), through the motor activation controller.
    /// </summary>
    internal sealed class MotorActivationView : SafetyView, IMotorActivationView
    {
        private readonly Label _description;
        private readonly FlowLayoutPanel _motor = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, Visible = false };

        internal MotorActivationView(IToolBase toolBase) : base(toolBase, Resources.MotorActivationTitle)
        {
            AddCommitButton(Resources.Continue);
            AddDismissButton(Resources.Cancel);
            Controls.Add(_motor);
            _description = AddText(string.Empty);
            AddMotorButton(Resources.TakeControl, () => Controller.SelectAsync());
            AddMotorButton(Resources.StartMotor, StartMotor);
            AddMotorButton(Resources.StopMotor, () => Controller.Stop());
        }

        public ISafetyTest SafetyTest { get; set; }

        public IReadOnlyCollection<ISafetyFunction> AllSafetyFunctions { get; set; }

        internal MotorActivationController Controller { get; private set; }

        public override void Initialize()
        {
            _description.Text = SafetyTest.TestNameForDialog + "\n\n" + SafetyTest.AdditionalDescription;
            if (SafetyTest.IsManualMovementEnabled)
            {
                Controller = new MotorActivationController(ToolBase);
                Controller.IsPreconditionsSatisfied += (sender, satisfied) => ShowPreconditions();
                _motor.Visible = true;
            }
        }

        public override void OnClose()
        {
            Controller?.Dispose(true);
        }

        /// <summary>Runs the test movement with the revolutions and speed the device holds.</summary>
        internal void StartMotor()
        {
            var adapter = ToolBase.DeviceFacade.DeviceAdapter;
            Controller.Start(
                adapter.ReadParameterValue(ToolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2921, 2)).ToDouble(),
                adapter.ReadParameterValue(ToolBase.ModelFactory.CreateAddress<IIndexAddress>(0x2921, 3)).ToDouble());
        }

        private void ShowPreconditions()
        {
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)(() => _description.Text = SafetyTest.TestNameForDialog + "\n\n" + string.Join("\n", Controller.GetPreconditionsForRun())));
            }
        }

        private void AddMotorButton(string text, System.Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => action();
            _motor.Controls.Add(button);
        }
    }
}
