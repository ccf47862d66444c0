/*
 * An undoable action that switches a system event's Active flag. The old value is captured when
 * the action is created, so Undo restores it and Redo applies the new value. Both directions go
 * through the listener, which returns the row index used to build the editor position.
 */
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    internal sealed class ChangeActiveTreeTableNodeAction : AbstractSysEventTreeTableNodeAction, IUndoableAction {
        private bool _bOldActive;
        private bool _bNewActive;
        
        internal static IUndoableAction CreateAction(ISysEvent systemEvent, bool value, ISysEventsConfigViewListener sysEventsConfigViewListener) {
            IUndoableAction action = null;
            // Returns null when the value would not change or there is no task configuration to
            // modify. This avoids undo entries that do nothing.
            if (value != systemEvent.Active &&
                sysEventsConfigViewListener.TaskConfigToModify != null) {
                // The current Active value is read here, before anything changes, and becomes the
                // state that Undo restores.
                action = new ChangeActiveTreeTableNodeAction(systemEvent, systemEvent.Active, value, sysEventsConfigViewListener);
            }            
            return action;
        }

        private ChangeActiveTreeTableNodeAction(ISysEvent systemEvent, bool bOldActive, bool bNewActive, ISysEventsConfigViewListener sysEventsConfigViewListener)
            : base(systemEvent, sysEventsConfigViewListener) {
            _bOldActive = bOldActive;
            _bNewActive = bNewActive;            
        }

        public string Description {
            get {
                return Helper.I18N("ChangeActiveTreeTableNodeAction_Description", _bOldActive, _bNewActive);
            }
        }

        public object Undo() {
            return SetActive(_bOldActive);
        }

        public object Redo() {
            return SetActive(_bNewActive);
        }

        private EEditorPosition SetActive(bool bActive) {
            // The listener applies the flag and returns the row index. GetEditorPosition turns
            // that index into a position on the Active column.
            int index=_sysEventsConfigViewListener.EventActiveChanged(_systemEvent, bActive);           
            return GetEditorPosition(index, EEditorPosition.Active);
        }
    }
}
