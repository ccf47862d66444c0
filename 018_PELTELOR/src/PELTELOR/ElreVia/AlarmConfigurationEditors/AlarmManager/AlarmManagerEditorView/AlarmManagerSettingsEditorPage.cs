/*
 * Shows the alarm manager's storage-task and runtime-start options in WinForms controls and passes
 * user edits to an AlarmManagerSettingsEditorController that this page creates with itself as
 * view. UpdateSettingsPage copies the controller's values into the controls and sets
 * _duringUpdate, so the change handlers do not write those values back. Check box handlers pass
 * their state straight to controller properties. Text box entries are parsed, written only when
 * they parse and differ, and then checked by the error provider, whose range messages come from
 * target task info or target settings. Editor commands and reload go to the controller, while
 * selection is kept on the page.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.AlarmManagerEditorView
{
    public partial class AlarmManagerSettingsEditorPage : UserControl, IAlarmManagerObjectEditorViewListener
    {
        /// <summary>
        /// Set only by the IEditor constructor, which also builds the controls; the parameterless
        /// constructor leaves both unset, so the other members need an instance made the other way.
        /// </summary>
        private readonly AlarmManagerSettingsEditorController _controller;
        /// <summary>
        /// True only while UpdateSettingsPage fills the controls; every change handler checks it so
        /// that refreshing the page does not write values back to the controller.
        /// </summary>
        private bool _duringUpdate;
        /// <summary>
        /// Holds the length given to Select so GetSelection can return it; the position itself is
        /// not stored.
        /// </summary>
        private int _nLength;
        /// <summary>
        /// Gap in pixels between each text box and its error icon.
        /// </summary>
        private const int ERROR_PROVIDER_PADDING = 25;

        public AlarmManagerSettingsEditorPage()
        {
        }

        public AlarmManagerSettingsEditorPage(IEditor parentEditor)
        {
            InitializeComponent();
            this.ParentEditor = parentEditor;

            // Created after InitializeComponent, so the controls already exist if the controller
            // uses this view.
            _controller = new AlarmManagerSettingsEditorController(this);
        }

        public String PageName
        {
            get { return global::PELTELOR.ElreVia.AlarmConfigurationEditors.Strings.AlarmManagerSettingsTabName; }
        }

        public Icon Icon
        {
            get { return PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetIcon("ApplicationSmallGray"); }
        }

        public Control Control
        {
            get { return this; }
        }

        public IEditor ParentEditor { get; private set; }

        private ITargetSettings TargetSettings
        {
            get { return _controller.TargetSettings; }
        }
        #region Implementation of ICommandClient
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _controller.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _controller.ExecuteStandardCommand(commandGuid);
        }

        #endregion
        /// <summary>
        /// The position is always ALARM_MANAGER_OBJECT, whatever was selected; after Select(p, 5)
        /// this returns (ALARM_MANAGER_OBJECT, 5) for any p.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = (int)EditorPosition.ALARM_MANAGER_OBJECT;
            nLength = _nLength;
        }

        public void Reload()
        {
            _controller.ReloadObject();
        }

        public void Select(long nPosition, int nLength)
        {
            _nLength = nLength;
            SetFocus((EditorPosition)nPosition);
        }

        /// <summary>
        /// Only ALARM_MANAGER_OBJECT focuses the page itself; any other position focuses the
        /// interval box.
        /// </summary>
        private void SetFocus(EditorPosition position)
        {
            if (position == EditorPosition.ALARM_MANAGER_OBJECT)
            {
                this.Focus();
            }
            else
            {
                _textBoxTaskInterval.Focus();
            }
        }

        #region Methods for updating the displayed values, usually called by the controller

        /// <summary>
        /// The priority label is rebuilt from its base string on each call, so the range suffix is
        /// not appended twice; if the target reports 1 and 15, the label ends with " (1..15)".
        /// </summary>
        internal void UpdateSettingsPage()
        {
            _duringUpdate = true;
            _checkBoxStorageTask.Checked = _controller.StorageTaskActive;
            _panelTaskSettings.Enabled = _controller.StorageTaskActive;
            _textBoxTaskInterval.Text = _controller.StorageTaskInterval.ToString();
            _textBoxTaskPriority.Text = _controller.StorageTaskPriority.ToString();
            _cbChangeStateToNormal.Checked = _controller.ChangeStateToNormal;
            _cbAssignInactiveTimestamps.Checked = _controller.AssignInactiveTimestamps;
            _cbStoreOnlyCompletedAlarms.Checked = _controller.StoreOnlyCompletedAlarms;
            _labelTaskPriority.Text = Strings.AlarmSettingsPriority;
            if (GetTargetTaskInfo() is ITargetTaskInfo3 targetInfo)
            {
                _labelTaskPriority.Text += $" ({targetInfo.MinTaskPriority}..{targetInfo.MaxTaskPriority})";
            }
            _duringUpdate = false;
        }


        /// <summary>
        /// The controller is written only when the text parses and differs from its value, so empty
        /// or unparsable text leaves it unchanged; out-of-range numbers are still written. The
        /// error icon is updated in every case.
        /// </summary>
        internal void SetTaskIntervalText(string stTextbox)
        {
            if (int.TryParse(stTextbox, out int n))
                if (_controller.StorageTaskInterval != n)
                {
                    _controller.StorageTaskInterval = n;
                }
            SetErrorProviderTaskInterval(stTextbox);
        }

        /// <summary>
        /// Same steps as SetTaskIntervalText, using the priority value and its check.
        /// </summary>
        internal void SetTaskPriorityText(string stTextbox)
        {

            if (int.TryParse(stTextbox, out int n))
                if (_controller.StorageTaskPriority != n)
                {
                    _controller.StorageTaskPriority = n;
                }
            SetErrorProviderTaskPriority(stTextbox);
        }


        /// <summary>
        /// Checks in order: blank text gives the empty-value error, text that does not parse as int
        /// (such as digits beyond int range) gives the not-a-number error, then the environment's
        /// range check decides. NoError clears the icon, either limit shows the allowed range, and
        /// any other result leaves the current error text in place.
        /// </summary>
        private void SetErrorProviderTaskPriority(string stTextbox)
        {
            errorProvider1.SetIconPadding(_textBoxTaskPriority, ERROR_PROVIDER_PADDING);

            // Whitespace-only text counts as empty here, before parsing is tried.
            if (string.IsNullOrWhiteSpace(stTextbox))
            {
                errorProvider1.SetError(_textBoxTaskPriority, Strings.AlarmManagerErrValueEmpty);
                return;
            }

            if (int.TryParse(stTextbox, out int n))
            {
                switch (APEnvironment.AlarmSettingsCheck.CheckTaskPriority(n))
                {
                    case AlarmSettingsCheckError.NoError:
                        errorProvider1.SetError(_textBoxTaskPriority, "");
                        break;
                    case AlarmSettingsCheckError.LowerLimit:
                    case AlarmSettingsCheckError.UpperLimit:
                        // Without task info the message uses the fixed range 0 to 31.
                        if (GetTargetTaskInfo() is ITargetTaskInfo3 targetInfo)
                        {
                            errorProvider1.SetError(_textBoxTaskPriority,
                                string.Format(Strings.AlarmManagerErrValue, targetInfo.MinTaskPriority, targetInfo.MaxTaskPriority));
                        }
                        else
                        {
                            errorProvider1.SetError(_textBoxTaskPriority,
                                string.Format(Strings.AlarmManagerErrValue, 0, 31));
                        }
                        break;
                }
            }
            else
            {
                errorProvider1.SetError(_textBoxTaskPriority, Strings.AlarmManagerErrNoNumber);
            }

        }

        /// <summary>
        /// Finds the application guid of the edited object, then asks the object manager for that
        /// application's task info; callers treat a result that fails their is-check as no info.
        /// </summary>
        private ITargetTaskInfo3 GetTargetTaskInfo()
        {
            var appGuid = APExtensionMethods.ObjectMgrExtensions.GetApplicationGuid(APEnvironment.ObjectMgr, _controller.ProjectHandle, _controller.GetObjectToRead().ObjectGuid);
            var targetInfo = APExtensionMethods.ObjectMgrExtensions.GetTargetTaskInfo(APEnvironment.ObjectMgr, _controller.ProjectHandle, appGuid);

            return targetInfo;
        }
        /// <summary>
        /// Same order of checks as SetErrorProviderTaskPriority, except that limit errors take
        /// their range from the target's cycle-time settings.
        /// </summary>
        private void SetErrorProviderTaskInterval(string stTextbox)
        {
            errorProvider1.SetIconPadding(_textBoxTaskInterval, ERROR_PROVIDER_PADDING);

            if (string.IsNullOrWhiteSpace(stTextbox))
            {
                errorProvider1.SetError(_textBoxTaskInterval, Strings.AlarmManagerErrValueEmpty);
                return;
            }

            if (int.TryParse(stTextbox, out int n))
            {
                switch (APEnvironment.AlarmSettingsCheck.CheckTaskInterval(n))
                {
                    case AlarmSettingsCheckError.NoError:
                        errorProvider1.SetError(_textBoxTaskInterval, "");
                        break;
                    case AlarmSettingsCheckError.LowerLimit:
                    case AlarmSettingsCheckError.UpperLimit:
                        // Both limits are divided by 1000 with integer division, so 2500 becomes 2
                        // and 999 becomes 0.
                        var minTime = LocalTargetSettings.CycleTimeMinUs.GetIntValue(TargetSettings) / 1000;
                        var maxTime = LocalTargetSettings.CycleTimeMaxUs.GetIntValue(TargetSettings) / 1000;
                        errorProvider1.SetError(_textBoxTaskInterval,
                            string.Format(Strings.AlarmManagerErrValue, minTime, maxTime));
                        break;
                }
            }
            else
            {
                errorProvider1.SetError(_textBoxTaskInterval, Strings.AlarmManagerErrNoNumber);
            }
        }
        #endregion
        #region events
        /// <summary>
        /// The settings panel follows the check box, and the controller is written only on a real
        /// change. When enabled, both boxes are checked again; when disabled, all errors are
        /// cleared so the greyed-out fields show no icons.
        /// </summary>
        private void _checkBoxStorageTask_CheckedChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                if (sender is CheckBox chkBox)
                {
                    _panelTaskSettings.Enabled = chkBox.Checked;
                    if (_controller.StorageTaskActive != chkBox.Checked)
                    {
                        _controller.StorageTaskActive = chkBox.Checked;
                    }

                    if (_panelTaskSettings.Enabled)
                    {
                        SetErrorProviderTaskPriority(_textBoxTaskPriority.Text);
                        SetErrorProviderTaskInterval(_textBoxTaskInterval.Text);
                    }
                    else
                    {
                        errorProvider1.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Ignored during UpdateSettingsPage; otherwise each text change goes to the controller and
        /// the validator.
        /// </summary>
        private void _textBoxTaskInterval_TextChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                SetTaskIntervalText(_textBoxTaskInterval.Text);
            }
        }

        private void _textBoxTaskPriority_TextChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                SetTaskPriorityText(_textBoxTaskPriority.Text);

            }
        }

        /// <summary>
        /// Marking the key handled drops it, so only digits and control keys such as Backspace
        /// reach the box; pasted text is not filtered here and is caught by the parse check on
        /// TextChanged.
        /// </summary>
        private void _textBoxTaskInterval_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !IsNumberInput(e.KeyChar);
        }

        private void _textBoxTaskPriority_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !IsNumberInput(e.KeyChar);
        }

        /// <summary>
        /// Control characters are let through so that editing keys and clipboard shortcuts still
        /// work.
        /// </summary>
        private bool IsNumberInput(char c)
        {
            return Char.IsDigit(c) || Char.IsControl(c);
        }

        /// <summary>
        /// Thin setters that pass a check box state to the controller property of the same name.
        /// </summary>
        private void ChangeStateToNormal(bool bChangeStateToNormal)
        {
            _controller.ChangeStateToNormal = bChangeStateToNormal;
        }

        private void AssignInactiveTimestamps(bool bAssignInactiveTimestamps)
        {
            _controller.AssignInactiveTimestamps = bAssignInactiveTimestamps;
        }

        private void StoreOnlyCompletedAlarms(bool bStoreOnlyCompletedAlarms)
        {
            _controller.StoreOnlyCompletedAlarms = bStoreOnlyCompletedAlarms;
        }

        /// <summary>
        /// Each runtime-start check box writes its state to the controller unless
        /// UpdateSettingsPage is running.
        /// </summary>
        private void _cbChangeStateToNormal_CheckedChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                ChangeStateToNormal(_cbChangeStateToNormal.Checked);
            }
        }

        private void _cbAssignInactiveTimestamps_CheckedChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                AssignInactiveTimestamps(_cbAssignInactiveTimestamps.Checked);
            }
        }

        private void _cbStoreOnlyCompletedAlarms_CheckedChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                StoreOnlyCompletedAlarms(_cbStoreOnlyCompletedAlarms.Checked);
            }
        }
        #endregion
    }
}
