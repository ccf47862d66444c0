/*
 * Builds a dialog on the SafetyView base that shows, then applies, a test's oscilloscope setup.
 * Initialize lists each required parameter as "address = value" under the test name. The Apply
 * commit button writes those same settings to the device and then sets the oscilloscope up from
 * the test's TOS file. SafetyTest must be set before Initialize, and SafetyParameterValueStorage
 * before Apply, because the TOS placeholders are resolved from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Shows what the chosen test sets on the device, and on the user's word sets it: the test's parameter values
    /// written to the device and the oscilloscope set up from the test's TOS file.
    /// </summary>
    internal sealed class OscilloscopeConfigurationView : SafetyView, IOscilloscopeConfigurationView
    {
        private readonly Label _settings;

        internal OscilloscopeConfigurationView(IToolBase toolBase) : base(toolBase, Resources.OscilloscopeConfigurationTitle)
        {
            AddCommitButton(Resources.Apply, Apply);
            AddDismissButton(Resources.Cancel);
            _settings = AddText(string.Empty);
        }

        public ISafetyTest SafetyTest { get; set; }

        public ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        public override void Initialize()
        {
            // A null settings list shows only the test name followed by a blank line.
            _settings.Text = SafetyTest.TestNameForDialog + "\n" + string.Join("\n", (SafetyTest.RequiredParameterSettingsForOscilloscope ?? new List<ISettingParameter>())
                .Select(setting => setting.ParameterAddress.AsText() + " = " + setting.ParameterValue));
        }

        internal void Apply()
        {
            var adapter = ToolBase.DeviceFacade.DeviceAdapter;
            foreach (ISettingParameter setting in SafetyTest.RequiredParameterSettingsForOscilloscope ?? new List<ISettingParameter>())
            {
                adapter.WriteParameterValue(setting.ParameterAddress, setting.ParameterValue);
            }
            // The writes are committed as one batch before the TOS file is applied; a null or
            // empty TosFile leaves the oscilloscope as it was, because ApplyTosFile returns early.
            adapter.CommitWritingParameterValues();
            SafetyValidation.ApplyTosFile(ToolBase, SafetyTest.TosFile, SafetyParameterValueStorage);
        }
    }
}
