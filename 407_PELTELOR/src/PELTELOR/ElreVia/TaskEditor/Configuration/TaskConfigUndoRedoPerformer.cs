/*
 * Runs the task editor's undoable edits through an undo manager and applies each kind of change to
 * the task being edited. ExecuteUndoableAction wraps an action in a compound action, runs its Redo
 * and records it. When undo or redo later fires, the handler reads the EEditorPosition result and
 * moves focus to that property or, for the POU table, to the row and column packed into the value.
 * The *UndoRedo methods write one task property or edit the POU list, refresh the view through the
 * controller and model listener, and for POU table edits hand the task's meta object back to the
 * object manager. The same file holds helper controls: a half-and-half layout engine for external
 * event tasks, digit-only and plain text boxes that claim undo and redo, a switch that enables or
 * hides groups of controls, and a task-type combo box item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
    /// <summary>
    /// Undo/Redo performer for the <c>TaskConfigController</c>.
    /// It manages the undo handling and executes undoable actions and the undo/redo standard commands.
    /// </summary>
    internal sealed class TaskConfigUndoRedoPerformer : ITaskConfigUndoRedoPerformer
    {
        #region Constructor

        /// <summary>
        /// The undo manager is not created here. Until Initialize runs, actions execute without
        /// history and CanExecuteStandardCommand returns false.
        /// </summary>
        internal TaskConfigUndoRedoPerformer(TaskConfigController taskConfigController,
                                             ITaskConfigModelListener taskConfigModelListener)
        {
            _taskConfigController = taskConfigController;
            _taskConfigModelListener = taskConfigModelListener;
        }

        #endregion

        #region Private functions
        // Initializes the undo mgr
        internal void Initialize(TaskEditor editor)
        {
            _editor = editor;
            // If no undo manager can be created, no handlers are registered and
            // ExecuteUndoableAction falls back to a plain Redo.
            _undoMgr = APEnvironment.CreateUndoMgr();
            if (_undoMgr != null)
            {
                // Undo and redo share one handler because both only restore focus from the
                // action's result.
                _undoMgr.ActionRedone += new UndoEventHandler(OnActionUndoneOrRedone);
                _undoMgr.ActionUndone += new UndoEventHandler(OnActionUndoneOrRedone);
                // Records the subscription so the finalizer only unsubscribes when Initialize
                // actually subscribed.
                _bEventHandlerRegistered = true;
            }
        }

        // Unregisters the event handlers of the undo mgr
        ~TaskConfigUndoRedoPerformer()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            if (_bEventHandlerRegistered)
            {
                _undoMgr.ActionRedone -= new UndoEventHandler(OnActionUndoneOrRedone);
                _undoMgr.ActionUndone -= new UndoEventHandler(OnActionUndoneOrRedone);
            }
        }

        /// <summary>
        /// This function is called when a defined action Undo or Redo in the command 
        /// and sets the focus to the last input element of having the control
        /// </summary>
        /// <param name="sender">Sender of this message</param>
        /// <param name="e">contains the last input element</param>
        private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
        {
            // A result that is not an EEditorPosition leaves focus unchanged.
            if (e.Result is EEditorPosition)
            {
                EEditorPosition eEditorPosition = (EEditorPosition)e.Result;
                // For the POU table the value also carries the cell. Example: a value whose bits
                // 24 to 39 hold 3 and bits 48 to 55 hold 1 decodes to iRowIndex 3 and iColIndex 1.
                // The row field holds 16 bits (0 to 65535) and the column field 8 bits (0 to 255).
                if ((eEditorPosition & EEditorPosition.PositionMask) == EEditorPosition.POUs)
                {
                    int iRowIndex = (int)(((ulong)eEditorPosition & 0xFFFF000000UL) >> EditorPositionBitshiftConstants.iRowIndexMaskOffset);
                    int iColIndex = (int)(((ulong)eEditorPosition & 0xFF000000000000UL) >> EditorPositionBitshiftConstants.iColIndexMaskOffset);
                    _taskConfigModelListener.FocusCell(iRowIndex, iColIndex);
                }
                else
                {
                    // Any other position is passed on whole to pick the control to focus.
                    _taskConfigModelListener.SetFocus(eEditorPosition);
                }
            }
        }
        #endregion

        #region ITaskConfigUndoRedoPerformer implementation
        /// <summary>
        /// A null action is ignored.
        /// </summary>
        internal void ExecuteUndoableAction(IUndoableAction undoableAction)
        {
            if (undoableAction != null)
            {
                if(_undoMgr == null)
                {
                    // Without an undo manager the action still runs once, but no history is kept.
                    undoableAction.Redo();                   
                }
                else
                {
                    try
                    {
                        // The first execution of a change is the action's own Redo, so an action's
                        // Redo has to apply the full change.
                        _undoMgr.BeginCompoundAction(string.Empty);
                        undoableAction.Redo();
                        // The action is recorded only after Redo returns. If Redo throws, nothing
                        // is recorded, and the finally block still closes the compound action so
                        // Begin and End stay paired.
                        _undoMgr.AddAction(undoableAction);
                    }
                    finally
                    {
                        _undoMgr.EndCompoundAction();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false before Initialize, while the editor is logged in, and for any command
        /// other than undo and redo.
        /// </summary>
        internal bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (_undoMgr != null &&
                _editor != null)
            {
                if (!_editor.IsLoggedIn())
                {
                    if (Guids.EDIT_UNDO == commandGuid)
                    {
                        return _undoMgr.CanUndo;
                    }
                    else if (Guids.EDIT_REDO == commandGuid)
                    {
                        return _undoMgr.CanRedo;
                    }                
                }
            }
            return false;
        }

        /// <summary>
        /// Runs undo or redo only when the controller returns a modifiable task. Any other command,
        /// or a missing undo manager, does nothing.
        /// </summary>
        internal void ExecuteStandardCommand(Guid commandGuid)
        {
            if (_undoMgr != null)
            {
                if (Guids.EDIT_UNDO == commandGuid)
                {
                    // Check whether the configuration is currently editable
                    if (_taskConfigController.GetTaskToModify() != null)
                    {
                        _undoMgr.Undo();
                    }
                }
                else if (Guids.EDIT_REDO == commandGuid)
                {
                    // Check whether the configuration is currently editable
                    if (_taskConfigController.GetTaskToModify() != null)
                    {
                        _undoMgr.Redo();
                    }
                }
            }
        }

        /// <summary>
        /// These methods run both when an action is first executed and when it is undone or redone.
        /// Each writes the value, refreshes the view and returns the position to focus. Unlike the
        /// others, this one skips the write when the task is not modifiable.
        /// </summary>
        public EEditorPosition PriorityChangedUndoRedo(string stPriority)
        {
            // With no modifiable task, the value is neither written nor shown, but the priority
            // check below still runs.
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.Priority = stPriority;
                _taskConfigModelListener.ShowPriority(stPriority);
            }
            _taskConfigController.CheckPriority(true);

            return EEditorPosition.Priority;
        }

        public EEditorPosition TaskGroupChangedUndoRedo(string stTaskGroup)
        {
            // Tasks that do not implement ITaskObject5 give null here, so nothing changes but
            // TaskGroup is still returned.
            ITaskObject5 task = _taskConfigController.GetTaskToModify() as ITaskObject5;
            if (task != null)
            {
                task.TaskGroup = stTaskGroup;

                // change the core according to the taskgroup
                ITaskConfigObject7 taskconfigObject = _taskConfigController._editor.GetTaskConfigObjectToRead() as ITaskConfigObject7;
                // Looks the group up by name in the read-only task configuration. When the group
                // is found, the task takes over its core; an unknown name leaves the core as it
                // was.
                ITaskGroup taskgroupObject = taskconfigObject.GetTaskGroup(stTaskGroup);
                if (taskgroupObject != null)
                {
                    task.Core = taskgroupObject.Core;
                }                

                // Refreshes the whole task view, since both the group and the core may have
                // changed.
                _taskConfigController.ShowTask();
            }

            return EEditorPosition.TaskGroup;
        }

        public EEditorPosition TaskTypeChangedUndoRedo(KindOfTask eKindOfTask)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.KindOf = eKindOfTask;
                
                // Switching to an external event task also has the controller select an external
                // event for it.
                if (KindOfTask.ExternalEvent == eKindOfTask)
                {
                    _taskConfigController.SelectExternalEvent(task);                    
                }
            }
            // The refresh runs even without a modifiable task.
            _taskConfigController.ShowTask();

            return EEditorPosition.TaskType;
        }

        /// <summary>
        /// Returns no position, unlike most setters here. Interval and unit are written together
        /// before the display is refreshed.
        /// </summary>
        public void IntervalTimeChangedUndoRedo(string stInterval, string stUnit)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.Interval = stInterval;
                task.IntervalUnit = stUnit;

                _taskConfigController.ShowCyclicTaskIntervalAndUnit(task, false);
            }
        }

        public EEditorPosition EventChangedUndoRedo(string stEvent)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.Event = stEvent;
                _taskConfigModelListener.ShowEvent(stEvent);
            }
            // The event check runs whether or not the event was written.
            _taskConfigController.CheckEvent(true);

            return EEditorPosition.Event;
        }

        public EEditorPosition ExternalEventChangedUndoRedo(string stExternalEvent)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.ExternalEvent = stExternalEvent;
                // Displays the value read back from the task, not the argument.
                _taskConfigModelListener.ShowExternalEvent(task.ExternalEvent);
            }

            return EEditorPosition.ExternalEvent;
        }

        public EEditorPosition ParentApplicationTaskChangedUndoRedo(string stParentSynchronTask)
        {
            // Only tasks implementing ITaskObject4 get a parent synchronous task; other tasks are
            // left unchanged.
            ITaskObject4 task = _taskConfigController.GetTaskToModify() as ITaskObject4;
            if (task != null)
            {
                task.ParentSynchronTask = stParentSynchronTask;
                _taskConfigModelListener.ShowParentApplicationTask(stParentSynchronTask);
            }

            return EEditorPosition.ParentSynchronTask;
        }

        public EEditorPosition EnableWatchdogChangedUndoRedo(bool bEnabled)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                // Order: write the flag, show it, re-check sensitivity, then enable or disable the
                // watchdog controls to match.
                task.Watchdog.Enabled = bEnabled;
                _taskConfigModelListener.ShowWatchdogEnabled(bEnabled);
                _taskConfigController.CheckWatchdogSensitivity(true);
                _taskConfigModelListener.SetEnabled(EEditorPosition.Watchdog, bEnabled);
            }

            return EEditorPosition.Watchdog;
        }

        public void WatchDogTimeChangedUndoRedo(string stInterval, string stUnit)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.Watchdog.Time = stInterval;
                task.Watchdog.TimeUnit = stUnit;

                // The last argument is true only when the stored unit is exactly the string µs.
                _taskConfigModelListener.ShowWatchdogConfiguration(task.Watchdog.Time, task.Watchdog.TimeUnit, task.Watchdog.Sensitivity, task.Watchdog.TimeUnit == "µs");
            }
        }

        public EEditorPosition WatchdogSensitivityChangedUndoRedo(string stSensitivity)
        {
            ITaskObject task = _taskConfigController.GetTaskToModify();
            if (task != null)
            {
                task.Watchdog.Sensitivity = stSensitivity;
                _taskConfigModelListener.ShowWatchdogSensitivity(stSensitivity);
                _taskConfigController.CheckWatchdogSensitivity(true);
            }

            return EEditorPosition.WatchdogSensitivity;
        }

        /// <summary>
        /// Removes the POU at the old index, then inserts it at the new one, so iPositionNew counts
        /// positions in the list after the removal. Example: [A, B, C] with old 0 and new 2 becomes
        /// [B, C] and then [B, C, A].
        /// </summary>
        public void MovePOUUndoRedo(int iPositionOld,int iPositionNew)
        {                    
            // Get the task configuration (modifyable)
            ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
            try{
                // A negative old index skips the move, but the finally block still hands the task
                // back to the object manager.
                if(task != null && iPositionOld >= 0){                     
                     IPouObject pou = task.POUs[iPositionOld];

                     task.POUs.Remove(pou);
                     task.POUs.Insert(iPositionNew,pou);

                     // Stores the moved POU's new row as the row to select before ShowPOUs
                     // refreshes the list.
                     _taskConfigController._iLastPreferredRowToSelect = iPositionNew;
                     _taskConfigController.ShowPOUs(task);
                }
            }finally{
                // Runs even if the edit throws, as long as a modifiable task was obtained.
                if (task != null)
                    APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                   
            }
        }
        
        /// <summary>
        /// Removes the POU at the given index. The row to select keeps that index, which after the
        /// removal holds the POU that followed the removed one, if any.
        /// </summary>
        public void RemovePOURedo(int iWhichPOU)
        {                   
            // Get the task configuration (modifyable)
            ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
            try{
                if(task != null && iWhichPOU >= 0){                     
                     IPouObject pou = task.POUs[iWhichPOU];
                    
                     task.POUs.Remove(pou);

                     _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                     _taskConfigController.ShowPOUs(task);
                }
            }finally{
                if (task != null)
                    APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                   
            }
        }

        /// <summary>
        /// Puts the given POU object back at the index and shifts the later POUs down by one; a
        /// negative index skips the insert.
        /// </summary>
        public void InsertPOU(int iWhichPOU, IPouObject removedPou)
        {
            // Get the task configuration (modifyable)
            ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
            try{
                if(task != null && iWhichPOU >= 0){
                    task.POUs.Insert(iWhichPOU,removedPou);

                     _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                     _taskConfigController.ShowPOUs(task);
                }
            }finally{
                if (task != null)
                    APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                   
            }
        }

        /// <summary>
        /// Creates a POU call by name through the task and appends it. Returns null when no
        /// modifiable task is available.
        /// </summary>
        public IPouObject AddPOUCallRedo(string stPOUName)
        {
            IPouObject addedPou = null;
            // Get the task configuration (modifyable)
            ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
            try{
                if(task != null){

                    addedPou = task.CreatePOU(stPOUName);
                    task.POUs.Add(addedPou);

                     // Selects the new last row: with two POUs before the add, Count is 3 and row
                     // 2 is selected.
                     _taskConfigController._iLastPreferredRowToSelect = ((System.Collections.ICollection)task.POUs).Count - 1;
                     _taskConfigController.ShowPOUs(task);
                }
            }finally{
                if (task != null)
                    APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                   
            }
            return addedPou;
        }

        /// <summary>
        /// A negative index ignores the call. Without a modifiable task the name is not written;
        /// the read-only task is shown again with the name cell of that row selected.
        /// </summary>
        public void ChangePOUCallUndoRedo(int iWhichPOU, string stPOUName)
        {
            if (iWhichPOU >= 0)
            {
                // Get the task configuration (modifyable)
                ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
                if(task == null){
                    // Get the task configuration (read-only)
                    task = _taskConfigController._editor.GetTaskToRead();

                    // Column 0 is the name column, matching PouNode.COL_POUNAME.
                    _taskConfigController._iLastPreferredColumnToSelect = 0; // Name          
                    _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                    _taskConfigController.ShowPOUs(task);
                }
                else{
                    try{                                                
                        task.POUs[iWhichPOU].Name = stPOUName;
                        
                        _taskConfigController._iLastPreferredColumnToSelect = 0; // Name          
                        _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                        _taskConfigController.ShowPOUs(task);
                    }finally {
                        // Hands the task back even if setting the name throws.
                        APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as ChangePOUCallUndoRedo, but for the comment cell.
        /// </summary>
        public void CommentChangedUndoRedo(int iWhichPOU, string stComment)
        {
            if (iWhichPOU >= 0)
            {
                // Get the task configuration (modifyable)
                ITaskObject task = _taskConfigController._editor.GetTaskToModify();    
                if(task == null){
                    // Get the task configuration (read-only)
                    task = _taskConfigController._editor.GetTaskToRead();

                    // Column 1 matches PouNode.COL_COMMENT.
                    _taskConfigController._iLastPreferredColumnToSelect = 1; // Comment
                    _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                    _taskConfigController.ShowPOUs(task);
                }
                else{
                    try {
                        task.POUs[iWhichPOU].Comment = stComment;

                        _taskConfigController._iLastPreferredColumnToSelect = 1; // Comment
                        _taskConfigController._iLastPreferredRowToSelect = iWhichPOU;
                        _taskConfigController.ShowPOUs(task);
                    }finally {
                        APEnvironment.ObjectMgr.SetObject(task.MetaObject, true, this);                
                    }
                }
            }

        }
        #endregion
        #region Private fields
#region Undo related
        private readonly TaskConfigController _taskConfigController;
        private readonly ITaskConfigModelListener _taskConfigModelListener;
        /// <summary>
        /// Null until Initialize, and also afterwards when no undo manager can be created.
        /// </summary>
        private IUndoManager _undoMgr;
        private bool _bEventHandlerRegistered;
        /// <summary>
        /// Set by Initialize; CanExecuteStandardCommand needs it for the login check.
        /// </summary>
        private TaskEditor _editor;
#endregion
        #endregion
    }
    #region Helper classes
    // Layout engine of the task type properties panel for external event tasks:
    // the external event panel and the interval panel each take half of the width.
    internal class TaskTypePropertiesPanelLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
    {
        /// <summary>
        /// Private, so the shared Instance is the only engine object; it keeps no state.
        /// </summary>
        private TaskTypePropertiesPanelLayoutEngine()
        {

        }

        internal static TaskTypePropertiesPanelLayoutEngine Instance { get; } = new TaskTypePropertiesPanelLayoutEngine();

        /// <summary>
        /// Lays out only a TaskTypePropertiesPanel that has an external event panel; for any other
        /// container it returns true and moves nothing.
        /// </summary>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            // we try to get the concerned panel
            TaskTypePropertiesPanel typePropertyPanel = container as TaskTypePropertiesPanel;
            if (typePropertyPanel != null && typePropertyPanel.TypeExternalEventPanel != null)
            {
                // now we get the actual size of its container 
                Rectangle rectTypePropertyPanel = typePropertyPanel.Bounds;

                // now we get the concerned panel itself which contains the label and its textfield



                Rectangle rectExternalEventPanel = typePropertyPanel.TypeExternalEventPanel.Bounds;
                // The external event panel keeps its X and height and gets half the container
                // width at the top. Example: a 400 pixel wide container gives a 200 pixel panel.
                rectExternalEventPanel.Width = rectTypePropertyPanel.Width / 2;
                rectExternalEventPanel.Y = 0;

                typePropertyPanel.TypeExternalEventPanel.Bounds = rectExternalEventPanel;

                Label label;
                Panel pnlTextbox;
                // The inner layout runs only when the panel has exactly two children, a label and
                // a panel, in either order.
                if (typePropertyPanel.TypeExternalEventPanel.Controls.Count == 2 && this.GetLabelAndPanel(typePropertyPanel, out label, out pnlTextbox))
                {
                    // now we get the size of the inner border
                    Rectangle rectPnlTextbox = pnlTextbox.Bounds;

                    // we set the width of the panel which contains the text field
                    int clientwidth = typePropertyPanel.TypeExternalEventPanel.Width - label.Width;
                    // The text box panel fills the width right of the label and is right-aligned:
                    // with a 200 wide panel and an 80 wide label it is 120 wide at X 80.
                    rectPnlTextbox.Width = clientwidth;
                    rectPnlTextbox.X = typePropertyPanel.TypeExternalEventPanel.Width - rectPnlTextbox.Width;

                    pnlTextbox.Bounds = rectPnlTextbox;

                    if (pnlTextbox.Controls.Count == 1)
                    {
                        // The single inner control sits at the top, 2 pixels narrower than its
                        // panel (118 in the example).
                        Rectangle rect = pnlTextbox.Controls[0].Bounds;
                        rect.Y = 0;
                        rect.Width = clientwidth - 2;
                        pnlTextbox.Controls[0].Bounds = rect;
                    }
                }

                if (typePropertyPanel?.TypeIntervalEventPanel != null)
                {
                    // and the same with the interval panel
                    Rectangle rectIntervalPanel = typePropertyPanel.TypeIntervalEventPanel.Bounds;
                    // The interval panel gets the other half, starting 3 pixels past the half
                    // width: X 203 for a 400 wide container.
                    rectIntervalPanel.Width = rectTypePropertyPanel.Width / 2;
                    rectIntervalPanel.Y = 0;
                    rectIntervalPanel.X = rectIntervalPanel.Width + 3;

                    typePropertyPanel.TypeIntervalEventPanel.Bounds = rectIntervalPanel;
                }
                // Returning false means the layout is done here and the parent needs no further
                // pass.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries each of the two children for each role, so the child order does not matter; the
        /// caller makes sure there are exactly two.
        /// </summary>
        private bool GetLabelAndPanel(TaskTypePropertiesPanel taskTypePropertiesPanel, out Label label, out Panel panel)
        {
            label = taskTypePropertiesPanel.TypeExternalEventPanel.Controls[0] as Label;
            panel = taskTypePropertiesPanel.TypeExternalEventPanel.Controls[0] as Panel;
            
            if (label == null)
            {
                label = taskTypePropertiesPanel.TypeExternalEventPanel.Controls[1] as Label;
            }

            if (panel == null)
            {
                panel = taskTypePropertiesPanel.TypeExternalEventPanel.Controls[1] as Panel;
            }

            return (label != null && panel != null);    
        }

    }

    internal class TaskTypePropertiesPanel : System.Windows.Forms.Panel
    {
        internal KindOfTask KindOf { get; set; }

        /// <summary>
        /// The custom engine is used only while KindOf is ExternalEvent. Setting KindOf by itself
        /// does not start a new layout.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (KindOfTask.ExternalEvent == this.KindOf)
                {
                    return TaskTypePropertiesPanelLayoutEngine.Instance;
                }
                return base.LayoutEngine;
            }
        }
        /// <summary>
        /// Adds the panel as a child and remembers it so the layout engine can find it; the
        /// interval panel is handled the same way.
        /// </summary>
        internal void AddTypeExternalEventPanel(System.Windows.Forms.Panel typeExternalEventPanel)
        {
            this.Controls.Add(typeExternalEventPanel);
            this.TypeExternalEventPanel = typeExternalEventPanel;

        }

        internal void AddTypeIntervalEventPanel(System.Windows.Forms.Panel typeIntervalEventPanel)
        {
            this.Controls.Add(typeIntervalEventPanel);
            this.TypeIntervalEventPanel = typeIntervalEventPanel;
        }


        internal System.Windows.Forms.Panel TypeExternalEventPanel { get; private set; }
        internal System.Windows.Forms.Panel TypeIntervalEventPanel { get; private set; }
    }

    // Standard Command Handling by Editor
    internal static class Guids
    {
        /// <summary>
        /// The ids of the undo and redo standard commands; the performer and the text boxes below
        /// compare command ids against them.
        /// </summary>
        internal static readonly Guid EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        internal static readonly Guid EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
    }

    // TextboxText for Watchdog and Interval cannot have Undo/Redo on its own

    internal class IntegerTextBoxUndoRedoByEditor : System.Windows.Forms.TextBox,
                                                 ISuppressStandardControlHandling
    {
        #region ISuppressStandardControlHandling Members

        /// <summary>
        /// Answers true only for the undo and redo commands; every other command gets false.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            if ((Guids.EDIT_UNDO == gdStandardCommand)
                || (Guids.EDIT_REDO == gdStandardCommand))
            {
                return true;
            }
            return false;
        }
        #endregion

        public IntegerTextBoxUndoRedoByEditor() {
            KeyDown += OnKeyDown;
            KeyUp += OnKeyUp;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Editing and caret keys are allowed first.
            bool bAllow = (Keys.Back == e.KeyCode 
                        || Keys.Left == e.KeyCode 
                        || Keys.Right == e.KeyCode
                        || Keys.Home == e.KeyCode
                        || Keys.End == e.KeyCode
                        || Keys.Delete == e.KeyCode);
            
            if (!bAllow)
            {
                // Values 48 to 57 are Keys.D0 to Keys.D9, the top-row digits, allowed only without
                // Shift, Ctrl or Alt, so Shift+5 is rejected.
                bAllow = (48 <= e.KeyValue 
                       && e.KeyValue <= 57 
                       && e.Modifiers == Keys.None);
            }

            if (!bAllow)
            {
                // Values 96 to 105 are Keys.NumPad0 to Keys.NumPad9, under the same modifier rule.
                bAllow = (96 <= e.KeyValue 
                       && e.KeyValue <= 105 
                       && e.Modifiers == Keys.None);
            }
            
            if (bAllow)
            {
                // While Caps Lock is on, every key is rejected, including Backspace and Delete.
                bAllow = !Control.IsKeyLocked(Keys.Capital ); //CapsLock;
            }
            
            if (!bAllow)
            {
                // Suppressing the key press also keeps the character out of the text box.
                e.SuppressKeyPress = true; // No further processing of key event
                e.Handled = true;
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Keys.Menu is the Alt key; its key-up is consumed here.
            if (Keys.Menu == e.KeyCode)
            {
                // Prevent Alt key from changing focus
                e.SuppressKeyPress = true; // No further processing of key event
                e.Handled = true;
            }
        }

    }

    internal class TextBoxUndoRedoByEditor : System.Windows.Forms.TextBox,
                                         ISuppressStandardControlHandling
    {

        #region ISuppressStandardControlHandling Members

        /// <summary>
        /// Gives the same undo and redo answer as the integer box, without any key filtering.
        /// </summary>
        public bool HandleStandardCommandByView(Guid gdStandardCommand)
        {
            if ((Guids.EDIT_UNDO == gdStandardCommand) 
                || (Guids.EDIT_REDO == gdStandardCommand))
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    // Controls which should disappear when disabled
    internal class ControlSwitch
    {
        /// <summary>
        /// Chooses how a control is switched off: hidden when true, disabled otherwise.
        /// </summary>
        private bool _hideDisabled;
        private ArrayList _controls = new ArrayList();
        /// <summary>
        /// Holds the controls most recently passed to Enable; every other control counts as
        /// switched off.
        /// </summary>
        private ArrayList _enabledControls = new ArrayList();

        /// <summary>
        /// Switches the control off before registering it, so a newly added control stays off until
        /// it is passed to Enable.
        /// </summary>
        public void AddControl(Control control)
        {
            this.DisableControl(control);
            _controls.Add(control);
        }

        /// <summary>
        /// Only unregisters the control. It keeps its current state and stays in the enabled set if
        /// it was there.
        /// </summary>
        public void RemoveControl(Control control)
        {
            _controls.Remove(control);
        }

        public void Enable(Control control)
        {
            // Null switches off every control enabled before and leaves none on.
            if (control == null)
                Enable(new Control[0]);
            else
                Enable(new Control[1] {control});
        }

        /// <summary>
        /// The controls do not need to be registered with AddControl. Previously enabled controls
        /// missing from the new set are switched off, each new one is switched on, and the set is
        /// replaced. Example: with {A, B} enabled, Enable([B, C]) turns A off and B and C on.
        /// </summary>
        public void Enable(Control[] controls)
        {
            foreach (Control c in _enabledControls)
            {
                if (Array.IndexOf(controls, c) < 0)
                    DisableControl(c);
            }

            foreach (Control c in controls)
            {
                EnableControl(c);
            }
            
            _enabledControls.Clear();
            _enabledControls.AddRange(controls);
        }

        public bool HideDisabled
        {
            get
            {
                return _hideDisabled;
            }
            set
            {
                // Applies the new mode to every registered control at once. Each mode touches only
                // its own property: hide mode calls Show or Hide, the other mode sets Enabled.
                _hideDisabled = value;
                
                foreach (Control control in _controls)
                {
                    if (!_enabledControls.Contains(control))
                    {
                        DisableControl(control);
                    }
                    else
                    {
                        EnableControl(control);
                    }
                }
            }
        }

        protected void DisableControl(Control control)
        {
            if (_hideDisabled)
            {
                control.Hide();
            }
            else
            {
                control.Enabled = false;
            }
        }

        protected void EnableControl(Control control)
        {
            if (_hideDisabled)
            {
                control.Show();
            }
            else
            {
                control.Enabled = true;
            }
        }
    }

    /// <summary>
    /// item for comboboxes containing task types
    /// </summary>
    public class CBTypeItem
    {
        private KindOfTask _type;

        private bool _bDisabled;
  
        public CBTypeItem(KindOfTask type)
        {
            _type = type;
            _bDisabled = false;
        }

        public CBTypeItem(KindOfTask type, bool bDisabled)
        {
            _type = type;
            _bDisabled = bDisabled;
        }

        public KindOfTask Type
        {
            get
            {
                return _type;
            }
        }

        public bool Disabled
        {
            get
            {
                return _bDisabled;
            }
        }
        /// <summary>
        /// Implementation of Equals to use in the context of combobox item handling
        /// </summary>
        /// <param name="obj">Object to be compared with this instance</param>
        /// <returns>true, if this instance is equal to obj, false otherwise</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The runtime types must match exactly, so an instance of a subclass is never equal.
            if (!obj.GetType().Equals(this.GetType()))
            {
                return false;
            }
            // Only the task type counts; two items that differ only in Disabled are equal.
            return ((CBTypeItem)obj).Type == _type;
        }
        /// <summary>
        /// Implementation of GetHashCode to use in the context of combobox item handling
        /// </summary>
        /// <returns>the hash code for this instance</returns>
        public override int GetHashCode()
        {
            // Uses the enum value as the hash, which stays consistent with Equals comparing only
            // the type.
            return (int)this._type;
        }

        /// <summary>
        /// Implementation of ToString
        /// </summary>
        /// <returns>String for the CBTypeItem instance</returns>
        public override string ToString()
        {
            // Combo boxes show this text for the item.
            return Common.KindofTaskToString(_type);
        }
    }
    #endregion
}
