using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
	/// <summary>
    /// Action, which handles a changed alarm class.
	/// </summary>
    internal sealed class ChangeAlarmClassTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {
	
        #region Instance Variables

        private IAlarmClassObject _newAlarmClass;
        private IAlarmClassObject _oldAlarmClass;

        #endregion // Instance Variables

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmClassTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IAlarmClassObject" />
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed alarm class</param>
        /// <param name="iCol">The column index of the changed alarm class</param>
        /// <param name="value">The value, should be an instance of <see cref="IAlarmClassObject" /></param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeAlarmClassTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IAlarmClassObject" />
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            IAlarmClassObject oldAlarmClass = null;
            IAlarmClassObject newAlarmClass = value as IAlarmClassObject;

            // The factory yields null when the value is not an alarm class, so clearing the class
            // never produces an action here.
            if (newAlarmClass != null && alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                try {
                    // A missing class is treated like no class, so assigning any class to an alarm
                    // without one always creates an action.
                    oldAlarmClass = node.Alarm.GetAlarmClass(alarmGroupObjectModel.AlarmGroupObjectToModify.MetaObject.ProjectHandle);
                } catch (AlarmClassNotFoundException) {}

                // Equals on the class objects decides whether anything changed; an equal class
                // yields no undo entry.
                if (oldAlarmClass == null || (oldAlarmClass != null && !newAlarmClass.Equals(oldAlarmClass))) { // only create action if value changed
                    if (alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                        action = new ChangeAlarmClassTreeTableNodeAction(node, iCol, oldAlarmClass, newAlarmClass, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
                }
            }

            return action;
        }
		#endregion // Methods 

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmClassTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed alarm class</param>
        /// <param name="iCol">The column index of the changed alarm class</param>
        /// <param name="oldAlarmClass">The old alarm class before the change</param>
        /// <param name="newAlarmClass">The new alarm class</param>        
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeAlarmClassTreeTableNodeAction(AlarmTreeTableNode node, int iCol, IAlarmClassObject oldAlarmClass, IAlarmClassObject newAlarmClass, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _newAlarmClass = newAlarmClass;
            _oldAlarmClass = oldAlarmClass;
        }

        #endregion // Constructor

        #region IUndoableAction Implementation

        public string Description {
            get {
                string curAlarmClass = "(none)";
                string newAlarmClass = "(none)";

                if (_oldAlarmClass != null) {
                    curAlarmClass = _oldAlarmClass.MetaObject.Name;
                }

                if (_newAlarmClass != null) {
                    newAlarmClass = _newAlarmClass.MetaObject.Name;
                }

                return string.Format(Strings.ChangeAlarmClassTreeTableNodeAction_Description, curAlarmClass, newAlarmClass);
            }
        }

        public object Undo() {
            return SetAlarmClass(_oldAlarmClass);
        }

        public object Redo() {
            return SetAlarmClass(_newAlarmClass);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        /// <summary>
        /// The project handle and object guid come from the read-only group, while the write goes
        /// to both the row's alarm and the working copy's alarm with the same ID.
        /// </summary>
        private EditorPosition SetAlarmClass(IAlarmClassObject alarmClass) {
            int iProjectHandle = _alarmGroupObjectModel.AlarmGroupObjectToRead.MetaObject.ProjectHandle;
            Guid appGuid = _alarmGroupObjectModel.AlarmGroupObjectToRead.MetaObject.ObjectGuid;
            // The application guid is resolved once and passed to both writes so the shown row and
            // the working copy get the same context.
            Guid applicationGuid = AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(iProjectHandle, appGuid);
            SetAlarmClass(_node.Alarm, alarmClass, iProjectHandle, applicationGuid);

            IAlarmGroupObject alarmGroupObjectToModify = _alarmGroupObjectModel.AlarmGroupObjectToModify;
            // The working copy is looked up by the row's alarm ID; the row alarm and the
            // working-copy alarm are separate objects that must both be updated.
            IAlarm alarm = alarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            SetAlarmClass(alarm, alarmClass, iProjectHandle, applicationGuid);

            // Refresh the row only after both objects hold the new class, so the table never shows
            // a value the working copy lacks.
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);

            // Storage is only looked at for an archiving class; undoing back to a null or
            // non-archiving class leaves the storage as it is.
            if (alarmClass != null && alarmClass.Archiving) {
                HandleAlarmStorage(alarmGroupObjectToModify);
            }

            return this.EditorPosition;
        }

        /// <summary>
        /// When the group has no storage yet, the last non-null entry of the model's storage list
        /// is announced to the listener; with no entries, null is announced.
        /// </summary>
        private void HandleAlarmStorage(IAlarmGroupObject alarmGroupObjectToModify) {
            IAlarmStorageObject storageObject = null;

            try {
                storageObject = alarmGroupObjectToModify.GetAlarmStorage(alarmGroupObjectToModify.MetaObject.ProjectHandle);
            } catch (AlarmStorageNotFoundException) {}

            // archive information should already be configured
            if (storageObject == null) {
                IAlarmStorageObject[] alarmStorageObjects = _alarmGroupObjectModel.AlarmStorageObjects;
                if (alarmStorageObjects != null) {
                    // The loop does not stop at the first hit, so a later non-null entry overrides
                    // an earlier one.
                    for (int i = 0; i < alarmStorageObjects.Length; i++) {
                        if (alarmStorageObjects[i] != null) {
                            storageObject = alarmStorageObjects[i];
                        }
                    }
                }

                // Called only when the group had no storage of its own, possibly with null.
                _alarmGroupObjectEditorModelListener.StorageObjectChanged(storageObject);
            }
        }

        /// <summary>
        /// IAlarm4 gets the project handle and application guid; other alarms get the class alone.
        /// </summary>
        private void SetAlarmClass(IAlarm alarm, IAlarmClassObject alarmClass, int iProjectHandle, Guid appGuid) {
            IAlarm4 alarm4 = alarm as IAlarm4;
            if (alarm4 != null) {
                alarm4.SetAlarmClass(alarmClass, iProjectHandle, appGuid);
                return;
            }
            alarm.SetAlarmClass(alarmClass);
        }

        #endregion
	}
}
