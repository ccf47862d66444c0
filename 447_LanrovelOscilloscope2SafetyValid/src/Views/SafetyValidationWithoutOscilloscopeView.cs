using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// A test that needs no recording: the user carries it out at the machine as described and gives the verdict,
    /// passed (commit) or failed (dismiss).
    /// </summary>
    internal class SafetyValidationWithoutOscilloscopeView : SafetyView, ISafetyValidationWithoutOscilloscopeView
    {
        private readonly System.Windows.Forms.Label _description;

        internal SafetyValidationWithoutOscilloscopeView(IToolBase toolBase) : base(toolBase, Resources.TestWithoutOscilloscopeTitle)
        {
            AddCommitButton(Resources.TestPassed);
            AddDismissButton(Resources.TestFailed);
            _description = AddText(string.Empty);
        }

        public ISafetyTest SafetyTest { get; set; }

        public override void Initialize()
        {
            _description.Text = SafetyTest.FunctionNameForDialog + " - " + SafetyTest.TestNameForDialog + "\n\n" + SafetyTest.Test + "\n" + SafetyTest.AdditionalDescription;
        }
    }

    /// <summary>The SD-Out1 positive test, which the tool bar shows in a view of its own.</summary>
    internal sealed class SafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView : SafetyValidationWithoutOscilloscopeView, ISafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView
    {
        internal SafetyValidationWithoutOscilloscopeViewForSDOut1PositiveTestView(IToolBase toolBase) : base(toolBase)
        {
        }
    }
}
