using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Shown while a test records: the user moves the motor as the test describes and confirms when done.
    /// </summary>
    internal sealed class MotorActivationView : SafetyView, IMotorActivationView
    {
        private readonly System.Windows.Forms.Label _description;

        internal MotorActivationView(IToolBase toolBase) : base(toolBase, Resources.MotorActivationTitle)
        {
            AddCommitButton(Resources.Continue);
            AddDismissButton(Resources.Cancel);
            _description = AddText(string.Empty);
        }

        public ISafetyTest SafetyTest { get; set; }

        public IReadOnlyCollection<ISafetyFunction> AllSafetyFunctions { get; set; }

        public override void Initialize()
        {
            _description.Text = SafetyTest.TestNameForDialog + "\n\n" + SafetyTest.AdditionalDescription;
        }
    }
}
