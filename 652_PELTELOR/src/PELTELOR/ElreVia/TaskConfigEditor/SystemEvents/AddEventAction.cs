/*
 * An undoable action that adds a system event through the listener and removes it again on undo.
 * The same parameter object is used in both directions.
 */
using System.Text;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    internal sealed class AddEventAction : AbstractSysEventAction, IUndoableAction {
        private AddEventParams _parameter;

        /// <summary>
        /// Returns null when the listener has no task configuration to modify, so callers must
        /// handle a null action.
        /// </summary>
        internal static IUndoableAction CreateAction(AddEventParams parameter, ISysEventsConfigViewListener sysEventsConfigViewListener) {
            IUndoableAction action = null;
            if (sysEventsConfigViewListener.TaskConfigToModify != null) {
                action = new AddEventAction(parameter, sysEventsConfigViewListener);
            }
            return action;
        }

        private AddEventAction(AddEventParams parameter, ISysEventsConfigViewListener sysEventsConfigViewListener)
            : base(sysEventsConfigViewListener) {
            _parameter = parameter;
        }

        public string Description {
            get {
                // The localized description text is filled with the function name of the event
                // being added.
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources),
                    "AddEventTreeTableNodeAction_Description"), _parameter._syseventNew.FunctionToCallName);
            }
        }

        public object Undo()         {
            // Removal is keyed by the same event object that Redo adds.
            RemoveEventParams parRemove = new RemoveEventParams(_parameter._syseventNew);
            int index = this._sysEventsConfigViewListener.RemoveEvent(parRemove);
            // The object the removal reports is kept in the shared parameter, so the next Redo
            // sends it back to AddEvent with the rest of _parameter.
            _parameter._deletedObject = parRemove._deletedObject;
            return GetEditorPosition(index, EEditorPosition.Function);
        }

        public object Redo() {
            int index = this._sysEventsConfigViewListener.AddEvent(_parameter);
            return GetEditorPosition(index, EEditorPosition.Function);
        }

    }
}
