/*
 * Lists the presenter's SafetyTests and ends the dialog in one of two ways, each recorded by the
 * commit action before the dialog commits. Start test stores the selected test in
 * SelectedSafetyTest, and Create protocol sets IsToCreateProtocol. The hide checkbox is mirrored
 * to the validation's HideUnselectableTestsState.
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
    /// Lists the available tests with their state, those that cannot be selected hidden where the user chose so, and
    /// either starts the test chosen or has the protocol made.
    /// </summary>
    internal sealed class SelectFunctionTestsView : SafetyView, ISelectFunctionTests
    {
        private readonly ListBox _tests = new ListBox { Dock = DockStyle.Fill };
        private readonly Button _start;
        private readonly CheckBox _hideUnselectable = new CheckBox { Text = Resources.HideUnselectableTests, Dock = DockStyle.Top };

        internal SelectFunctionTestsView(IToolBase toolBase) : base(toolBase, Resources.SelectTestTitle)
        {
            _start = AddCommitButton(Resources.StartTest, () => SelectedSafetyTest = (ISafetyTest)_tests.SelectedItem);
            _start.Enabled = false;
            AddCommitButton(Resources.CreateProtocol, () => IsToCreateProtocol = true);
            AddDismissButton(Resources.Cancel);
            Controls.Add(_tests);
            // The list is brought to the front so it is docked last and fills the space the
            // buttons and the checkbox leave.
            _tests.BringToFront();
            Controls.Add(_hideUnselectable);
            _tests.Format += (sender, e) =>
            {
                var test = (ISafetyTest)e.ListItem;
                // Items stay ISafetyTest objects and only their shown text is built. For example,
                // test 3 of function A, test B shows as "3 A - B: " followed by its status.
                e.Value = string.Format("{0} {1} - {2}: {3}", test.TestNo, test.FunctionNameForDialog, test.TestNameForDialog, test.TestStatus);
            };
            _tests.SelectedIndexChanged += (sender, e) =>
                _start.Enabled = _tests.SelectedItem is ISafetyTest test && test.IsTestSelectable;
            _hideUnselectable.CheckedChanged += (sender, e) =>
            {
                Validation.HideUnselectableTestsState = _hideUnselectable.Checked;
                ShowTests();
            };
        }

        public List<ISafetyTest> SafetyTests { get; set; }

        public ISafetyTest SelectedSafetyTest { get; private set; }

        public bool IsToCreateProtocol { get; private set; }

        internal ListBox TestList => _tests;

        public override void Initialize()
        {
            // Setting Checked raises CheckedChanged only when the value changes; the handler then
            // writes the same state back and fills the list. The call below fills it in either
            // case.
            _hideUnselectable.Checked = Validation.HideUnselectableTestsState;
            ShowTests();
        }

        private void ShowTests()
        {
            _tests.Items.Clear();
            // A null SafetyTests gives an empty list. A test is shown when it is selectable or
            // when the hide box is unchecked.
            foreach (ISafetyTest test in (SafetyTests ?? new List<ISafetyTest>()).Where(test => test.IsTestSelectable || !_hideUnselectable.Checked))
            {
                _tests.Items.Add(test);
            }
        }
    }
}
