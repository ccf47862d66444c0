/*
 * Connects an alarm-class editor view to its alarm class object. Each change reported by the view
 * is compared with the readable object. If it differs and a writable copy can be obtained, it is
 * applied as an undoable action; otherwise the old value is pushed back to the view.
 * LoadObjectForEditing builds three tree-table models, hands them to the view and turns their
 * change events into undoable actions too. The row indices in _selectedNotificationActions drive
 * the detail view, focus positions and clipboard commands. Subscriptions made at construction and
 * load are removed once, on presentation-layer disposal or finalization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    /// <summary>
    /// Serves both as the view's listener, receiving control edits and focus changes, and as the
    /// IAlarmClassObjectModel that every undoable action receives as this, so actions read and
    /// replace the table models through it.
    /// </summary>
    internal sealed class AlarmClassObjectEditorController : AlarmObjectEditorController, IAlarmClassObjectEditorViewListener, IEditor, IAlarmClassObjectModel
	{
        /// <summary>
        /// Attribute key searched for in a function block type's signature attributes, written
        /// either as "key := StructName" or as the bare key with its value read through
        /// GetAttributeValue.
        /// </summary>
        private const string ATTRIBUTE_ADDITIONAL_PARAMETER_STRUCTURE = "AlarmManagerAdditionalData";

        /// <summary>
        /// One helper instance is handed to every AlarmNotificationTreeTableModel built here, and
        /// it also supplies the function block instance category and launches the input assistant.
        /// </summary>
        private readonly InputAssistantHelper _inputAssistantHelper = new InputAssistantHelper();
        /// <summary>
        /// The view-side listener: every value pushed back to controls, every error and every table
        /// model goes through it. The same object is passed to the base constructor.
        /// </summary>
        private readonly IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;
        /// <summary>
        /// Replaced by LoadObjectForEditing, AcknowledgeMethodChanged and SetTableModels; each
        /// replacement must be bracketed by DetachFromModels and AttachToModels so its events reach
        /// this controller.
        /// </summary>
        private AlarmNotificationTreeTableModel _alarmNotificationTreeTableModel;
        private DisplayOptionsTreeTableModel _displayOptionsTreeTableModel;
        /// <summary>
        /// Created only in LoadObjectForEditing, so it is null until the first load;
        /// HandleAlarmNotifableChanged and ShowParameterStructure need it.
        /// </summary>
        private AdditionalParameterStructureTreeTableModel _additionalParameterStructureTreeTableModel;
        /// <summary>
        /// Row indices reported by the view, resolved as children of the notification model's
        /// Sentinel. Null or empty means no selection. SelectAll fills it with 0 to RowCount - 1.
        /// </summary>
        private int[] _selectedNotificationActions;
        /// <summary>
        /// Notifiable kinds supported by the factory. They are fetched once at construction and
        /// passed to every notification model built afterwards.
        /// </summary>
        private readonly IAlarmNotifiable[] _possibleNotifiables;
        /// <summary>
        /// Maps each notifiable interface to the detail view that edits it.
        /// HandleAlarmNotifableChanged takes the first key, in dictionary enumeration order, that
        /// the notifiable implements.
        /// </summary>
        private static Dictionary<Type, SubObject> s_MapIAlarmNotifiableToSubObject;
        /// <summary>
        /// Makes UnregisterEventHandler run its body once, even when both PresentationLayerDisposed
        /// and the finalizer call it.
        /// </summary>
        private bool _bEventHandlerRegistered;
        /// <summary>
        /// Created lazily by the AlarmNotificationActionColumnLookup property and reinitialized on
        /// each access while an action is selected.
        /// </summary>
        private IAlarmNotificationActionColumnLookup _alarmNotificationActionColumnLookup;

        /// <summary>
        /// Runs once before the class is first used, filling the notifiable-to-detail-view map with
        /// four entries.
        /// </summary>
        static AlarmClassObjectEditorController ()
        {
            s_MapIAlarmNotifiableToSubObject = new Dictionary<Type, SubObject>();
            s_MapIAlarmNotifiableToSubObject.Add(typeof(IVariableNotifiable), SubObject.VariableNotifiable);
            s_MapIAlarmNotifiableToSubObject.Add(typeof(IMessageNotifiable), SubObject.MessageNotifiable);
            s_MapIAlarmNotifiableToSubObject.Add(typeof(IExecuteNotifiable), SubObject.ExecuteNotifiable);
            s_MapIAlarmNotifiableToSubObject.Add(typeof(ICallNotifiable), SubObject.CallNotifiable);
        }

        /// <summary>
        /// Only wires up events and fetches the notifiable kinds; the table models are not built
        /// until LoadObjectForEditing runs.
        /// </summary>
        internal AlarmClassObjectEditorController(IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
            : base(alarmClassObjectEditorModelListener)
        {
            _alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;

            // Undo and redo share one handler, because either may report an EditorPosition in its
            // result that should get the focus back.
            _undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
            _undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);

            IAlarmNotifiableFactory notifiableFactory = APEnvironment.CreateAlarmNotifiableFactory();
            _possibleNotifiables = notifiableFactory.SupportedInstances;

            // The object manager raises this for every modified object in every project, so
            // OnObjectMgr_ObjectModified filters by type, project and guid.
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
            _bEventHandlerRegistered = true;
        }

        /// <summary>
        /// Fallback that removes the subscriptions if PresentationLayerDisposed never ran.
        /// </summary>
        ~AlarmClassObjectEditorController()
        {
            UnregisterEventHandler();
        }

        /// <summary>
        /// Removes the undo, model, structure-model and object-manager handlers and clears the
        /// flag. Removal with fresh delegate instances works because delegates compare equal by
        /// target and method.
        /// </summary>
        private void UnregisterEventHandler()
        {
            if (_bEventHandlerRegistered)
            {
                _undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
                _undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);

                DetachFromModels();

                // The structure model exists only after LoadObjectForEditing, so it is checked for
                // null before unsubscribing.
                if (null != _additionalParameterStructureTreeTableModel)
                {
                    _additionalParameterStructureTreeTableModel.AdditionalParameterStructureChanged -= new AdditionalParameterStructureTreeTableModel.AdditionalParameterStructureEventHandler(OnAdditionalParameterStructureChanged);
                }

                // Without this removal the global object manager would keep referencing this
                // controller through its event.
                APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectMgr_ObjectModified);
                _bEventHandlerRegistered = false;
            }
        }

        /// <summary>
        /// Reacts to external changes of the edited alarm class. If the modified object is this
        /// editor's object, the current row selection is copied, the object is reloaded and the
        /// selection is applied again.
        /// </summary>
        private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Objects of other types are ignored before the project handle and guid are compared.
            if (typeof(IAlarmClassObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                if (null != _metaObject && _metaObject.ProjectHandle == e.ProjectHandle)
                {
                    if (_metaObject.ObjectGuid.Equals(e.ObjectGuid))
                    {
                        //Save selection
                        int[] sAlarmNotificationActionsSelection = null;
                        // A copy of the indices is taken before Reload. For a selection {2, 4},
                        // SelectedNotificationActionsChanged then receives {2, 4} again and
                        // refreshes the detail view.
                        if (null != _selectedNotificationActions)
                        {
                            sAlarmNotificationActionsSelection = new int[_selectedNotificationActions.Length];
                            for (int i = 0; i < sAlarmNotificationActionsSelection.Length; i++)
                            {
                                sAlarmNotificationActionsSelection[i] = _selectedNotificationActions[i] ;
                            }
                        }

                        Reload();

                        //Reset selection
                        if (null != sAlarmNotificationActionsSelection)
                        {
                            // Restoring through SelectedNotificationActionsChanged, rather than
                            // assigning the field, also reactivates the detail view when exactly
                            // one non-empty row is selected.
                            SelectedNotificationActionsChanged(sAlarmNotificationActionsSelection);
                        }
                    }
                }
            }
        }

        #region private members

        /// <summary>
        /// Gate for every edit handler: false while _bDuringReload is set, so view callbacks that
        /// arrive during a reload are ignored, and false when there is no readable object.
        /// </summary>
        private bool CanApplyChange
        {
            get
            {
                if (_bDuringReload) return false;
                if (null == AlarmClassObjectToRead) return false;
                return true;
            }
        }

        /// <summary>
        /// Resolves the selected indices to Sentinel children and drops empty placeholder nodes.
        /// Returns null rather than an empty array when nothing remains; for example, a selection
        /// {0, 3} where row 3 is empty yields one node.
        /// </summary>
        private AlarmNotificationTreeTableNode[] SelectedNodes
        {
            get
            {
                AlarmNotificationTreeTableNode[] selectedNodes = null;
                if (null != _selectedNotificationActions && 0 != _selectedNotificationActions.Length)
                {
                    List<AlarmNotificationTreeTableNode> nodes = new List<AlarmNotificationTreeTableNode>();
                    for (int i = 0; i < _selectedNotificationActions.Length; i++)
                    {
                        AlarmNotificationTreeTableNode node = (AlarmNotificationTreeTableNode)_alarmNotificationTreeTableModel.Sentinel.GetChild(_selectedNotificationActions[i]);
                        if (!node.IsEmpty)
                        {
                            nodes.Add(node);
                        }
                    }

                    if (0 < nodes.Count)
                    {
                        selectedNodes = nodes.ToArray();
                    }
                }
                return selectedNodes;
            }
        }

        /// <summary>
        /// Non-null only when exactly one non-empty node is selected, so any multi-row selection
        /// disables the detail editors.
        /// </summary>
        private IAlarmNotificationAction SelectedAlarmNotificationAction
        {
            get
            {
                AlarmNotificationTreeTableNode[] nodes = SelectedNodes;
                IAlarmNotificationAction notificationAction = null;
                if (null != nodes && 1 ==  nodes.Length)
                {
                    notificationAction = nodes[0].AlarmNotificationAction;
                }
                return notificationAction;
            }
        }

        /// <summary>
        /// The notifiable of the single selected action. The detail edit handlers cast it to their
        /// own interface and do nothing when the cast yields null.
        /// </summary>
        public IAlarmNotifiable SelectedAlarmNotifiable
        {
            get
            {
                IAlarmNotifiable notifiable = null;
                IAlarmNotificationAction notificationAction = SelectedAlarmNotificationAction;
                if (null != notificationAction)
                {
                    notifiable = notificationAction.Executable;
                }
                return notifiable;
            }
        }

        #region events
        /// <summary>
        /// Chooses the detail view for the notifiable's interface, activates it and then pushes the
        /// notifiable's values into it. An unmatched type activates SubObjectUndefined and sends no
        /// values. The argument must be non-null, because GetType is called on it.
        /// </summary>
        public void HandleAlarmNotifableChanged(IAlarmNotifiable alarmNotifiable)
        {
            SubObject activeSubObject = SubObject.SubObjectUndefined;

            // find corresponding activeSubObject
            foreach (Type type in s_MapIAlarmNotifiableToSubObject.Keys)
            {
                if (null != type && type.IsAssignableFrom(alarmNotifiable.GetType()))
                {
                    activeSubObject = s_MapIAlarmNotifiableToSubObject[type];
                    break;
                }
            }

            // The view is activated first, so the values sent below belong to the notifiable just
            // selected.
            _alarmClassObjectEditorModelListener.ActivateDetailView(activeSubObject, alarmNotifiable);

            // Pass data in controls to presentation layer
            switch (activeSubObject)
            {
                case SubObject.MessageNotifiable:
                    IMessageNotifiable iMessageNotifiable = alarmNotifiable as IMessageNotifiable;
                    _alarmClassObjectEditorModelListener.MessageChanged(iMessageNotifiable.Message);
                    break;

                case SubObject.VariableNotifiable:
                    IVariableNotifiable iVariableNotifiable = alarmNotifiable as IVariableNotifiable;
                    _alarmClassObjectEditorModelListener.LValueChanged(iVariableNotifiable.LValue);
                    _alarmClassObjectEditorModelListener.RValueChanged(iVariableNotifiable.RValue);
                    break;

                case SubObject.ExecuteNotifiable:
                    IExecuteNotifiable iExecuteNotifiable = alarmNotifiable as IExecuteNotifiable;
                    _alarmClassObjectEditorModelListener.ExecutableChanged(iExecuteNotifiable.Executable);
                    // Parameters are shown as a single string produced by
                    // ChangeParametersNotifiableAction.ToString, the same conversion
                    // ParametersChanged uses for its comparison, so untouched text compares equal.
                    _alarmClassObjectEditorModelListener.ParametersChanged(ChangeParametersNotifiableAction.ToString(iExecuteNotifiable.Parameters));
                    break;

                case SubObject.CallNotifiable:
                    ICallNotifiable iCallNotifiable = alarmNotifiable as ICallNotifiable;
                    _alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(iCallNotifiable.FunctionblockInstance);

                    // The structure model is loaded with the call's assignments before it is
                    // handed to the view; this relies on LoadObjectForEditing having created it.
                    _additionalParameterStructureTreeTableModel.SetStructureComponentAssignments(iCallNotifiable.StructureComponents);
                    _alarmClassObjectEditorModelListener.AdditionalParameterStructureChanged(iCallNotifiable.AdditionalParameterStructure);
                    _alarmClassObjectEditorModelListener.SetTableModel(_additionalParameterStructureTreeTableModel);

                    break;
            }
        }

        #endregion

        #endregion
        #region subwindow standard commands

        /// <summary>
        /// Commands the base class accepts come first. Delete, copy and cut need at least one
        /// non-empty selected node. Paste needs only some selected index, even an empty row. Select
        /// all is always available. When bOnlyUndoRedo is set, only the base answers.
        /// </summary>
        public override bool CanExecuteStandardCommand(Guid commandGuid, bool bOnlyUndoRedo)
        {
            if (base.CanExecuteStandardCommand(commandGuid, bOnlyUndoRedo)) return true;

            if (!bOnlyUndoRedo)
            {
                if (Guids.EDIT_DELETE == commandGuid 
                    || Guids.EDIT_COPY == commandGuid 
                    || Guids.EDIT_CUT == commandGuid)
                {
                    return (null != SelectedNodes);
                }
                else if (Guids.EDIT_PASTE == commandGuid)
                {
                    return (null != _selectedNotificationActions && 0 != _selectedNotificationActions.Length);
                }
                else if (Guids.EDIT_SELECT_ALL == commandGuid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The base handles its own commands first. For cut, copying runs before deleting, so the
        /// clipboard receives the actions while their nodes still exist.
        /// </summary>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            base.ExecuteStandardCommand(commandGuid);

            if (Guids.EDIT_DELETE == commandGuid)
            {
                Delete();
            }
            else if (Guids.EDIT_COPY == commandGuid)
            {
                CopyToClipboard();
            }
            else if (Guids.EDIT_CUT == commandGuid)
            {
                CopyToClipboard();
                Delete();
            }
            else if (Guids.EDIT_PASTE == commandGuid)
            {
                PasteFromClipboard();
            }
            else if (Guids.EDIT_SELECT_ALL == commandGuid)
            {
                SelectAll();
            }
        }

        #endregion

        #region IEditor implementation

        /// <summary>
        /// The base call sets _nProjectHandle and _applObjectGuid, which the intellisense setup
        /// below needs, so it must come first.
        /// </summary>
        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            base.SetObject(nProjectHandle, objectGuid);

            // The R-value and intellisense categories are computed with this controller as
            // argument, while the L-value category is fixed.
            _alarmClassObjectEditorModelListener.InitializeIntellisenseVariableNotifiable(_nProjectHandle,
                _applObjectGuid,
                InputAssistantHelper.VariableNotifiableLValueCategory,
                InputAssistantHelper.GetVariableNotifiableRValueCategory(this),
                InputAssistantHelper.GetVariableNotifiableIntelliSenseCategory(this));
            _alarmClassObjectEditorModelListener.InitializeIntellisenseCallNotifiable(_nProjectHandle,
                _applObjectGuid,
                _inputAssistantHelper.CallNotifiableFBInstanceCategory,
                InputAssistantHelper.CallNotifiableFBInstanceIntelliSenseCategory);
        }

        #endregion

        #region AlarmClassObjectEditorPresenter Changes handling

        /// <summary>
        /// Shared pattern of the scalar handlers: nothing happens when the value is unchanged.
        /// Without a writable copy, the stored value is pushed back to the view; otherwise an
        /// undoable action applies it. For example, stored priority 3 and view value 5 give
        /// ChangePriorityAction(3, 5), or a reset of the control to 3.
        /// </summary>
        public void PriorityChanged(byte byPriority)
        {
            if (CanApplyChange)
            {
                IAlarmClassObject alarmClassObject = AlarmClassObjectToRead;
                if (alarmClassObject.Priority != byPriority)
                {
                    IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.PriorityChanged(alarmClassObject.Priority);
                    }
                    else
                    {
                        IUndoableAction action = new ChangePriorityAction(alarmClassObjectToModify.Priority,
                            byPriority, this, _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as PriorityChanged; the archive action receives only the new flag.
        /// </summary>
        public void ArchivingChanged(bool bArchiving)
        {
            if (CanApplyChange)
            {
                IAlarmClassObject alarmClassObject = AlarmClassObjectToRead;
                if (alarmClassObject.Archiving != bArchiving)
                {
                    IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.ArchivingChanged(alarmClassObject.Archiving);
                    }
                    else
                    {
                        IUndoableAction action = new ChangeArchiveFlagAction(bArchiving, this,
                            _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the stored acknowledge method but forces AcknowledgeMethodChanged to rebuild the
        /// models, because the flag is a constructor input of both table models even when the
        /// method does not change.
        /// </summary>
        public void AckInsteadOfConfirmChanged(bool bAckInsteadOfConfirm)
        {
            if (CanApplyChange)
            {
                AcknowledgeMethod acknowledgeMethod = AlarmClassObjectToRead.AcknowledgeMethod;
                AcknowledgeMethodChanged(acknowledgeMethod, true, bAckInsteadOfConfirm);
            }
        }

        /// <summary>
        /// Proceeds when the method differs or when called for the ack-instead-of-confirm flag.
        /// With a writable copy, both table models are rebuilt for the new method and flag, and the
        /// old and new models go into one undoable action together with the old and new method.
        /// </summary>
        public void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod, bool bFromAckInsteadOfConfirm, bool bAckInsteadOfConfirm)
        {
            if (CanApplyChange)
            {
                AcknowledgeMethod acknowledgeMethodOld = AlarmClassObjectToRead.AcknowledgeMethod;
                if (acknowledgeMethodOld != acknowledgeMethod || bFromAckInsteadOfConfirm)
                {
                    IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(acknowledgeMethodOld);
                    }
                    else
                    {
                        // Models
                        DetachFromModels();
                        // The old model references are kept so the action can hold both sets. The
                        // new notification model gets null where LoadObjectForEditing passes the
                        // object's notification actions.
                        AlarmNotificationTreeTableModel alarmNotificationTreeTableModelOld = _alarmNotificationTreeTableModel;
                        _alarmNotificationTreeTableModel = new AlarmNotificationTreeTableModel(_alarmClassObjectEditorModelListener,
                            _possibleNotifiables, acknowledgeMethod, bAckInsteadOfConfirm, null, _nProjectHandle, _applObjectGuid,
                            InputAssistantHelper.DeactivationVariableCategory, InputAssistantHelper.DeactivationVariableIntelliSenseCategory,
                            InputAssistantHelper.GeneralExpressionRValueCategory, InputAssistantHelper.GeneralExpressionRValueCategory, _inputAssistantHelper);
                        DisplayOptionsTreeTableModel displayOptionsTreeTableModelOld = _displayOptionsTreeTableModel;
                        // Unlike LoadObjectForEditing, this display options model is built with
                        // _objectGuid and without the alarm class object.
                        _displayOptionsTreeTableModel = new DisplayOptionsTreeTableModel(acknowledgeMethod, bAckInsteadOfConfirm, _nProjectHandle, _applObjectGuid, _objectGuid);
                        // Handlers were detached from the old models before the fields were
                        // replaced, so only the new models raise events into this controller.
                        AttachToModels();

                        IUndoableAction action = new ChangeAcknowledgeMethodAction(acknowledgeMethodOld, acknowledgeMethod, bAckInsteadOfConfirm,
                            alarmNotificationTreeTableModelOld, _alarmNotificationTreeTableModel,
                            displayOptionsTreeTableModelOld, _displayOptionsTreeTableModel, this, _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Same compare, reset-or-act pattern as PriorityChanged, for the separate acknowledgement
        /// flag.
        /// </summary>
        public void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately)
        {
            if (CanApplyChange)
            {
                bool acknowledgeSeparately = AlarmClassObjectToRead.AcknowledgeSeparately;
                if (acknowledgeSeparately != bAcknowledgeSeparately)
                {
                    IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(acknowledgeSeparately);
                    }
                    else
                    {
                        IUndoableAction action = new ChangeAcknowledgeSeparatelyFlagAction(bAcknowledgeSeparately,
                            this, _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the raw text only; whether it is a valid duration is checked separately in
        /// CheckErrors.
        /// </summary>
        public void ReAlarmTimeChanged(string content)
        {
            if (CanApplyChange)
            {
                string reAlarmTime = AlarmClassObjectToRead.ReAlarmTime;
                if (reAlarmTime != content)
                {
                    IAlarmClassObject3 alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.ReAlarmTimeChanged(reAlarmTime);
                    }
                    else
                    {
                        IUndoableAction action = new ChangeReAlarmTimeAction(reAlarmTime, content, this, _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Enables the re-alarm time box according to the object's relevance rule for the given
        /// method, which can differ from the stored method.
        /// </summary>
        public void SetReAlarmEnabledState(AcknowledgeMethod method)
        {
            bool enabled = AlarmClassObjectToRead.IsReAlarmTimeRelevant(method);
            _alarmClassObjectEditorModelListener.SetEnabledState(EditorPosition.TextBoxReAlarmTime, enabled);
        }

        /// <summary>
        /// Same idea for the auto-reset button: its enabled state depends only on the method
        /// argument.
        /// </summary>
        public void SetAutoResetDigitalAlarmsEnabledState(AcknowledgeMethod method)
        {
            bool enabled = AlarmClassObjectToRead.IsAutoResetDigitalAlarmsRelevant(method);
            _alarmClassObjectEditorModelListener.SetEnabledState(EditorPosition.CircularButtonAutoReset,  enabled);
        }

        /// <summary>
        /// Enables the ack-instead-of-confirm button for the given method. Visibility is set
        /// separately in SetAckInsteadOfConfirmVisibilityState.
        /// </summary>
        public void SetAckInsteadOfConfirmEnabledState(AcknowledgeMethod method)
        {
            bool enabled = AlarmClassObjectToRead.IsAckInsteadOfConfirmRelevant(method);
            _alarmClassObjectEditorModelListener.SetEnabledState(EditorPosition.CircularButtonAckInsteadOfConfirm,enabled);
        }

        public void SetAckInsteadOfConfirmVisibilityState(bool bDisplayAckInsteadOfConfirmOption)
        {
            _alarmClassObjectEditorModelListener.SetVisibilityState(EditorPosition.CircularButtonAckInsteadOfConfirm, bDisplayAckInsteadOfConfirmOption);
        }

        /// <summary>
        /// Same compare, reset-or-act pattern; the action receives both the old and the new flag.
        /// </summary>
        public void AutoResetDigitalAlarmsChanged(bool bAutoResetDigitalAlarms)
        {
            if (CanApplyChange)
            {
                bool autoResetDigitalAlarms = AlarmClassObjectToRead.AutoResetDigitalAlarms;
                if (autoResetDigitalAlarms != bAutoResetDigitalAlarms)
                {
                    IAlarmClassObject3 alarmClassObjectToModify = AlarmClassObjectToModify;
                    if (null == alarmClassObjectToModify)
                    {
                        _alarmClassObjectEditorModelListener.AutoResetDigitalAlarmsChanged(autoResetDigitalAlarms);
                    }
                    else
                    {
                        IUndoableAction action = new ChangeAutoResetDigitalAlarmsAction(autoResetDigitalAlarms,
                            bAutoResetDigitalAlarms, this, _alarmClassObjectEditorModelListener);
                        ExecuteUndoableAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Null or whitespace counts as no error. Any other text that the IEC value checker rejects
        /// as a duration yields the TimeLiteralOrEmptyExpected message, and a valid duration yields
        /// null.
        /// </summary>
        private string CheckReAlarmTimeForError(string value)
        {
            string result = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                return result;
            }

            VisuUtilities.IECValueChecker valueChecker = new VisuUtilities.IECValueChecker(APEnvironment.LanguageModelMgr);
            if (!valueChecker.IsValidDuration(value))
                result = Strings.TimeLiteralOrEmptyExpected;

            return result;
        }

        /// <summary>
        /// The field is updated first, because SelectedAlarmNotifiable reads it. No selection,
        /// several rows or an empty row all show the undefined detail view.
        /// </summary>
        public void SelectedNotificationActionsChanged(int[] selection)
        {
            _selectedNotificationActions = selection;

            IAlarmNotifiable selectedAlarmNotifiable = SelectedAlarmNotifiable;
            if (null == selectedAlarmNotifiable)
            {
                _alarmClassObjectEditorModelListener.ActivateDetailView(SubObject.SubObjectUndefined, null);
            }
            else
            {
                HandleAlarmNotifableChanged(selectedAlarmNotifiable);
            }
        }

        /// <summary>
        /// Acts only when exactly one variable notifiable is selected and changes are allowed. The
        /// new text is compared with the stored L-value and is either reverted in the view or
        /// applied through ChangeLValueAction.
        /// </summary>
        public void LValueChanged(string stLValue)
        {
            IVariableNotifiable iVariableNotifiable = SelectedAlarmNotifiable as IVariableNotifiable;
            if (null != iVariableNotifiable)
            {
                if (CanApplyChange)
                {
                    // Non-null here, because a non-null SelectedAlarmNotifiable implies exactly
                    // one selected node.
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    // The value from node.GetIndex(node) is handed to the action as the row index.
                    int index = node.GetIndex(node);
                    // stLValue must be non-null, since Equals is called on it.
                    if (!stLValue.Equals(iVariableNotifiable.LValue))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.LValueChanged(iVariableNotifiable.LValue);
                        }
                        else
                        {
                            IUndoableAction action = new ChangeLValueAction(node, index, stLValue, this, _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors LValueChanged for the right-hand side of the variable assignment.
        /// </summary>
        public void RValueChanged(string stRValue)
        {
            IVariableNotifiable iVariableNotifiable = SelectedAlarmNotifiable as IVariableNotifiable;
            if (null != iVariableNotifiable)
            {
                if (CanApplyChange)
                {
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    int index = node.GetIndex(node);
                    if (!stRValue.Equals(iVariableNotifiable.RValue))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.RValueChanged(iVariableNotifiable.RValue);
                        }
                        else
                        {
                            IUndoableAction action = new ChangeRValueAction(node, index, stRValue, this,
                                _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same single-selection, compare and act flow for a message notifiable's text.
        /// </summary>
        public void MessageChanged(string stMessage)
        {
            IMessageNotifiable iMessageNotifiable = SelectedAlarmNotifiable as IMessageNotifiable;
            if (null != iMessageNotifiable)
            {
                if (CanApplyChange)
                {
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    int index = node.GetIndex(node);
                    if (!stMessage.Equals(iMessageNotifiable.Message))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.MessageChanged(iMessageNotifiable.Message);
                        }
                        else
                        {
                            IUndoableAction action = new ChangeMessageNotifiableAction(node, index, stMessage,
                                this, _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow for the executable path of an execute notifiable; SelectExecutable also feeds
        /// into it.
        /// </summary>
        public void ExecutableChanged(string stExecutable)
        {
            IExecuteNotifiable iExecuteNotifiable = SelectedAlarmNotifiable as IExecuteNotifiable;
            if (null != iExecuteNotifiable)
            {
                if (CanApplyChange)
                {
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    int index = node.GetIndex(node);
                    if (!stExecutable.Equals(iExecuteNotifiable.Executable))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.ExecutableChanged(iExecuteNotifiable.Executable);
                        }
                        else
                        {
                            IUndoableAction action = new ChangeExecutableNotifiableAction(node, index, stExecutable,
                                this, _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The stored parameters are turned into text before comparing, and that text is what gets
        /// pushed back when the object cannot be modified.
        /// </summary>
        public void ParametersChanged(string stParameters)
        {
            IExecuteNotifiable iExecuteNotifiable = SelectedAlarmNotifiable as IExecuteNotifiable;
            if (null != iExecuteNotifiable)
            {
                if (CanApplyChange)
                {
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    int index = node.GetIndex(node);
                    string stParametersOld = ChangeParametersNotifiableAction.ToString(iExecuteNotifiable.Parameters);
                    if (!stParameters.Equals(stParametersOld))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.ParametersChanged(stParametersOld);
                        }
                        else
                        {
                            IUndoableAction action = new ChangeParametersNotifiableAction(node, index, stParameters,
                                this, _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After OK, the chosen file path goes through ExecutableChanged, so it takes the same
        /// compare and undo path as typed input. Cancelling changes nothing.
        /// </summary>
        public void SelectExecutable(IWin32Window owner)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();
            dlgOpenFile.Filter = Strings.ExecutableFiles_Filter_Exe;
            dlgOpenFile.Title = Strings.SelectExecutable_Title;
            if (DialogResult.OK == dlgOpenFile.ShowDialog(owner))
            {
                ExecutableChanged(dlgOpenFile.FileName);
            }
        }
        #endregion

        #region functionblock-specific fields

        /// <summary>
        /// Changing the function block instance also changes which additional parameter structure
        /// applies. The structure name and its component assignments are determined for the new
        /// instance and stored in one undoable action together with the instance.
        /// </summary>
        public void FunctionblockInstanceChanged(string stFunctionblockInstance)
        {
            ICallNotifiable iCallNotifiable = SelectedAlarmNotifiable as ICallNotifiable;
            if (null != iCallNotifiable)
            {
                if (CanApplyChange)
                {
                    AlarmNotificationTreeTableNode node = SelectedNodes[0];
                    int index = node.GetIndex(node);
                    string stFunctionblockInstanceOld = iCallNotifiable.FunctionblockInstance;
                    if (!stFunctionblockInstance.Equals(stFunctionblockInstanceOld))
                    {
                        IAlarmClassObject alarmClassObjectToModify = AlarmClassObjectToModify;
                        if (null == alarmClassObjectToModify)
                        {
                            _alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(stFunctionblockInstanceOld);
                        }
                        else
                        {
                            IStructureComponentAssignment[] structureComponentAssignments = null;
                            string stAdditionalParameterStructure = null;
                            // Also loads the new assignments into the structure model, and it may
                            // add an error message for the row.
                            ShowParameterStructure(iCallNotifiable, stFunctionblockInstance, index,
                                out structureComponentAssignments, out stAdditionalParameterStructure);

                            IUndoableAction action = new ChangeFbInstanceNotifiableAction(node, index, stFunctionblockInstance, stAdditionalParameterStructure, structureComponentAssignments, this, _alarmClassObjectEditorModelListener);
                            ExecuteUndoableAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method launches the feature for assisted input of block function instances.
        /// </summary>
        public void FunctionblockInstanceLaunchInputAssistant()
        {
            // call the input assistant helper class and call the feature
            _inputAssistantHelper.FunctionblockInstanceLaunchInputAssistant();
        }


        #endregion

        /// <summary>
        /// Subscriptions are released after the base handles disposal, so no further object-manager
        /// or model events reach this controller.
        /// </summary>
        public override void PresentationLayerDisposed()
        {
            base.PresentationLayerDisposed();
            UnregisterEventHandler();
        }

        /// <summary>
        /// Created on first use. Each access with a single selected action reinitializes it with
        /// that action's transition count; with no such selection it keeps its previous
        /// initialization, such as the one from LoadObjectForEditing.
        /// </summary>
        private IAlarmNotificationActionColumnLookup AlarmNotificationActionColumnLookup
        {
            get
            {
                if (null == _alarmNotificationActionColumnLookup)
                {
                    _alarmNotificationActionColumnLookup = new AlarmNotificationTableColumns();
                }

                IAlarmNotificationAction notificationAction = SelectedAlarmNotificationAction;
                if (null != notificationAction)
                {
                    _alarmNotificationActionColumnLookup.Initialize(notificationAction.StateGraph.Transitions.Length);
                }

                return _alarmNotificationActionColumnLookup;
            }
        }

        /// <summary>
        /// Resolves the instance's type in the precompile context and searches the first
        /// signature's attributes for the structure key. It then resolves that structure and builds
        /// component assignments. Any error is reported to the view and added at the row's function
        /// block instance position. Returns null when the key is absent.
        /// </summary>
        private string DetermineAdditionalParameterStructure(ICallNotifiable callNotifiable,
            int iRow, string stFbInstance, out IStructureComponentAssignment[] structureComponents)
        {
            string additionalParameterStructure = null;
            structureComponents = null;
            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(_applObjectGuid);
            IIdentifierInfo[] identifierInfos = context.GetIdentifierInfo(_applObjectGuid, stFbInstance);
            // Only the first identifier info and, below, the first signature are consulted.
            if (null != identifierInfos && 0 != identifierInfos.Length && null != identifierInfos[0].Type)
            {
                string stError = null;
                //hack: name of fbType is from the precompile context (calculated for applObject, but only needed here for the type's details)
                // here applObject and iTypeDetailsObject are the same (usually)
                ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(_nProjectHandle, _applObjectGuid, _applObjectGuid, identifierInfos[0].Type.ToString());
                if (null != signatures && 0 != signatures.Length && null != signatures[0].Attributes && 0 != signatures[0].Attributes.Length)
                {
                    // Scanning stops at the first attribute that produces a structure name. A
                    // malformed match leaves the name null, so later attributes are still
                    // examined.
                    for (int i = 0; null == additionalParameterStructure && i < signatures[0].Attributes.Length; i++)
                    {
                        // For example, "AlarmManagerAdditionalData := ST_Extra" splits into two
                        // tokens, and the trimmed second token "ST_Extra" becomes the structure
                        // name. Three or more tokens mark the syntax as invalid.
                        string[] tokens = signatures[0].Attributes[i].Split(new string[] { ":=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (tokens[0].Trim().Equals(ATTRIBUTE_ADDITIONAL_PARAMETER_STRUCTURE))
                        {
                            bool bAttributeHasValidSyntax = true;
                            if (2 == tokens.Length)
                            {
                                additionalParameterStructure = tokens[1].Trim();
                            }
                            else if (1 == tokens.Length)
                            {
                                additionalParameterStructure = signatures[0].GetAttributeValue(ATTRIBUTE_ADDITIONAL_PARAMETER_STRUCTURE);
                                bAttributeHasValidSyntax = !string.IsNullOrEmpty(additionalParameterStructure);
                            }
                            else
                            {
                                bAttributeHasValidSyntax = false;
                            }

                            if (!bAttributeHasValidSyntax)
                            {
                                stError = string.Format(Strings.InvalidAttributeSyntax_Error, ATTRIBUTE_ADDITIONAL_PARAMETER_STRUCTURE);
                            }
                        }
                    }
                }

                if (null != additionalParameterStructure)
                {
                    // The structure name is resolved in the same precompile context as the
                    // instance.
                    identifierInfos = context.GetIdentifierInfo(_applObjectGuid, additionalParameterStructure);
                    if (null != identifierInfos && 0 != identifierInfos.Length && null != callNotifiable)
                    {
                        // A name without a signature does not resolve to a type, so no assignments
                        // are built.
                        if (null == identifierInfos[0].Signature)
                        {
                            stError = string.Format(Strings.TypeNotFound_Error, additionalParameterStructure);
                        }
                        else
                        {
                            try
                            {
                                structureComponents = callNotifiable.CreateStructureComponentAssignments(identifierInfos[0].Signature);
                            }
                            catch (InvalidPOUException e)
                            {
                                string stPouType = e.Signature.POUType.ToString();
                                if (e.Signature.GetFlag(SignatureFlag.IsEnum))
                                {
                                    stPouType = "Enum";
                                }
                                stError = string.Format(Strings.InvalidAdditionalParameterPOUType_Error, e.Signature.OrgName, stPouType);
                            }
                        }
                    }
                }

                // Sent even when null, so an earlier structure error disappears once the instance
                // resolves cleanly.
                _alarmClassObjectEditorModelListener.SetAdditionalParameterStructureError(stError);

                if (null != stError)
                {
                    // The row's cell position at column 0 is OR-ed with the function block text
                    // box flag, so the error points to both the table row and the detail control.
                    EditorPosition activeEmbededSubelementCellPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationTable, iRow, 0);
                    activeEmbededSubelementCellPosition |= EditorPosition.TextBoxFunctionBlockInstance;
                    AddErrorMessage(stError, activeEmbededSubelementCellPosition);
                }
            }
            return additionalParameterStructure;
        }

        #region Delete

        /// <summary>
        /// Runs only when a writable copy exists. The action receives both the raw indices and the
        /// resolved non-empty nodes.
        /// </summary>
        private void Delete()
        {
            if (null != GetObjectToModify())
            {
                IUndoableAction action = new DeleteAlarmNotificationTreeTableNodeAction(_selectedNotificationActions, 
                    SelectedNodes, this, 
                    _alarmClassObjectEditorModelListener);
                ExecuteUndoableAction(action);
            }
        }

        #endregion
        #region SelectAll

        /// <summary>
        /// For RowCount 4, the selection becomes {0, 1, 2, 3} before the view is told to select
        /// all. The detail view is not refreshed here.
        /// </summary>
        private void SelectAll()
        {
            int nRowCount = _alarmNotificationTreeTableModel.RowCount;
            _selectedNotificationActions = new int[nRowCount];
            for (int i = 0; i < nRowCount; i++)
            {
                _selectedNotificationActions[i] = i;
            }
            _alarmClassObjectEditorModelListener.SelectAll();
        }
        #endregion
        #region Copy&Paste+Cut

        /// <summary>
        /// Uses the same clipboard format name that PasteFromClipboard requests.
        /// </summary>
        private bool CanPaste()
        {
            return IsClipboardDataOfFormat("AlarmNotificationActions");
        }

        /// <summary>
        /// Copies the actions of the non-empty selected nodes. The wait cursor is reset in finally,
        /// so it also ends if clipboard access throws.
        /// </summary>
        private void CopyToClipboard()
        {
            AlarmNotificationTreeTableNode[] nodes = SelectedNodes;
            if (null != nodes)
            {
                IAlarmNotificationAction[] alarmNotificationActions 
                    = new IAlarmNotificationAction[nodes.Length];
                for (int i = 0; i < nodes.Length; i++)
                {
                    alarmNotificationActions[i] = nodes[i].AlarmNotificationAction;
                }

                try
                {
                    _alarmClassObjectEditorModelListener.ShowWaitCursor(true);
                    AlarmNotificationActionClipboardData clipboardData 
                        = new AlarmNotificationActionClipboardData(alarmNotificationActions);
                    CopyToClipboard(clipboardData);
                }
                finally
                {
                    _alarmClassObjectEditorModelListener.ShowWaitCursor(false);
                }
            }
        }

        /// <summary>
        /// Inserts after the last row by default. With exactly one non-empty row selected, it
        /// inserts before that row instead. For example, with 5 rows and row 2 selected, the
        /// insertion goes before row 2; with no or several rows selected, it goes after row 4.
        /// </summary>
        private void PasteFromClipboard()
        {
            try
            {
                _alarmClassObjectEditorModelListener.ShowWaitCursor(true);
                IClipboardData clipboardData = GetFromClipboard("AlarmNotificationActions");
                if (null != clipboardData)
                {
                    // Pasting is skipped when no writable copy is available; the wait cursor is
                    // still reset in finally.
                    if (null != AlarmClassObjectToModify)
                    {
                        AlarmNotificationActionClipboardData alarmNotificationActionClipboardData = clipboardData as AlarmNotificationActionClipboardData;
                        if (null != alarmNotificationActionClipboardData)
                        {
                            if (null != alarmNotificationActionClipboardData.AlarmNotificationActions)
                            {
                                int nIndex = _alarmNotificationTreeTableModel.RowCount - 1;
                                bool bInsertBefore = false;
                                AlarmNotificationTreeTableNode[] nodes = SelectedNodes;
                                if (null != nodes && 1 == nodes.Length)
                                {
                                    bInsertBefore = true;
                                    nIndex = SelectedNodes[0].GetIndex(SelectedNodes[0]);
                                }

                                IUndoableAction action = new InsertAlarmNotificationTreeTableNodeAction(
                                    alarmNotificationActionClipboardData.AlarmNotificationActions, nIndex, bInsertBefore,
                                    this, _alarmClassObjectEditorModelListener);
                                ExecuteUndoableAction(action);
                            }
                        }
                    }
                }
            }
            finally
            {
                _alarmClassObjectEditorModelListener.ShowWaitCursor(false);
            }
        }
        #endregion

        /// <summary>
        /// The cast throws if the read object is not an IAlarmClassObject3. The assertion only
        /// flags a null meta object in debug builds.
        /// </summary>
        private IAlarmClassObject3 AlarmClassObjectToRead
        {
            get
            {
                IMetaObject metaObject = GetObjectToRead();
                Debug.Assert(null != metaObject);
                return (IAlarmClassObject3)metaObject.Object;
            }
        }

        /// <summary>
        /// Fills the view from the readable object in a fixed order. Scalar values and the method
        /// list go first. An undefined method is replaced by None before anything depends on it.
        /// Enable states and OEM visibility follow. Then the three models are built and handed to
        /// the view, errors are checked, and the model events are attached last.
        /// </summary>
        protected override void LoadObjectForEditing()
        {
            IAlarmClassObject3 alarmClassObject = AlarmClassObjectToRead;

            // set values to presentation layer controls
            _alarmClassObjectEditorModelListener.PriorityChanged(alarmClassObject.Priority);
            _alarmClassObjectEditorModelListener.ArchivingChanged(alarmClassObject.Archiving);
            // The untyped Array from Enum.GetValues is copied into a typed array in the order that
            // call returns, which is by underlying value and includes Undefined.
            Array values = Enum.GetValues(typeof (AcknowledgeMethod));
            AcknowledgeMethod[] acknowledgeMethods = new AcknowledgeMethod[values.Length];
            int nIndex = 0;
            foreach (AcknowledgeMethod acknowledgeMethod in values)
            {
                acknowledgeMethods[nIndex] = acknowledgeMethod;
                nIndex++;
            }
            _alarmClassObjectEditorModelListener.AckInsteadOfConfirmChanged(alarmClassObject.AckInsteadOfConfirm);
            _alarmClassObjectEditorModelListener.SetAcknowledgeMethods(acknowledgeMethods);
            // The object returned for reading is itself set to None, so the view, the enable
            // states and the models all see None rather than Undefined.
            if (AcknowledgeMethod.Undefined == alarmClassObject.AcknowledgeMethod)
            {
                alarmClassObject.AcknowledgeMethod = AcknowledgeMethod.None;
            }
            _alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(alarmClassObject.AcknowledgeMethod);
            _alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(alarmClassObject.AcknowledgeSeparately);
            _alarmClassObjectEditorModelListener.ReAlarmTimeChanged(alarmClassObject.ReAlarmTime);
            _alarmClassObjectEditorModelListener.AutoResetDigitalAlarmsChanged(alarmClassObject.AutoResetDigitalAlarms);
            SetReAlarmEnabledState(alarmClassObject.AcknowledgeMethod);
            SetAutoResetDigitalAlarmsEnabledState(alarmClassObject.AcknowledgeMethod);
            SetAckInsteadOfConfirmEnabledState(alarmClassObject.AcknowledgeMethod);
            // Only the presence of this OEM customization entry is checked; its value is not read,
            // and when it is present the option is hidden.
            if (APEnvironment.Engine.OEMCustomization.HasValue("AlarmManagement","AckInsteadOfConfirm"))
            {
                SetAckInsteadOfConfirmVisibilityState(false);
            }
            _alarmNotificationTreeTableModel = new AlarmNotificationTreeTableModel(_alarmClassObjectEditorModelListener,
                _possibleNotifiables, alarmClassObject.AcknowledgeMethod, alarmClassObject.AckInsteadOfConfirm, alarmClassObject.NotificationActions, _nProjectHandle, _applObjectGuid,
                InputAssistantHelper.DeactivationVariableCategory, InputAssistantHelper.DeactivationVariableIntelliSenseCategory,
                InputAssistantHelper.GeneralExpressionRValueCategory, InputAssistantHelper.GeneralExpressionRValueCategory, _inputAssistantHelper);

            // Column indices depend on the number of state transitions, so the lookup is sized
            // here. It is skipped when the model reports no transitions.
            AlarmStateTransition[] alarmStateTransitions = _alarmNotificationTreeTableModel.AlarmStateTransitions;
            if (null != alarmStateTransitions)
            {
                int nCount = alarmStateTransitions.Length;
                AlarmNotificationActionColumnLookup.Initialize(nCount);
            }
            
            // The view receives each of the three models through the same SetTableModel call.
            _alarmClassObjectEditorModelListener.SetTableModel(_alarmNotificationTreeTableModel);
            _displayOptionsTreeTableModel = new DisplayOptionsTreeTableModel(alarmClassObject.AcknowledgeMethod, 
                alarmClassObject.AckInsteadOfConfirm, alarmClassObject, _nProjectHandle, _applObjectGuid, _objectGuid);
            _alarmClassObjectEditorModelListener.SetTableModel(_displayOptionsTreeTableModel);

            _additionalParameterStructureTreeTableModel = new AdditionalParameterStructureTreeTableModel(_nProjectHandle,
                _applObjectGuid, InputAssistantHelper.AdditionalParameterStructureAssignmentCategory, 
                InputAssistantHelper.AdditionalParameterStructureAssignmentIntelliSenseCategory, _alarmClassObjectEditorModelListener);
            // This subscription is separate from AttachToModels and is removed only in
            // UnregisterEventHandler.
            _additionalParameterStructureTreeTableModel.AdditionalParameterStructureChanged += new AdditionalParameterStructureTreeTableModel.AdditionalParameterStructureEventHandler(OnAdditionalParameterStructureChanged);
            _alarmClassObjectEditorModelListener.SetTableModel(_additionalParameterStructureTreeTableModel);
            //Show biggest error
            CheckErrors();

            AttachToModels();
        }

        #region Activate/Deactivate error messages

        /// <summary>
        /// The re-alarm time is validated only when it is relevant for the stored method. Otherwise
        /// null is sent, which clears any earlier error on that text box.
        /// </summary>
        public void CheckErrors()
        {
            string stError = null;
            if (AlarmClassObjectToRead.IsReAlarmTimeRelevant(AlarmClassObjectToRead.AcknowledgeMethod))
            {
                stError = CheckReAlarmTimeForError(AlarmClassObjectToRead.ReAlarmTime);
            }
            _alarmClassObjectEditorModelListener.SetError(EditorPosition.TextBoxReAlarmTime, stError);
        }

        #endregion
        #region Undo/Redo

        /// <summary>
        /// Actions may return the EditorPosition of the edited control as their undo or redo
        /// result, and that control gets the focus back.
        /// </summary>
        private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
        {
            if (e.Result is EditorPosition)
            {
                EditorPosition editorPosition = (EditorPosition)e.Result;
                _alarmClassObjectEditorModelListener.SetFocus(editorPosition);
            }
        }

        #endregion
        #region IEditor Members

        /// <summary>
        /// Maps a detail control name to an EditorPosition flag, but only when the selected
        /// notifiable is of the matching kind. The flag is OR-ed with the selected row's cell
        /// position in the function block instance column and sent as the selection. Unknown names
        /// leave UnConstrained and send nothing.
        /// </summary>
        public override void FocusGot(string stControl, int iCaretPosition)
        {
            EditorPosition activeControl = EditorPosition.UnConstrained;
            IVariableNotifiable iVariableNotifiable = SelectedAlarmNotifiable as IVariableNotifiable;
            if (null != iVariableNotifiable)
            {
                switch (stControl)
                {
                    case "_LValueControl":
                        activeControl = EditorPosition.DropdownListLvalue;
                        break;
                    case "_RValueControl":
                        activeControl = EditorPosition.DropdownListRvalue;
                        break;
                }
            }

            ICallNotifiable iCallNotifiable = SelectedAlarmNotifiable as ICallNotifiable;
            if (null != iCallNotifiable)
            {
                if ("_fbInstanceControl".Equals(stControl))
                {
                    activeControl = EditorPosition.TextBoxFunctionBlockInstance;
                }
            }

            if (EditorPosition.UnConstrained != activeControl)
            {
                // Non-null here, because a matched control requires a single selected notifiable
                // and thus one selected node.
                AlarmNotificationTreeTableNode node = SelectedNodes[0];
                int nIndex = node.GetIndex(node);

                int iAlarmNotificationActionProperty = AlarmNotificationActionColumnLookup.
                    GetColumnIndex(AlarmNotificationActionProperty.FunctionblockInstance);
                EditorPosition embededSubelementCellPosition = APEnvironment.EditorPositionCalculator.
                    CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationTable, nIndex, (byte)iAlarmNotificationActionProperty);

                // Both positions are bit flags, so the OR gives one value that identifies the
                // control and the table cell together.
                long lActivePosition = (long)activeControl | (long)embededSubelementCellPosition;
                _alarmClassObjectEditorModelListener.SetSelection(lActivePosition, 0);
            }
        }

        /// <summary>
        /// Cells in the notification table's function block instance column, with a non-negative
        /// caret, are redirected to the matching detail control. Every other cell, including the
        /// display options table, is reported as its plain cell position.
        /// </summary>
        public override void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition)
        {
            IEditorPositionCalculator2 editorPositionCalculator = APEnvironment.EditorPositionCalculator;
            long lEmbeddedSubelement = 0;
            EditorPosition embeddedSubelementCellPosition;
            long lActivePosition;
            if (EmbeddedSubelement.AlarmDisplayOptionsTable == eWhichTable)
            {
                // The display options belong to the class, not to a notification row, so the
                // cell's position stands alone.
            }
            else if (EmbeddedSubelement.AlarmNotificationTable == eWhichTable
                && AlarmNotificationActionProperty.FunctionblockInstance == AlarmNotificationActionColumnLookup.GetProperty(iColumn)
                && 0 <= iCaretPosition)
            {
                IVariableNotifiable iVariableNotifiable = SelectedAlarmNotifiable as IVariableNotifiable;
                if (null != iVariableNotifiable)
                {
                    string stNotifiable = string.Empty;
                    try
                    {
                        // An incomplete configuration has no details text to split, so no
                        // selection is sent at all.
                        stNotifiable = (iVariableNotifiable as IConfigurable).Details;
                    }
                    catch (IncompleteConfigurationException)
                    {
                        return;
                    }
                    int iActiveLvalueLength = 0;
                    int iActiveRvalueLength = 0;
                    // Splits the details text at " := ". A caret at or beyond the reported R-value
                    // length selects the R-value control, and one at or before the L-value length
                    // selects the L-value control. Otherwise the code falls through to the call
                    // check and then to the cell position.
                    if (AlarmConfigurationEditors.Common.Utils.FindOperator(stNotifiable, out iActiveLvalueLength, out iActiveRvalueLength, " := "))
                    {
                        if(iActiveRvalueLength <= iCaretPosition)
                        {
                            FocusGot("_RValueControl", iCaretPosition);
                            return;
                        }
                        if(iCaretPosition <= iActiveLvalueLength)
                        {
                            FocusGot("_LValueControl", iCaretPosition);
                            return;
                        }
                    }
                }

                ICallNotifiable iCallNotifiable = SelectedAlarmNotifiable as ICallNotifiable;
                if (null != iCallNotifiable)
                {
                    FocusGot("_fbInstanceControl", iCaretPosition);
                    return;
                }
            }

            // Reached for the display options table, other columns, negative carets and
            // notifiables of other kinds.
            embeddedSubelementCellPosition = editorPositionCalculator.CalculateEditorPosition(eWhichTable, iRow, (byte)iColumn);

            lActivePosition = lEmbeddedSubelement | (long)embeddedSubelementCellPosition;
            _alarmClassObjectEditorModelListener.SetSelection(lActivePosition, 0);
        }

        #endregion

        #region IAlarmClassObjectModel members

        /// <summary>
        /// Null when the base returns no writable meta object, when the object is not an
        /// IAlarmClassObject3, or when obtaining it throws; every exception is swallowed. Callers
        /// treat null as read-only and push the stored value back.
        /// </summary>
        public IAlarmClassObject3 AlarmClassObjectToModify
        {
            get
            {
                IAlarmClassObject3 alarmClassObject = null;
                try
                {
                    IMetaObject metaObject = GetObjectToModify();
                    if (null != metaObject)
                    {
                        alarmClassObject = metaObject.Object as IAlarmClassObject3;
                    }
                }
                catch
                {

                }
                return alarmClassObject;
            }
        }

        public AlarmNotificationTreeTableModel AlarmNotificationTreeTableModel
        {
            get { return _alarmNotificationTreeTableModel; }
        }

        public DisplayOptionsTreeTableModel DisplayOptionsTreeTableModel
        {
            get { return _displayOptionsTreeTableModel; }
        }

        public AdditionalParameterStructureTreeTableModel AdditionalParameterStructureTreeTableModel
        {
            get { return _additionalParameterStructureTreeTableModel; }
        }

        /// <summary>
        /// Swaps both models while their events are detached and reattaches afterwards, so handlers
        /// follow the current models. The view's table models are not changed here.
        /// </summary>
        public void SetTableModels(AlarmNotificationTreeTableModel alarmNotificationTreeTableModel,
            DisplayOptionsTreeTableModel displayOptionsTreeTableModel)
        {
            DetachFromModels();

            _alarmNotificationTreeTableModel = alarmNotificationTreeTableModel;
            _displayOptionsTreeTableModel = displayOptionsTreeTableModel;

            AttachToModels();
        }

        /// <summary>
        /// With a null notifiable both outputs stay null and the structure model is left as it is.
        /// Otherwise the structure model is loaded with the determined assignments, which may be
        /// null.
        /// </summary>
        public void ShowParameterStructure(ICallNotifiable callNotifiable,
            string stFunctionblockInstance, int iRow, out IStructureComponentAssignment[] structureComponentAssignments,
            out string stAdditionalParameterStructure)
        {
            structureComponentAssignments = null;
            stAdditionalParameterStructure = null;
            if (null != callNotifiable)
            {
                stAdditionalParameterStructure = DetermineAdditionalParameterStructure(callNotifiable, iRow, stFunctionblockInstance, out structureComponentAssignments);
                _additionalParameterStructureTreeTableModel.SetStructureComponentAssignments(structureComponentAssignments);
            }
        }

        #endregion
        #region models
        /// <summary>
        /// Each call adds handlers again, so it must be paired with DetachFromModels. Both models
        /// must already exist.
        /// </summary>
        private void AttachToModels()
        {
            _alarmNotificationTreeTableModel.AlarmNotificationAdded +=
                new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(OnAlarmNotificationAdded);
            _alarmNotificationTreeTableModel.AlarmNotificationChanged +=
                new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(OnAlarmNotificationChanged);
            _displayOptionsTreeTableModel.DisplayOptionsChanged +=
                new DisplayOptionsTreeTableModel.DisplayOptionsEventHandler(OnDisplayOptionsChanged);
        }

        /// <summary>
        /// Tolerates missing models, so it can run before the first load and during unregistration.
        /// </summary>
        private void DetachFromModels()
        {
            if (null != _alarmNotificationTreeTableModel)
            {
                _alarmNotificationTreeTableModel.AlarmNotificationAdded -=
                    new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(OnAlarmNotificationAdded);
                _alarmNotificationTreeTableModel.AlarmNotificationChanged -=
                    new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(OnAlarmNotificationChanged);
            }

            if (null != _displayOptionsTreeTableModel)
            {
                _displayOptionsTreeTableModel.DisplayOptionsChanged -=
                    new DisplayOptionsTreeTableModel.DisplayOptionsEventHandler(OnDisplayOptionsChanged);
            }
        }

        /// <summary>
        /// A new row edited in the table becomes an undoable add action. If the edited column is
        /// the notifiable column, the detail view switches to the new notifiable.
        /// </summary>
        private void OnAlarmNotificationAdded(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != AlarmClassObjectToModify)
            {
                IUndoableAction action = new AddAlarmNotificationTreeTableNodeAction(node, iRow, iCol, value,
                    this, _alarmClassObjectEditorModelListener);
                ExecuteUndoableAction(action);

                // Checks the node's action for null before its notifiable is read.
                if (node.IsColumnIndex(iCol, AlarmNotificationTableColumns.Notifiable)
                    && null != node.AlarmNotificationAction)
                {
                    HandleAlarmNotifableChanged(node.AlarmNotificationAction.Executable);
                }
            }
        }
        /// <summary>
        /// The details column uses a factory that may return null, in which case nothing is
        /// executed. Any other column becomes a generic change action. The detail view is refreshed
        /// after the notifiable column changes.
        /// </summary>
        private void OnAlarmNotificationChanged(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != AlarmClassObjectToModify)
            {
                IUndoableAction action = null;
                 if (node.ColDetails == iCol)
                {
                    action = ChangeAlarmNotificationDetailTreeTableNodeAction.CreateAction(node, iRow, iCol, value,
                        this, _alarmClassObjectEditorModelListener);
                }
                else
                {
                    action = new ChangeAlarmNotificationTreeTableNodeAction(node, iRow, iCol, value,
                        this, _alarmClassObjectEditorModelListener);
                }

                 if (null != action)
                 {
                     ExecuteUndoableAction(action);
                     if (node.IsColumnIndex(iCol, AlarmNotificationTableColumns.Notifiable))
                     {
                         HandleAlarmNotifableChanged(node.AlarmNotificationAction.Executable);
                     }
                 }
            }
        }

        /// <summary>
        /// Columns 1 to 5 map to font, background color, bitmap, transparency and transparent
        /// color. Other columns, such as 0, produce no action.
        /// </summary>
        private void OnDisplayOptionsChanged(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value)
        {
            if (null != AlarmClassObjectToModify)
            {
                IUndoableAction action = null;
                switch (iCol)
                {
                    case 1:
                        action = new ChangeFontTreeTableNodeAction(node, iRow, iCol, value,
                            this, _alarmClassObjectEditorModelListener);
                        break;
                    case 2:
                        action = new ChangeBackgroundColorTreeTableNodeAction(node, iRow, iCol, value,
                            this, _alarmClassObjectEditorModelListener);
                        break;
                    case 3:
                        action = new ChangeBitmapTreeTableNodeAction(node, iRow, iCol, value,
                            this, _alarmClassObjectEditorModelListener);
                        break;
                    case 4:
                        action = new ChangeTransparentTreeTableNodeAction(node, iRow, iCol, value,
                            this, _alarmClassObjectEditorModelListener);
                        break;
                    case 5:
                        action = new ChangeTransparentColorTreeTableNodeAction(node, iRow, iCol, value,
                            this, _alarmClassObjectEditorModelListener);
                        break;
                }

                if (null != action)
                {
                    ExecuteUndoableAction(action);
                }
            }
        }

        /// <summary>
        /// Handler for event that is raised when additional parameter structure changes to custom.
        /// </summary>
        /// <param name="iRow">Row where structure component is edited</param>
        private void OnAdditionalParameterStructureChanged(AdditionalParameterStructureTreeTableNode node, int iRow, int iCol, object value)
        {
            // Only edits in column 3 of the structure table are recorded, and only while a single
            // call notifiable is selected. iRow is the structure row; nIndex is the notification
            // row that owns it.
            ICallNotifiable callNotifiable = SelectedAlarmNotifiable as ICallNotifiable;
            if (null != AlarmClassObjectToModify && null != callNotifiable)
            {
                AlarmNotificationTreeTableNode[] nodes = SelectedNodes;
                int nIndex = nodes[0].GetIndex(nodes[0]);

                if (3 == iCol)
                {
                    IUndoableAction action = new ChangeAdditionalParameterStructureTreeTableNodeAction(node, iRow, nIndex, value,
                        this, _alarmClassObjectEditorModelListener);
                    ExecuteUndoableAction(action);
                }
            }
        }
        #endregion
    }
}
