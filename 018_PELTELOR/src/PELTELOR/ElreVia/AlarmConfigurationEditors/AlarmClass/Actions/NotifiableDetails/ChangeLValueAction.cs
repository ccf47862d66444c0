/*
 * Implements undoable edits of single string properties of a notification action's executable:
 * LValue, RValue, Message, Executable and Parameters. Each constructor reads the old value from
 * the stored NotificationActions entry for the row. It allows undo/redo only if that executable
 * implements the matching notifiable interface. Undo and Redo write the value into both the node's
 * action and the stored action, raise a change on the AlarmNotificationTreeTableModel, and then
 * pass the value to the editor model listener. ChangeVariableNotifiableAction is a template whose
 * subclasses supply the getter, setter, listener call, description and editor position. Parameters
 * are kept as one space-joined string and split again on whitespace when written back.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails
{
    /// <summary>
    /// Template for LValue/RValue edits; a subclass supplies how to read, write and announce the
    /// value and sets _editorPosition in its own constructor.
    /// </summary>
    internal abstract class ChangeVariableNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        protected string _stOldValue;
        protected string _stNewValue;

        public abstract string Description { get; }
        /// <summary>
        /// Called from the base constructor, so the override runs before the subclass constructor
        /// body and must not depend on fields set there.
        /// </summary>
        protected abstract string GetOldValue(IVariableNotifiable variableNotifiable);
        protected abstract void SetValue(IVariableNotifiable variableNotifiable, string stValue);
        protected abstract void NotifyPresentationLayer(string stValue);

        /// <summary>
        /// Column 0 is passed to the base; the editor position is taken from the subclass instead.
        /// </summary>
        internal ChangeVariableNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stValue, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, 0, stValue, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            // Both the old value and the type check use the stored action at construction time,
            // not the node's action.
            IAlarmNotificationAction alarmNotificationActionToModify = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[iRow];
            _stNewValue = stValue;
            // The undo flag is set only here, when the stored executable is an
            // IVariableNotifiable.
            if (alarmNotificationActionToModify.Executable is IVariableNotifiable)
            {
                _bUndoRedoPossible = true;

                IVariableNotifiable variableNotifiable = (IVariableNotifiable)alarmNotificationActionToModify.Executable;
                _stOldValue = GetOldValue(variableNotifiable);
            }
        }

        #region interface IUndoableAction
        public object Undo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                // The argument's type selects the private SetValue(IAlarmNotifiable) overload,
                // which ignores executables that are not variable notifiables.
                SetValue(alarmNotificationActionInNode.Executable, _stOldValue);
                SetValue(alarmNotificationActionToStore.Executable, _stOldValue);

                // The tree-table model is refreshed before the listener is told the value, in both
                // Undo and Redo.
                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                NotifyPresentationLayer(_stOldValue);
            }
            return _editorPosition;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetValue(alarmNotificationActionInNode.Executable, _stNewValue);
                SetValue(alarmNotificationActionToStore.Executable, _stNewValue);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                NotifyPresentationLayer(_stNewValue);
            }
            return _editorPosition;
        }
        #endregion interface IUndoableAction

        /// <summary>
        /// Type guard in front of the abstract setter; the call inside binds to the
        /// IVariableNotifiable overload because the argument is cast to that interface.
        /// </summary>
        private void SetValue(IAlarmNotifiable alarmNotifiable, string stValue)
        {
            if (alarmNotifiable is IVariableNotifiable)
            {
                IVariableNotifiable variableNotifiable = (IVariableNotifiable)alarmNotifiable;
                SetValue(variableNotifiable, stValue);
            }
        }
    }

    #region class ChangeLValueAction
    internal sealed class ChangeLValueAction : ChangeVariableNotifiableAction
    {
        internal ChangeLValueAction(AlarmNotificationTreeTableNode node, int iRow, string stLValue, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, stLValue, alarmClassObjectModel, alarmClassObjectEditorModelListener) 
        {
            // Set after the base constructor finishes, so it overrides any position the base
            // computed.
            _editorPosition = EditorPosition.ALARMNOTIFICATIONLVALUE;
        }

        public override string Description
        {
            get
            {
                return String.Format(Strings.ChangeLValueAction_Description, _stOldValue, _stNewValue);
            }
        }

        protected override void SetValue(IVariableNotifiable variableNotifiable, string stValue)
        {
            variableNotifiable.LValue = stValue;
        }

        protected override void NotifyPresentationLayer(string stValue)
        {
            // Hands the restored or new LValue to the editor listener so the LValue field shows
            // it.
            _alarmClassObjectEditorModelListener.LValueChanged(stValue);
        }

        protected override string GetOldValue(IVariableNotifiable variableNotifiable)
        {
            return variableNotifiable.LValue;
        }
    }
    #endregion class ChangeLValueAction


    #region class ChangeRValueAction
    internal sealed class ChangeRValueAction : ChangeVariableNotifiableAction
    {
        internal ChangeRValueAction(AlarmNotificationTreeTableNode node, int iRow, string stRValue, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, stRValue, alarmClassObjectModel, alarmClassObjectEditorModelListener) {
            // Same pattern as ChangeLValueAction but targets the RValue field and position.
            _editorPosition = EditorPosition.ALARMNOTIFICATIONRVALUE;
        }

        public override string Description
        {
            get
            {
                return String.Format(Strings.ChangeRValueAction_Description, _stOldValue, _stNewValue);
            }
        }

        protected override void SetValue(IVariableNotifiable variableNotifiable, string stValue)
        {
            variableNotifiable.RValue = stValue;
        }

        protected override void NotifyPresentationLayer(string stValue)
        {
            _alarmClassObjectEditorModelListener.RValueChanged(stValue);
        }

        protected override string GetOldValue(IVariableNotifiable variableNotifiable)
        {
            return variableNotifiable.RValue;
        }
    }
    #endregion class ChangeRValueAction


    #region class ChangeMessageNotifiableAction
    /// <summary>
    /// Edits the message text of a message notifiable; unlike the template it returns a fixed
    /// editor position.
    /// </summary>
    internal sealed class ChangeMessageNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        #region fields
        // fields
        private string _stOldMessage;
        private string _stNewMessage;
        #endregion fields


        internal ChangeMessageNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stMessage, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, 0, stMessage, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            IAlarmNotificationAction alarmNotificationActionToModify = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[iRow];
            _stNewMessage = stMessage;
            // If the stored executable is not an IMessageNotifiable the flag is not set here, and
            // _stOldMessage stays null.
            if (alarmNotificationActionToModify.Executable is IMessageNotifiable)
            {
                _bUndoRedoPossible = true;

                IMessageNotifiable messageNotifiable = (IMessageNotifiable)alarmNotificationActionToModify.Executable;
                _stOldMessage = messageNotifiable.Message;
            }
        }

        #region interface IUndoableAction
        #region properties
        // properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeMessageAction_Description, _stOldMessage, _stNewMessage);
            }
        }
        #endregion properties


        #region methods
        // methods
        public object Undo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                // SetMessage skips either side whose executable is not a message notifiable, so a
                // mismatch between node and store updates only one copy.
                SetMessage(alarmNotificationActionInNode.Executable, _stOldMessage);
                SetMessage(alarmNotificationActionToStore.Executable, _stOldMessage);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.MessageChanged(_stOldMessage);
            }
            // The message position is returned whether or not anything was written.
            return EditorPosition.ALARMNOTIFICATIONMESSAGE;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetMessage(alarmNotificationActionInNode.Executable, _stNewMessage);
                SetMessage(alarmNotificationActionToStore.Executable, _stNewMessage);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.MessageChanged(_stNewMessage);
            }
            return EditorPosition.ALARMNOTIFICATIONMESSAGE;
        }
        #endregion methods
        #endregion interface IUndoableAction

        #region private methods
        // private methods
        private void SetMessage(IAlarmNotifiable alarmNotifiable, string stMessage)
        {
            if (alarmNotifiable is IMessageNotifiable)
            {
                IMessageNotifiable messageNotifiable = (IMessageNotifiable)alarmNotifiable;
                messageNotifiable.Message = stMessage;
            }
        }
        #endregion private methods
    }
    #endregion class ChangeMessageNotifiableAction


    #region class ChangeExecutableNotifiableAction
    /// <summary>
    /// Edits the executable path string of an execute notifiable, reading the old value from the
    /// stored action at construction.
    /// </summary>
    internal sealed class ChangeExecutableNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        #region fields
        // fields
        private string _stOldExecutable;
        private string _stNewExecutable;
        #endregion fields


        internal ChangeExecutableNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stExecutable, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, 0, stExecutable, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            IAlarmNotificationAction alarmNotificationActionToModify = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[iRow];
            _stNewExecutable = stExecutable;
            if (alarmNotificationActionToModify.Executable is IExecuteNotifiable)
            {
                _bUndoRedoPossible = true;

                IExecuteNotifiable executeNotifiable = (IExecuteNotifiable)alarmNotificationActionToModify.Executable;
                _stOldExecutable = executeNotifiable.Executable;
            }
        }

        #region interface IUndoableAction
        #region properties
        // properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeExecutableAction_Description, _stOldExecutable, _stNewExecutable);
            }
        }
        #endregion properties


        #region methods
        // methods
        public object Undo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetExecutable(alarmNotificationActionInNode.Executable, _stOldExecutable);
                SetExecutable(alarmNotificationActionToStore.Executable, _stOldExecutable);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.ExecutableChanged(_stOldExecutable);
            }
            return EditorPosition.ALARMNOTIFICATIONEXECUTABLE;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetExecutable(alarmNotificationActionInNode.Executable, _stNewExecutable);
                SetExecutable(alarmNotificationActionToStore.Executable, _stNewExecutable);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.ExecutableChanged(_stNewExecutable);
            }
            return EditorPosition.ALARMNOTIFICATIONEXECUTABLE;
        }
        #endregion methods
        #endregion interface IUndoableAction

        #region private methods
        // private methods
        private void SetExecutable(IAlarmNotifiable alarmNotifiable, string stExecutable)
        {
            // Non-execute notifiables are left untouched, so a wrong executable type makes the
            // write a no-op for that side.
            if (alarmNotifiable is IExecuteNotifiable)
            {
                IExecuteNotifiable executeNotifiable = (IExecuteNotifiable)alarmNotifiable;
                executeNotifiable.Executable = stExecutable;
            }
        }
        #endregion private methods
    }
    #endregion class ChangeExecutableNotifiableAction


    #region class ChangeParametersNotifiableAction
    /// <summary>
    /// Edits the parameter list of an execute notifiable, holding old and new lists as single
    /// strings for the description and the listener.
    /// </summary>
    internal sealed class ChangeParametersNotifiableAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
    {
        #region fields
        // fields
        private string _stOldParameters;
        private string _stNewParameters;
        #endregion fields


        internal ChangeParametersNotifiableAction(AlarmNotificationTreeTableNode node, int iRow, string stParameters, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(node, iRow, 0, stParameters, alarmClassObjectModel, alarmClassObjectEditorModelListener)
        {
            IAlarmNotificationAction alarmNotificationActionToModify = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[iRow];
            _stNewParameters = stParameters;
            if (alarmNotificationActionToModify.Executable is IExecuteNotifiable)
            {
                _bUndoRedoPossible = true;

                IExecuteNotifiable executeNotifiable = (IExecuteNotifiable)alarmNotificationActionToModify.Executable;
                // The stored array is flattened with ToString, so the undo value is the
                // space-joined form, not the original array.
                _stOldParameters = ToString(executeNotifiable.Parameters);
            }
        }

        #region interface IUndoableAction
        #region properties
        // properties
        public string Description
        {
            get
            {
                return String.Format(Strings.ChangeParametersAction_Description, _stOldParameters, _stNewParameters);
            }
        }
        #endregion properties


        #region methods
        // methods
        public object Undo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetParameters(alarmNotificationActionInNode.Executable, _stOldParameters);
                SetParameters(alarmNotificationActionToStore.Executable, _stOldParameters);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.ParametersChanged(_stOldParameters);
            }
            return EditorPosition.ALARMNOTIFICATIONPARAMETERS;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarmNotificationAction alarmNotificationActionInNode = _node.AlarmNotificationAction;
                IAlarmNotificationAction alarmNotificationActionToStore = _alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions[_iRow];

                SetParameters(alarmNotificationActionInNode.Executable, _stNewParameters);
                SetParameters(alarmNotificationActionToStore.Executable, _stNewParameters);

                _alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
                _alarmClassObjectEditorModelListener.ParametersChanged(_stNewParameters);
            }
            return EditorPosition.ALARMNOTIFICATIONPARAMETERS;
        }
        #endregion methods
        #endregion interface IUndoableAction

        #region private methods
        // private methods
        private void SetParameters(IAlarmNotifiable alarmNotifiable, string stParameters)
        {
            if (alarmNotifiable is IExecuteNotifiable)
            {
                IExecuteNotifiable executeNotifiable = (IExecuteNotifiable)alarmNotifiable;
                // The string is split back into an array on every write; a parameter that
                // contained a space comes back as two entries.
                executeNotifiable.Parameters = FromString(stParameters);
            }
        }
        #endregion private methods


        #region static methods
        /// <summary>
        /// Joins entries with a single space, e.g. {"-a", "x"} gives "-a x"; a null or empty array
        /// gives "".
        /// </summary>
        internal static string ToString(string[] stParameters)
        {
            StringBuilder strBld = new StringBuilder();
            if (stParameters != null)
            {
                for (int i = 0; i < stParameters.Length; ++i)
                {
                    if (0 < i)
                    {
                        strBld.Append(" ");
                    }
                    strBld.Append(stParameters[i]);
                }
            }
            return strBld.ToString();
        }

        internal static string[] FromString(string stParameter)
        {
            // Splits on space, tab, CR and LF without dropping empty entries: "a  b" yields {"a",
            // "", "b"}, and "" yields one empty entry.
            return stParameter.Split(new char[] { ' ', '\t', '\r', '\n' });
        }
        #endregion static methods
    }
    #endregion class ChangeParametersNotifiableAction
}
