/*
 * Changes the function bound to a system event, as an undoable action that can also rename the
 * function or create a new one. ChangeEventFunctionParams holds both names and the flags, and one
 * instance serves both directions: the DuringRedo switch swaps what OldName and NewName return.
 * Undo and Redo choose a processing mode from the flags, set the direction, and pass the
 * parameters to the listener.
 */
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    public class ChangeEventFunctionParams {
        internal string _stOldName;
        internal string _stNewName;
        internal bool _bRenameExistingFunction;
        internal bool _bCreateNewFunction;
        internal ImplementationObject.IImplementationObjectFactory _factory;
        internal bool _bAddToApplication;
        /// <summary>
        /// While true, OldName and NewName return the names as given. While false, they return them
        /// swapped for undo. For example, with old "A" and new "B", Redo sees A to B and Undo sees
        /// B to A.
        /// </summary>
        private bool _bDuringRedo; // true in Redo

        internal IObject _deletedObject;

        internal ChangeEventFunctionParams( string stOldName, string stNewName, int iIndex, 
            bool bRenameExistingFunction, bool bCreateNewFunction, ImplementationObject.IImplementationObjectFactory factory, bool bAddToApplication ) {
            _stOldName = stOldName;
            _stNewName = stNewName;
            _bRenameExistingFunction = bRenameExistingFunction;
            _bCreateNewFunction = bCreateNewFunction;
            _factory = factory;
            _bAddToApplication = bAddToApplication;
            // The object starts in the Redo direction, so the names read before the first Undo are
            // the ones given.
            _bDuringRedo = true;
        }
        internal bool DuringRedo {
            set {
                _bDuringRedo = value;
            }
        }
        internal string OldName {
            get {
                return _bDuringRedo ? this._stOldName : this._stNewName;
            }
        }
        internal string NewName {
            get {
                return _bDuringRedo ? this._stNewName : this._stOldName;
            }
        }

            
    }

    internal sealed class ChangeEventFunctionTreeTableNodeAction : AbstractSysEventTreeTableNodeAction, IUndoableAction {
        private readonly ChangeEventFunctionParams _parameter;

        internal static IUndoableAction CreateAction(ISysEvent systemEvent, ChangeEventFunctionParams parameter, ISysEventsConfigViewListener sysEventsConfigViewListener)     {
            IUndoableAction action = null;
            // The names are compared with string equality, so a change only in letter case still
            // produces an action. The method returns null when the names match or there is no task
            // configuration to modify.
            if (parameter._stOldName != parameter._stNewName &&
                sysEventsConfigViewListener.TaskConfigToModify != null) {
                action = new ChangeEventFunctionTreeTableNodeAction(systemEvent, parameter, sysEventsConfigViewListener);
            }
            return action;
        }

        private ChangeEventFunctionTreeTableNodeAction(ISysEvent systemEvent, 
            ChangeEventFunctionParams parameter, ISysEventsConfigViewListener sysEventsConfigViewListener)
            : base(systemEvent, sysEventsConfigViewListener) {
            _parameter = parameter;
        }

        public string Description {
            get {
                // Uses the raw fields rather than OldName and NewName, so the text is the same
                // whichever direction was applied last.
                return Helper.I18N("ChangeEventFunctionTreeTableNodeAction_Description", 
                    _parameter._stOldName, _parameter._stNewName);
            }
        }

        public object Undo()         {
            EEventFunctionProcessing epp = EEventFunctionProcessing.Undefined;
            // The create flag is checked before the rename flag. When both are set, undo deletes
            // the created function instead of renaming it. When neither is set, the mode stays
            // Undefined.
            if (_parameter._bCreateNewFunction) {
                epp = EEventFunctionProcessing.DeleteOld;
            } else if (_parameter._bRenameExistingFunction) {
                epp = EEventFunctionProcessing.Rename;
            }
            // The direction must be set before the call, because the listener reads OldName and
            // NewName from this shared parameter object.
            _parameter.DuringRedo = false;
            int index= _sysEventsConfigViewListener.EventFunctionChanged(_systemEvent, _parameter, epp);
            return GetEditorPosition(index, EEditorPosition.Function);  
        }

        public object Redo() {
            EEventFunctionProcessing epp = EEventFunctionProcessing.Undefined;
            if (_parameter._bCreateNewFunction) {
                epp = EEventFunctionProcessing.CreateNew;
            } else if (_parameter._bRenameExistingFunction) {
                epp = EEventFunctionProcessing.Rename;
            }
            _parameter.DuringRedo = true;
            int index = _sysEventsConfigViewListener.EventFunctionChanged(_systemEvent, _parameter, epp);
            return GetEditorPosition(index, EEditorPosition.Function);  
        }
    }
}
