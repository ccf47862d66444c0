/*
 * Wraps the removal of a system event from the task configuration as an undoable action.
 * CreateAction builds it only when the listener has a task configuration to modify. Redo asks the
 * listener to remove the event and Undo asks it to insert the event again, both using the same
 * RemoveEventParams. Each turns the index the listener reports into an editor position.
 * RemoveEventParams carries the event, its handler-deletion flag, and the object and ownership
 * data the listener works with.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using System;
using System.Text;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
    internal sealed class RemoveEventAction : AbstractSysEventAction, IUndoableAction
    {
        RemoveEventParams _parameter;

        /// <summary>
        /// Returns null instead of an action when the listener has no task configuration to modify,
        /// so callers must check the result before registering it.
        /// </summary>
        internal static IUndoableAction CreateAction(RemoveEventParams parameter, ISysEventsConfigViewListener sysEventsConfigViewListener)
        {
            IUndoableAction action = null;
            if (sysEventsConfigViewListener.TaskConfigToModify != null)
            {
                action = new RemoveEventAction(parameter, sysEventsConfigViewListener);
            }
            return action;
        }


        private RemoveEventAction(RemoveEventParams parameter,ISysEventsConfigViewListener sysEventsConfigViewListener)
            :base(sysEventsConfigViewListener)
        {
            _parameter = parameter;
        }

        #region IUndoableAction Members

        public string Description
        {
            get
            {
                // The resource text is used as the format string;
                // Format inserts the function name.
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "RemoveEventTreeTableNodeAction_Description"), _parameter._syseventAlreadyExisting.FunctionToCallName);
            }
        }

        /// <summary>
        /// Passes the same parameter object that Redo uses, so anything the listener records in it
        /// while removing is available when it inserts the event back.
        /// </summary>
        public object Undo()
        {
            int iUndoPosition = _sysEventsConfigViewListener.InsertEvent(_parameter);
            return GetEditorPosition(iUndoPosition, EEditorPosition.Function);

        }

        public object Redo()
        {
            int iRedoPosition = _sysEventsConfigViewListener.RemoveEvent(_parameter);
            return GetEditorPosition(iRedoPosition, EEditorPosition.Function);

        }

        #endregion
    }


    /// <summary>
    /// parameter object for RemoveEvent / Undo Remove Event
    /// </summary>
    public class RemoveEventParams
    {
        /// <summary>
        /// syssevent to remove
        /// </summary>
        internal ISysEvent _syseventAlreadyExisting;

        /// <summary>
        /// position where event was removed
        /// </summary>
        internal int _iPosition;

        /// <summary>
        /// flag for deleting referenced implementation object
        /// </summary>
        internal bool _bDeleteEventHandlerFunction;

        /// <summary>
        /// referenced object which will be deleted
        /// </summary>
        internal IObject _deletedObject;

        /// <summary>
        /// referenced object is a sub Object of Application
        /// </summary>
        internal bool _bBelongsToApplication;

        internal RemoveEventParams(ISysEvent syseventAlreadyExisting, bool bDeleteEventHandlerFunction, IObject deletedObject , bool bBelongsToApplication)
        {
            _syseventAlreadyExisting = syseventAlreadyExisting;
            _bDeleteEventHandlerFunction = bDeleteEventHandlerFunction;
            _deletedObject = deletedObject;
            _bBelongsToApplication = bBelongsToApplication;
        }

        /// <summary>
        /// In this shorter form, deleting the handler function defaults to true. No deleted object
        /// is recorded, the object is not marked as belonging to the Application, and the position
        /// starts at 0.
        /// </summary>
        internal RemoveEventParams(ISysEvent syseventAlreadyExisting )
        {
            _syseventAlreadyExisting = syseventAlreadyExisting;
            _bDeleteEventHandlerFunction = true;
        }
    }
}
