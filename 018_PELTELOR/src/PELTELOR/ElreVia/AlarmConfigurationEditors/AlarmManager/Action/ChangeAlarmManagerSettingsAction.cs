/*
 * Builds undoable edits of one storage-task setting of the alarm configuration, chosen by a
 * ModificationAction. CreateAction reads the current value from the configuration to read through
 * GetValue and keeps it next to the new value. Redo and Undo pass one of the two to SetValue,
 * which writes it into the configuration to modify, casting the boxed value to the setting's type.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
    /// <summary>
    ///     Action to change one setting of the alarm configuration's storage task (written from the settings
    ///     controller's call: the value comes boxed, as the setting's type).
    /// </summary>
    internal sealed class ChangeAlarmManagerSettingsAction : IUndoableAction
    {
        private readonly AlarmManagerSettingsEditorController _controller;
        /// <summary>
        /// Selects which setting both GetValue and SetValue work on.
        /// </summary>
        private readonly ModificationAction _action;
        private readonly object _oldValue;
        private readonly object _newValue;

        internal static IUndoableAction CreateAction(AlarmManagerSettingsEditorController controller, object newValue, ModificationAction action)
        {
            // The old value is taken when the action is created, so Undo restores the value that
            // was current then, not at undo time.
            return new ChangeAlarmManagerSettingsAction(controller, GetValue(controller.AlarmConfigurationObjectToRead, action), newValue, action);
        }

        private ChangeAlarmManagerSettingsAction(AlarmManagerSettingsEditorController controller, object oldValue, object newValue, ModificationAction action)
        {
            _controller = controller;
            _oldValue = oldValue;
            _newValue = newValue;
            _action = action;
        }

        private static object GetValue(IAlarmConfigurationObject5 configuration, ModificationAction action)
        {
            switch (action)
            {
                case ModificationAction.TaskActive: return configuration.StorageTaskActive;
                case ModificationAction.TaskInterval: return configuration.StorageTaskInterval;
                case ModificationAction.TaskPriority: return configuration.StorageTaskPriority;
                case ModificationAction.ChangeStateToNormal: return configuration.ChangeStateToNormal;
                case ModificationAction.AssignInactiveTimestamps: return configuration.AssignInactiveTimestamps;
                // The default branch covers StoreOnlyCompletedAlarms and any action without a case
                // of its own.
                default: return configuration.StoreOnlyCompletedAlarms;
            }
        }

        private object SetValue(object value)
        {
            IAlarmConfigurationObject5 configuration = _controller.AlarmConfigurationObjectToModify;
            // When there is no configuration to modify, nothing is written and the method still
            // returns null.
            if (configuration == null)
                return null;
            switch (_action)
            {
                // Each cast unboxes directly: the value must be a bool, or an int for interval and
                // priority, and a boxed value of any other type throws InvalidCastException.
                case ModificationAction.TaskActive: configuration.StorageTaskActive = (bool)value; break;
                case ModificationAction.TaskInterval: configuration.StorageTaskInterval = (int)value; break;
                case ModificationAction.TaskPriority: configuration.StorageTaskPriority = (int)value; break;
                case ModificationAction.ChangeStateToNormal: configuration.ChangeStateToNormal = (bool)value; break;
                case ModificationAction.AssignInactiveTimestamps: configuration.AssignInactiveTimestamps = (bool)value; break;
                case ModificationAction.StoreOnlyCompletedAlarms: configuration.StoreOnlyCompletedAlarms = (bool)value; break;
            }
            // Returns null on both paths, so Redo and Undo hand back no editor position.
            return null;
        }

        public string Description
        {
            // Formats the action's enum name with both values, for example "TaskInterval: 100 ->
            // 200".
            get { return string.Format("{0}: {1} -> {2}", _action, _oldValue, _newValue); }
        }

        public bool Merge(IUndoableAction action)
        {
            // Never merges, so each settings change stays its own undo step.
            return false;
        }

        public object Redo()
        {
            return SetValue(_newValue);
        }

        public object Undo()
        {
            return SetValue(_oldValue);
        }
    }
}
