/*
 * Connects an alarm manager settings page to the alarm configuration object held by the page's
 * parent editor. Getters read from the parent editor's read object and fall back to false or 0
 * when its Object is null. Setters never write the object directly. Each one wraps the new value
 * in an undoable action, applies it, and records it as one compound step on this controller's undo
 * manager. Undo and redo commands are answered from that same manager, and project handle, object
 * guid and caption are all fetched through the view's parent editor.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.AlarmManagerEditorView;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager
{
    public class AlarmManagerSettingsEditorController
    {
        /// <summary>
        /// Created once per controller in the constructor. It holds the undo/redo history that
        /// every setter below feeds and that ExecuteStandardCommand replays.
        /// </summary>
        protected IUndoManager _undoMgr = null;

        protected AlarmManagerSettingsEditorPage EditorView
        {
            get; private set;
        }

        public AlarmManagerSettingsEditorController(AlarmManagerSettingsEditorPage view)
        {
            this.EditorView = view;
            this._undoMgr = APEnvironment.CreateUndoMgr();
        }

        /// <summary>
        /// The controller caches no setting values, so every getter already reads the current
        /// object. This method only asks the view to refresh itself.
        /// </summary>
        public void ReloadObject()
        {
            this.EditorView.UpdateSettingsPage();
        }

        internal ITargetSettings TargetSettings
        {
            // Evaluated afresh on each access from the read object, so it follows whatever object
            // the parent editor currently returns.
            get { return AlarmConfigurationEditors.Common.Utils.GetTargetSettings(AlarmConfigurationObjectToRead); }
        }

        public IAlarmConfigurationObject5 AlarmConfigurationObjectToRead
        {
            get
            {
                IMetaObject mo = GetObjectToRead();
                // Debug.Assert is compiled only into debug builds. Callers are expected to have a
                // readable object whenever this property is used.
                Debug.Assert(mo != null);
                // The cast throws InvalidCastException if the meta object wraps something other
                // than IAlarmConfigurationObject5.
                return (IAlarmConfigurationObject5)mo.Object;
            }
        }

        public IAlarmConfigurationObject5 AlarmConfigurationObjectToModify
        {
            get
            {
                IMetaObject mo = GetObjectToModify();
                // Unlike the read path, a missing modifiable object yields null rather than an
                // assertion, so callers must check the result.
                if (mo == null)
                    return null;
                return (IAlarmConfigurationObject5)mo.Object;
            }
        }

        public IMetaObject GetObjectToModify()
        {
            return this.EditorView.ParentEditor.GetObjectToModify();
        }

        public IMetaObject GetObjectToRead()
        {
            return this.EditorView.ParentEditor.GetObjectToRead();
        }

        public bool StorageTaskActive
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                // Returns false when the read object's Object is null.
                return (null != obj) && obj.StorageTaskActive;
            }
            set 
            {
                // The value is boxed and handed over with its action kind. The getter shows the
                // new value only after the action's Redo has applied it to the object.
                CreateAndAddUndoableAction(ModificationAction.TaskActive, value); 
            }
        }

        public int StorageTaskInterval
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                // Returns 0 when the read object's Object is null, the same default as
                // StorageTaskPriority.
                return (null != obj) ? obj.StorageTaskInterval : 0;
            }
            set 
            {
                CreateAndAddUndoableAction(ModificationAction.TaskInterval, value); 
            }
        }

        public int StorageTaskPriority
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                return (null != obj) ? obj.StorageTaskPriority : 0;
            }
            set 
            {
                CreateAndAddUndoableAction(ModificationAction.TaskPriority, value); 
            }
        }

        public bool ChangeStateToNormal
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                return (null != obj) && obj.ChangeStateToNormal;
            }
            set 
            {
                CreateAndAddUndoableAction(ModificationAction.ChangeStateToNormal, value); 
            }
        }

        public bool AssignInactiveTimestamps
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                return (null != obj) && obj.AssignInactiveTimestamps;
            }
            set 
            {
                CreateAndAddUndoableAction(ModificationAction.AssignInactiveTimestamps, value); 
            }
        }

        public bool StoreOnlyCompletedAlarms
        {
            get 
            {
                var obj = this.AlarmConfigurationObjectToRead;
                return (null != obj) && obj.StoreOnlyCompletedAlarms;
            }
            set 
            {
                CreateAndAddUndoableAction(ModificationAction.StoreOnlyCompletedAlarms, value); 
            }
        }

        public string Description
        {
            get
            {
                // Both lookups use the parent editor's project handle and object guid, so they
                // reflect a rename without any reload here.
                return APEnvironment.ObjectMgr.GetFullName(ProjectHandle, this.ObjectGuid);
            }
        }

        public string Caption
        {
            get
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;
            }
        }

        public int ProjectHandle
        {
            get { return this.EditorView.ParentEditor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return this.EditorView.ParentEditor.ObjectGuid; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only undo and redo are recognised. Any other command guid reports false, so the host
            // treats it as unavailable.
            if (AlarmConfigurationEditors.Common.Guids.EDIT_UNDO == commandGuid)
                return this._undoMgr.CanUndo;
            else if (AlarmConfigurationEditors.Common.Guids.EDIT_REDO == commandGuid)
                return this._undoMgr.CanRedo;
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (AlarmConfigurationEditors.Common.Guids.EDIT_UNDO == commandGuid)
            {
                // Undo is silently skipped when the parent editor offers no modifiable object,
                // even if CanUndo was true.
                if (GetObjectToModify() != null)
                {
                    this._undoMgr.Undo();
                }
            }
            else if (AlarmConfigurationEditors.Common.Guids.EDIT_REDO == commandGuid)
            {
                if (GetObjectToModify() != null)
                {
                    this._undoMgr.Redo();
                }
            }
        }

        private void CreateAndAddUndoableAction(ModificationAction action, object newValue)
        {
            IUndoableAction undoableAction =
                ChangeAlarmManagerSettingsAction.CreateAction(this, newValue, action);

            // A single action is still passed as an array so that it goes through the
            // compound-action path.
            ExecuteUndoableAction(new IUndoableAction[] { undoableAction });
        }

        private void ExecuteUndoableAction(IUndoableAction[] undoableActions)
        {
            if (null != undoableActions)
            {
                try
                {
                    // Opening a compound action makes all actions in the array undo and redo as
                    // one step.
                    this._undoMgr.BeginCompoundAction(string.Empty);

                    foreach (IUndoableAction action in undoableActions)
                    {
                        if (null != action)
                        {
                            // Each action is applied first and added only afterwards. If Redo
                            // throws, that action is never recorded and the exception propagates.
                            action.Redo();
                            this._undoMgr.AddAction(action);
                        }
                    }
                }
                finally
                {
                    // Runs even after an exception, so a failed change does not leave the manager
                    // inside an open compound action.
                    this._undoMgr.EndCompoundAction();
                }
            }
        }
    }
}
