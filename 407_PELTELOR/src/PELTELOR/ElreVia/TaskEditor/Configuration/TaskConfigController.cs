/*
 * Edits a single task of a task configuration. The editor's view reports user input to this
 * controller through the view-listener interface, and the controller pushes all display, enable
 * and validation state back through _taskConfigModelListener. Every change to the task is wrapped
 * in an undoable action and run by _undoRedoPerformer. Reads always go to the editor's read copy;
 * a change first asks for a modifiable copy and, when none is available, redraws the old value
 * instead. Initialize must run first, because it supplies _editor and the POU table model.
 * ApplyTaskConfigurationConstraints must run before ShowTask or any check, since those read
 * _targetTaskInfo and _tco.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using _3S.ElreVia.TaskEditor.Configuration.Actions;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
    /// <summary>
    /// Keeps the state shared by every listener callback: the editor, the target limits, the task
    /// configuration object, the POU table model and the current POU selection.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Further splitting of the class will not lead to better maintainability (Presentation layer has no subsections, which might be represented by dedicated controller classes)")]
    internal class TaskConfigController : ITaskConfigViewListener
    {
        /// <summary>
        /// Receives every display update. It is also handed to the undo/redo performer, so actions
        /// can refresh the view when they run, undo or redo.
        /// </summary>
        internal readonly ITaskConfigModelListener _taskConfigModelListener;
        private POUModel _pouModel;
        /// <summary>
        /// Assigned in Initialize and null until then; every task read or modification goes through
        /// it.
        /// </summary>
        internal TaskEditor _editor;

        /// <summary>
        /// Assigned together with _tco in ApplyTaskConfigurationConstraints. The Determine and
        /// Check methods dereference it directly, so that call has to come first.
        /// </summary>
        private ITargetTaskInfo11 _targetTaskInfo;
        private ITaskConfigObject7 _tco;
        /// <summary>
        /// Row and column handed to FocusCell after the POU table is refilled. This class only
        /// reads these two fields; they are internal so that other code can set them.
        /// </summary>
        internal int _iLastPreferredColumnToSelect;
        internal int _iLastPreferredRowToSelect;

        /// <summary>
        /// Last index reported by POUSelectionChanged, negative when nothing is selected.
        /// InputAssistantCompleted range-checks it before use.
        /// </summary>
        private int _iSelectedPOU;
        /// <summary>
        /// Created here but usable only after Initialize passes it the editor.
        /// </summary>
        private readonly TaskConfigUndoRedoPerformer _undoRedoPerformer;

        internal TaskConfigController(ITaskConfigModelListener taskConfigModelListener)
        {
            _taskConfigModelListener = taskConfigModelListener;
            _undoRedoPerformer = new TaskConfigUndoRedoPerformer(this, taskConfigModelListener);
        }

        /// <summary>
        /// Filter callback for the event-variable input assistant in SelectEventVariable. A
        /// variable flagged as constant is rejected; a null variable and any other variable are
        /// accepted.
        /// </summary>
        private static bool OnEventVariableAccept(
            IPreCompileContext pcc, ISignature signature, IVariable variable,
            ISignature signTopLevel,
            ISignature signCurrent)
        {
            if (variable != null && variable.HasFlag(VarFlag.Constant))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the task-type combo entries in a fixed order, one for each kind the target
        /// supports. ExternalEvent is also offered when the configuration object declares its own
        /// external events, even if the target does not support them. ParentSynchron is offered
        /// only when parent tasks exist. Example: a target with interval and event support, no
        /// external events and no parents gives [Cyclic, Event].
        /// </summary>
        private void DetermineAvailableTaskTypes()
        {
            List<string> sl = _tco.ExternalEvents;

            List<CBTypeItem> tt = new List<CBTypeItem>();

            if (_targetTaskInfo.SupportInterval)
            {
                tt.Add(new CBTypeItem(KindOfTask.Cyclic));
            }
            if (_targetTaskInfo.SupportEvent)
            {
                tt.Add(new CBTypeItem(KindOfTask.Event));
            }
            if (_targetTaskInfo.SupportExternal || (sl != null && 0 < sl.Count))
            {
                tt.Add(new CBTypeItem(KindOfTask.ExternalEvent));
            }
            if (_targetTaskInfo.SupportFreewheeling)
            {
                tt.Add(new CBTypeItem(KindOfTask.Freewheeling));
            }
            if (_targetTaskInfo.SupportStatus)
            {
                tt.Add(new CBTypeItem(KindOfTask.Status));
            }
            if (0 < _tco.ParentTasks.Count)
            {
                tt.Add(new CBTypeItem(KindOfTask.ParentSynchron));
            }

            _taskConfigModelListener.SetTaskTypes(tt);
        }

        /// <summary>
        /// Sends the parent task list only when there is at least one parent; otherwise the
        /// listener keeps whatever list it had before. Only IDs that resolve to a stub whose type
        /// is a task object contribute their names, so unresolved IDs are dropped.
        /// </summary>
        private void DetermineAvailableParentTasks()
        {
            if (_tco != null && _tco.ParentTasks.Count > 0)
            {
                List<String> at = new List<String>();
                foreach (Guid id in _tco.ParentTasks)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_tco.MetaObject.ProjectHandle, id);
                    if (mos != null && typeof(ITaskObject4).IsAssignableFrom(mos.ObjectType))
                    {
                        at.Add(mos.Name);
                    }
                }
                _taskConfigModelListener.SetParentTasks(at);
            }
        }

        /// <summary>
        /// Target-defined event names come first, followed by those of the configuration object.
        /// Duplicates are kept and the result is never null, though it can be empty.
        /// </summary>
        private List<string> DetermineAvailableExternalEvents()
        {
            List<string> sl = new List<string>();
            foreach (IExternalEventInfo eie in _targetTaskInfo.ExternalEvents)
            {
                sl.Add(eie.Name);
            }

            List<string> ll = _tco.ExternalEvents;
            if (ll != null)
            {
                foreach (string s in ll)
                {
                    sl.Add(s);
                }
            }

            return sl;
        }

        /// <summary>
        /// When the modulo is above 1 and microseconds are not supported, both limits are
        /// integer-divided by 1000 before being sent. Example: min 1500, max 2000000 become 1 and
        /// 2000. The modulo itself is passed unchanged.
        /// </summary>
        private void DetermineCycleTimeConstaints()
        {
            uint min = _targetTaskInfo.CycleTimeMin;
            uint max = _targetTaskInfo.CycleTimeMax;
            if (1 < _targetTaskInfo.CycleTimeModulo && !_targetTaskInfo.SupportMicroseconds)
            {
                min /= 1000;
                max /= 1000;
            }

            _taskConfigModelListener.ApplyCycleTimeConstraints(
                min,
                max,
                _targetTaskInfo.CycleTimeModulo,
                _targetTaskInfo.SupportMicroseconds);
        }

        /// <summary>
        /// Read copy of the task, used for display and for comparing against new input.
        /// </summary>
        private ITaskObject GetTaskToRead()
        {
            return _editor.GetTaskToRead();
        }

        /// <summary>
        /// Modifiable copy. Callers treat null as meaning the task cannot be changed right now and
        /// redraw the view from the read copy instead.
        /// </summary>
        internal ITaskObject GetTaskToModify()
        {
            return _editor.GetTaskToModify();
        }

        /// <summary>
        /// With bPreferEditableObject set, returns the modifiable copy if there is one, otherwise
        /// falls back to the read copy. Null only when both are unavailable.
        /// </summary>
        private ITaskObject GetTaskObject(bool bPreferEditableObject)
        {
            ITaskObject task = null;
            if (bPreferEditableObject)
            {
                task = GetTaskToModify();
            }
            if (task == null)
            {
                task = GetTaskToRead();
            }
            return task;
        }

        /// <summary>
        /// Validates the trimmed event text with the configuration object's checker. A null error
        /// clears any earlier message at the event position.
        /// </summary>
        internal void CheckEvent(bool bPreferEditableObject)
        {
            ITaskConfigObject2 tco = _editor.GetTaskConfigObjectToRead() as ITaskConfigObject2;
            string stError = null;

            ITaskObject task = GetTaskObject(bPreferEditableObject);
            if (task == null)
            {
                return;
            }

            if (!tco.Checker.CheckEvent(task.Event.Trim()))
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorEventNotIdentifier");
            }

            _taskConfigModelListener.ShowErrorMessage(EEditorPosition.Event, stError);
        }

        /// <summary>
        /// bChanged does two things: it selects which copy is validated, and it decides whether a
        /// valid value also shows its priority description. Implicit tasks are checked against the
        /// fixed range -31 to 62; all other tasks use the target's min and max priority.
        /// </summary>
        internal void CheckPriority(bool bChanged)
        {
            ITaskObject2 task2 = GetTaskToRead() as ITaskObject2;

            ITaskConfigObject tco = _editor.GetTaskConfigObjectToRead();

            ITaskObject task = GetTaskObject(bChanged);
            if (task == null)
            {
                return;
            }

            string taskPriority = task.Priority.Trim();

            bool bCheckPriorityResult = true;
            // The description is read from the read copy cast to ITaskObject2, while the validated
            // text may come from the modifiable copy.
            if (task2 != null && task2.Implicit)
            {
                bCheckPriorityResult = tco.Checker.CheckPriority(taskPriority, -31, 62);
            }
            else
            {
                bCheckPriorityResult = tco.Checker.CheckPriority(
                taskPriority,
                _targetTaskInfo.MinTaskPriority,
                _targetTaskInfo.MaxTaskPriority);
            }

            string stInfo = null;
            string stError = null;
            if (bCheckPriorityResult)
            {
                if (bChanged)
                {
                    stInfo = GetPriorityDescription(taskPriority);
                }
            }
            else
            {
                stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrPriorityOutOfRange");
            }

            _taskConfigModelListener.ShowInfoMessage(EEditorPosition.Priority, stInfo);
            _taskConfigModelListener.ShowErrorMessage(EEditorPosition.Priority, stError);

            // The tooltip prefers the error, then the description, and is otherwise cleared to
            // empty so an older text does not linger.
            if (stError != null)
            {
                _editor.SetPriorityTextBoxToolTip(stError);
            }
            else if (stInfo != null)
            {
                _editor.SetPriorityTextBoxToolTip(stInfo);
            }
            else
            {
                _editor.SetPriorityTextBoxToolTip(string.Empty);
            }
        }

        /// <summary>
        /// Looks up the target's priority info under the key "priority-" plus the text, for example
        /// "5" gives "priority-5". Returns null when there is no target info, no priority table or
        /// no such key.
        /// </summary>
        public string GetPriorityDescription(string stPriority)
        {
            if (_targetTaskInfo != null && _targetTaskInfo.PriorityInfo != null)
            {
                string stKey = "priority-" + stPriority;

                if (_targetTaskInfo.PriorityInfo.ContainsKey(stKey))
                {
                    return _targetTaskInfo.PriorityInfo[stKey];
                }
            }

            return null;
        }

        /// <summary>
        /// The sensitivity is validated only while the watchdog is enabled, so disabling it clears
        /// the message. An exception thrown by the checker is swallowed, and no error is shown in
        /// that case.
        /// </summary>
        internal void CheckWatchdogSensitivity(bool bPreferEditableObject)
        {
            ITaskObject task = GetTaskObject(bPreferEditableObject);
            if (task == null)
            {
                return;
            }

            string stError = null;
            if (task.Watchdog.Enabled)
            {
                try
                {
                    if (!_editor.GetTaskConfigObjectToRead().Checker.CheckSensitivity(task.Watchdog.Sensitivity.Trim()))
                    {
                        stError = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrWatchdogSensitivityInvalid");
                    }
                }
                catch { }
            }

            _taskConfigModelListener.ShowErrorMessage(EEditorPosition.WatchdogSensitivity, stError);
        }

        private void CheckTaskGroup()
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
            {
                ITaskObject5 task = GetTaskToRead() as ITaskObject5;

                string stError = null;
                if (_tco.GetTaskGroup(task.TaskGroup) == null)
                {
                    stError = Strings.ErrTaskGroupNotDefined;
                }
                _taskConfigModelListener.ShowErrorMessage(EEditorPosition.TaskGroup, stError);

                // On an error the row is forced visible and the unknown group name is made
                // displayable, so the invalid value can be seen and corrected even if
                // UseTaskGroups had hidden the row.
                if (!string.IsNullOrEmpty(stError))
                {
                    _taskConfigModelListener.SetVisible(EEditorPosition.TaskGroup, true);
                    _taskConfigModelListener.ForceTaskGroupDisplayable(task.TaskGroup);
                }
            }
            else
            {
                _taskConfigModelListener.SetVisible(EEditorPosition.TaskGroup, false);
            }
        }

        /// <summary>
        /// Target of the delegate queued by ShowPOUs; restores the cell focus on the primary
        /// thread.
        /// </summary>
        private void SetFocusInPrimary()
        {
            _taskConfigModelListener.FocusCell(_iLastPreferredRowToSelect, _iLastPreferredColumnToSelect);
        }

        /// <summary>
        /// Refill returns the number of rows. With rows present, focus is restored through the
        /// primary thread. With none, every POU command except Add is disabled, because no row can
        /// be selected.
        /// </summary>
        internal void ShowPOUs(ITaskObject task)
        {
            if (_pouModel.Refill(task) > 0)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new SetFocusInPrimaryDelegate(SetFocusInPrimary), new object[0], true);
            }
            else
            {
                _taskConfigModelListener.SetEnabled(EEditorPosition.RemovePOUCall, false);
                _taskConfigModelListener.SetEnabled(EEditorPosition.ChangePOUCall, false);
                _taskConfigModelListener.SetEnabled(EEditorPosition.OpenPOU, false);
                _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallUp, false);
                _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallDown, false);
            }
        }

        /// <summary>
        /// Resolves a POU name to its object stub. It walks from the task to its parent and then to
        /// that parent's parent, which must be an application object. It then looks the name up,
        /// upper-cased, in a global precompile scope of that application. Any failing step returns
        /// null, including an exception from the stub lookup. POUSelectionChanged and OpenPOU rely
        /// on null to disable or skip opening.
        /// </summary>
        private IMetaObjectStub FindMetaObjectStub(string stName)
        {
            ITaskObject task = _editor.GetTaskToRead();

            if (task == null)
            {
                return null;
            }

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(task.MetaObject.ProjectHandle, task.MetaObject.ParentObjectGuid);
            Debug.Assert(mo != null);

            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
            Debug.Assert(meta != null);

            if (!(meta.Object is IApplicationObject))
            {
                return null;
            }

            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(meta.ObjectGuid);
            if (pcc == null)
            {
                return null;
            }

            IPrecompileScope ps = pcc.CreatePrecompileScope(Guid.Empty);
            if (ps == null)
            {
                return null;
            }

            ISignature sign = ps.FindSignatureGlobal(stName.ToUpperInvariant());

            if (sign == null)
            {
                return null;
            }

            IMetaObjectStub mos = null;
            try
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(task.MetaObject.ProjectHandle, sign.ObjectGuid);
            }
            catch
            {
                return null;
            }

            return mos;
        }

        /// <summary>
        /// Hides from the POU picker any signature carrying the hide-from-task-configuration
        /// attribute.
        /// </summary>
        private static bool InputHelpCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restricting the picker to the Call operator limits the listed POUs to those declared
        /// with that operator, which matches the check in IsValidPOUForTask.
        /// </summary>
        private static readonly Operator[] s_InputAssistantOperators = new Operator[] { Operator.Call };
        /// <summary>
        /// Builds a fresh one-element category array on every read, so callers never share category
        /// objects.
        /// </summary>
        private static IInputAssistantCategory[] InputAssistantCategories
        {
            get
            {
                IInputAssistantCategory[] categories = new IInputAssistantCategory[1];

                //"Programs"
                IPOUsInputAssistantCategory pouCategory = APEnvironment.CreatePOUsInputAssistantCategory();
                pouCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgramInputAssistantCategory");
                pouCategory.POUTypes = s_InputAssistantOperators;
                pouCategory.SetFlag(CategoryFlags.ShowDisplayNames, false);
                pouCategory.CallbackSignature = InputHelpCallback;
                categories[0] = pouCategory;

                return categories;
            }
        }

        /// <summary>
        /// Reads the "NavigatorDragData" format as a byte array and deserializes it with a binary
        /// archive reader. Returns null when the format is absent or the loaded object is not
        /// navigator drag data.
        /// </summary>
        private static INavigatorDragData LoadNavigatorDragData(IDataObject dataObject)
        {
            INavigatorDragData dragData = null;
            if (dataObject.GetDataPresent("NavigatorDragData"))
            {
                using (var streamIn = new MemoryStream((byte[])dataObject.GetData("NavigatorDragData")))
                {
                    IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
                    Debug.Assert(ar != null);
                    ar.Initialize(streamIn);
                    dragData = ar.Load() as INavigatorDragData;
                }
            }
            return dragData;
        }

        /// <summary>
        /// Walks up the parent chain and returns the first object, starting with the given one,
        /// whose type is an application object. The loop stops at an object with no parent without
        /// testing it, so Guid.Empty is returned if no application lies below the root. Example: a
        /// POU under an application under a root device returns the application's GUID.
        /// </summary>
        private static Guid GetApplicationGuid(int nProjectHandle, Guid objGuid)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
            while (mo.ParentObjectGuid != Guid.Empty)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
                {
                    return mo.ObjectGuid;
                }
                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Decides whether a dragged object may be called by this task. It must be in the editor's
        /// project, must be a POU, and the first operator token in its declaration snippet must be
        /// Call. A missing snippet rejects the object.
        /// </summary>
        private bool IsValidPOUForTask(int nProjectHandle, Guid objGuid)
        {
            if (_editor.ProjectHandle != nProjectHandle)
            {
                return false;
            }

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
            if (mo == null || !(mo.Object is IPOUObject))
            {
                return false;
            }

            IPOUObject pouObj = mo.Object as IPOUObject;
            if (pouObj == null)
            {
                return false;
            }

            string snippet = pouObj.Interface.GetDeclarationSnippet();
            if (snippet != null)
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(snippet, false, false, false, false);
                Debug.Assert(scanner != null);
                IToken token;
                Operator op = Operator.None;
                while (scanner.GetNext(out token) != TokenType.Eof)
                {
                    if (token.Type == TokenType.Operator)
                    {
                        op = scanner.GetOperator(token);
                        break;
                    }
                }
                if (op != Operator.Call)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Application rule: a POU outside any application, or in the task's own application,
            // is accepted. Otherwise the task's application path must start with the POU's
            // application path. Example: a task application at "Dev.App.Sub" accepts a POU from
            // "Dev.App".
            Guid taskObjAppGuid = GetApplicationGuid(_editor.ProjectHandle, _editor.ObjectGuid);
            Guid poAppGuid = GetApplicationGuid(nProjectHandle, objGuid);
            //not inside an application
            if (poAppGuid == Guid.Empty)
            {
                return true;
            }
            //in the same application
            if (poAppGuid == taskObjAppGuid)
            {
                return true;
            }
            //in an ancestor application
            string stTaskObjAppPath = APEnvironment.ObjectMgr.GetDottedFullName(_editor.ProjectHandle, taskObjAppGuid);
            string stPoAppPath = APEnvironment.ObjectMgr.GetDottedFullName(nProjectHandle, poAppGuid);
            return stTaskObjAppPath.StartsWith(stPoAppPath);
        }

        /// <summary>
        /// With conversion requested, the interval is parsed as an IEC duration and divided by the
        /// duration of "T#1" plus the unit, with the unit defaulting to "ms". Example: "T#20ms"
        /// with unit "ms" gives 20. If parsing throws, the raw interval text is shown instead. The
        /// microsecond flag is set only for the unit "µs".
        /// </summary>
        internal void ShowCyclicTaskIntervalAndUnit(ITaskObject task, bool bTryToConvertICETimeLiteral)
        {
            string stInterval = task.Interval;
            string stUnit = task.IntervalUnit;

            if (bTryToConvertICETimeLiteral)
            {
                try
                {
                    IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    long interval = conv.GetDuration(stInterval);
                    if (string.IsNullOrEmpty(stUnit))
                    {
                        stUnit = "ms";
                    }
                    long unit = conv.GetDuration("T#1" + stUnit);
                    interval /= unit;
                    stInterval = interval.ToString();
                }
                catch
                {
                    stInterval = task.Interval;
                }
            }
            _taskConfigModelListener.ShowCyclicTaskInterval(
                stInterval,
                stUnit,
                stUnit == "µs");
        }

        /// <summary>
        /// If the task's external event is not among the available names, it is overwritten with
        /// the first name. This writes directly to the passed task, without an undo action. An
        /// empty list leaves the task unchanged.
        /// </summary>
        internal void SelectExternalEvent(ITaskObject task)
        {
            bool eventFound = false;
            List<string> extEvents = DetermineAvailableExternalEvents();
            if (extEvents != null)
            {
                for (int i = 0; i < extEvents.Count; i++)
                {
                    if (extEvents[i].Equals(task.ExternalEvent))
                    {
                        eventFound = true;
                        break;
                    }
                }

                if (!eventFound && extEvents.Count > 0)
                {
                    task.ExternalEvent = extEvents[0];
                }
            }
        }

        // ITaskConfigViewListener implementations vvv
        public void Initialize(TaskEditor editor)
        {
            // Must be the first call: it binds the editor to both this controller and the undo
            // performer. It also creates the POU table model, so ShowPOUs and ShowTask depend on
            // it.
            _editor = editor;
            _undoRedoPerformer.Initialize(editor);
            _pouModel = new POUModel(this);
            _taskConfigModelListener.SetTableModel(_pouModel);

            // Starting state: with no POU row selected yet, only Add is usable.
            _taskConfigModelListener.SetEnabled(EEditorPosition.AddPOUCall, true);
            _taskConfigModelListener.SetEnabled(EEditorPosition.RemovePOUCall, false);
            _taskConfigModelListener.SetEnabled(EEditorPosition.ChangePOUCall, false);
            _taskConfigModelListener.SetEnabled(EEditorPosition.OpenPOU, false);
            _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallUp, false);
            _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallDown, false);
        }

        /// <summary>
        /// Stores the target limits and the configuration object for all later checks. It then
        /// pushes every range and option list the view needs.
        /// </summary>
        public void ApplyTaskConfigurationConstraints(ITargetTaskInfo11 targetTaskInfo, ITaskConfigObject7 tco)
        {
            _targetTaskInfo = targetTaskInfo;
            _tco = tco;

            _taskConfigModelListener.SetPriorityRange(targetTaskInfo.MinTaskPriority, targetTaskInfo.MaxTaskPriority);
            DetermineAvailableTaskTypes();
            DetermineAvailableParentTasks();
            _taskConfigModelListener.SetExternalEvents(DetermineAvailableExternalEvents());
            _taskConfigModelListener.SetTaskGroups(tco.GetTaskGroups());
            _taskConfigModelListener.SetVisible(EEditorPosition.TaskGroup, tco.UseTaskGroups);
            DetermineCycleTimeConstaints();

            // The target's system tick text is converted to microseconds by the checker. It stays
            // 0 when the target defines no tick.
            uint uiSystemTick = 0;
            ITaskChecker3 taskChecker = _tco.Checker as ITaskChecker3;
            string stInterval = _targetTaskInfo.SystemTick;
            if (!string.IsNullOrEmpty(stInterval))
            {
                taskChecker.ScanDurationUs(stInterval, out uiSystemTick);
            }
            _taskConfigModelListener.SetSystemTickMicroseconds(uiSystemTick);

            // The watchdog time range always starts at 0; the upper limit comes from the target.
            _taskConfigModelListener.ApplyWatchDogConstraints(0, targetTaskInfo.WatchDogTimeMax, targetTaskInfo.SupportExtendedWatchdog, targetTaskInfo.SupportMicroseconds);
        }

        /// <summary>
        /// Redraws the whole task from the read copy. Revert paths such as TaskGroupChanged and
        /// TaskTypeChanged also use it to discard rejected input.
        /// </summary>
        public void ShowTask()
        {
            ITaskObject5 task = GetTaskToRead() as ITaskObject5;
            ShowTask(task);
        }

        /// <summary>
        /// Order matters: values are displayed first, then validated, and the POU table is refilled
        /// last. The checks pass false, so they read the read copy and show no priority
        /// description.
        /// </summary>
        private void ShowTask(ITaskObject5 task)
        {
            if (task == null)
            {
                return;
            }

            // priority
            _taskConfigModelListener.ShowPriority(task.Priority);

            // task type
            _taskConfigModelListener.ShowTaskType(task.KindOf, _targetTaskInfo.bExternalEventCycleTime);

            // Freewheeling, ParentSynchron aside, has no extra fields here. Cyclic tasks get a
            // converted interval, while external events show the raw interval only if the target
            // supports a cycle time for them.
            switch (task.KindOf)
            {
                case KindOfTask.Cyclic:
                    // interval
                    ShowCyclicTaskIntervalAndUnit(task, true);
                    break;
                case KindOfTask.Event:
                case KindOfTask.Status:
                    // Events
                    _taskConfigModelListener.ShowEvent(task.Event);
                    break;
                case KindOfTask.ExternalEvent:
                    // external events
                    _taskConfigModelListener.ShowExternalEvent(task.ExternalEvent);
                    if (_targetTaskInfo != null
                        && _targetTaskInfo.bExternalEventCycleTime)
                    {
                        // show interval for external events
                        _taskConfigModelListener.ShowCyclicTaskInterval(
                            task.Interval,
                            task.IntervalUnit,
                            task.IntervalUnit == "µs");
                    }
                    break;
                case KindOfTask.ParentSynchron:
                    // Parent-synchron tasks are read through ITaskObject4 to obtain the parent
                    // task name.
                    _taskConfigModelListener.ShowParentApplicationTask((task as ITaskObject4).ParentSynchronTask);
                    break;
            }

            // watch dog
            _taskConfigModelListener.SetEnabled(EEditorPosition.Watchdog, task.Watchdog.Enabled);

            _taskConfigModelListener.ShowWatchdogConfiguration(
            task.Watchdog.Time,
            task.Watchdog.TimeUnit,
            task.Watchdog.Sensitivity,
            task.Watchdog.TimeUnit == "µs");

            CheckEvent(false);
            CheckPriority(false);
            CheckWatchdogSensitivity(false);

            CheckTaskGroup();
            _taskConfigModelListener.ShowTaskGroup(task.TaskGroup);

            // Implicit tasks get the whole configuration area disabled. Nothing in this class
            // enables it again.
            if (task.Implicit)
            {
                _taskConfigModelListener.SetEnabled(EEditorPosition.TaskConfiguration, false);
            }

            ShowPOUs(task);
        }

        /// <summary>
        /// The index comes from the view and only its sign is checked. The removed POU object is
        /// captured in the action so that undo can reinsert it.
        /// </summary>
        public void RemovePOU(int iWhichPOU)
        {
            ITaskObject task = _editor.GetTaskToRead();
            if (task != null && 0 <= iWhichPOU)
            {
                IPouObject poObject = task.POUs[iWhichPOU];

                IUndoableAction act = new RemovePOUAction(iWhichPOU, poObject, _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// Moves to the next index. The view only enables this when the row is not the last one, as
        /// set in POUSelectionChanged.
        /// </summary>
        public void MovePOUDown(int iWhichPOU)
        {
            IUndoableAction act = new MovePOUAction(iWhichPOU, iWhichPOU + 1, _undoRedoPerformer);
            _undoRedoPerformer.ExecuteUndoableAction(act);
        }

        /// <summary>
        /// Moves to the previous index. It is enabled only for rows after the first.
        /// </summary>
        public void MovePOUUp(int iWhichPOU)
        {
            IUndoableAction act = new MovePOUAction(iWhichPOU, iWhichPOU - 1, _undoRedoPerformer);
            _undoRedoPerformer.ExecuteUndoableAction(act);
        }

        /// <summary>
        /// Recomputes the command states from the selected row; a negative index disables
        /// everything except Add. Example: with 3 POUs and index 2 selected, Move Up is enabled and
        /// Move Down is not. Open is enabled only if FindMetaObjectStub resolves the name, unless
        /// the read copy is null, in which case it stays enabled.
        /// </summary>
        public void POUSelectionChanged(int iWhichPOU, string stPOUName)
        {
            bool bEnableRemovePou = false;
            bool bEnableChangePou = false;
            bool bEnableOpenPou = false;
            bool bEnableMoveUp = false;
            bool bEnableMoveDown = false;

            _iSelectedPOU = iWhichPOU;

            if (0 <= iWhichPOU)
            {
                bEnableRemovePou = true;
                bEnableChangePou = true;
                bEnableOpenPou = true;

                ITaskObject task = _editor.GetTaskToRead();
                if (task != null)
                {
                    int iPouCount = task.POUs.Count;

                    bEnableMoveUp = 0 < iWhichPOU;
                    bEnableMoveDown = iWhichPOU < iPouCount - 1;

                    IMetaObjectStub meta = FindMetaObjectStub(stPOUName);
                    bEnableOpenPou = (meta != null);
                }
            }

            _taskConfigModelListener.SetEnabled(EEditorPosition.RemovePOUCall, bEnableRemovePou);
            _taskConfigModelListener.SetEnabled(EEditorPosition.ChangePOUCall, bEnableChangePou);
            _taskConfigModelListener.SetEnabled(EEditorPosition.OpenPOU, bEnableOpenPou);
            _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallUp, bEnableMoveUp);
            _taskConfigModelListener.SetEnabled(EEditorPosition.MovePOUCallDown, bEnableMoveDown);
            _taskConfigModelListener.SetEnabled(EEditorPosition.AddPOUCall, true);
        }

        /// <summary>
        /// Opens the POU in the default editor view for its main and embedded object types. Nothing
        /// happens when the name cannot be resolved.
        /// </summary>
        public void OpenPOU(int iWhichPOU, string stPOUName)
        {
            ITaskObject task = _editor.GetTaskToRead();
            if (task != null && 0 <= iWhichPOU)
            {
                IMetaObjectStub meta = FindMetaObjectStub(stPOUName);
                if (meta != null)
                {
                    Type mainType = meta.ObjectType;
                    Type[] auxType = meta.EmbeddedObjectTypes;

                    Guid gViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mainType, auxType);
                    APEnvironment.Engine.Frame.OpenEditorView(meta, gViewFactory, null);
                }
            }
        }

        /// <summary>
        /// Shows the POU picker for the selected row. A null result counts as cancelled; any other
        /// result, including an empty string, becomes a ChangePOUAction that records the old name
        /// for undo.
        /// </summary>
        public void ChangePOUCall(IWin32Window owner, int iWhichPOU)
        {
            ITaskObject task = _editor.GetTaskToRead();
            if (task != null && 0 <= iWhichPOU)
            {
                IInputAssistantService iaSvc = APEnvironment.CreateInputAssistantService();
                Debug.Assert(iaSvc != null);

                string stPOU = iaSvc.Invoke(InputAssistantCategories, null, null, null, null, null,
                task.MetaObject.ProjectHandle,
                task.MetaObject.ObjectGuid,
                owner);

                if (stPOU != null)
                {
                    string stOldPou = task.POUs[iWhichPOU].Name;

                    IUndoableAction act = new ChangePOUAction(iWhichPOU, stOldPou, stPOU, _undoRedoPerformer);

                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
        }

        /// <summary>
        /// Appends the picked POU at index Count. A null or empty pick adds nothing.
        /// </summary>
        public void AddPOUCall(IWin32Window owner)
        {
            ITaskObject task = _editor.GetTaskToRead();
            if (task != null)
            {
                IInputAssistantService iaSvc = APEnvironment.CreateInputAssistantService();
                Debug.Assert(iaSvc != null);

                string stPOU = iaSvc.Invoke(InputAssistantCategories, null, null, null, null, null,
                  task.MetaObject.ProjectHandle,
                  task.MetaObject.ObjectGuid,
                  owner);

                if (!string.IsNullOrEmpty(stPOU))
                {
                    IUndoableAction act = new AddPOUAction(task.POUs.Count, stPOU, _undoRedoPerformer);

                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
        }

        /// <summary>
        /// Offers Copy only when the data comes from the primary project in this same process and
        /// at least one dragged object passes IsValidPOUForTask. Otherwise, or without navigator
        /// data, it offers None.
        /// </summary>
        public DragDropEffects GetDragDropEffects(IDataObject dataObject)
        {
            DragDropEffects effects = DragDropEffects.None;
            INavigatorDragData dd = LoadNavigatorDragData(dataObject);
            if (dd != null)
            {
                if ((dd.SourceProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                    && (dd.SourceProcessHandle == Process.GetCurrentProcess().Id))
                {
                    bool bAnyValidObject = false;
                    foreach (Guid id in dd.ObjectGuids)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(dd.SourceProjectHandle, id);
                        if (IsValidPOUForTask(mos.ProjectHandle, mos.ObjectGuid))
                        {
                            bAnyValidObject = true;
                            break;
                        }
                    }
                    effects = bAnyValidObject ? DragDropEffects.Copy : DragDropEffects.None;
                }
                else
                {
                    effects = DragDropEffects.None;
                }
            }
            return effects;
        }

        /// <summary>
        /// Reports handled when there is no navigator data. A foreign source beeps and reports not
        /// handled.
        /// </summary>
        public bool DragDrop(IDataObject dataObject)
        {
            bool bHandled = true;
            INavigatorDragData dd = LoadNavigatorDragData(dataObject);
            if (dd != null)
            {
                if ((dd.SourceProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                    && (dd.SourceProcessHandle == Process.GetCurrentProcess().Id))
                {
                    try
                    {
                        _taskConfigModelListener.SetCursor(Cursors.WaitCursor);
                        // Valid objects get consecutive indices starting at the current POU count,
                        // and skipped objects use up no index. Example: 2 existing POUs and 3
                        // valid drops give indices 2, 3 and 4. The action is executed even when no
                        // object was valid.
                        int nIndex = GetTaskToRead().POUs.Count;
                        List<PouToAdd> pous = new List<PouToAdd>();
                        foreach (Guid id in dd.ObjectGuids)
                        {
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(dd.SourceProjectHandle, id);
                            if (IsValidPOUForTask(mos.ProjectHandle, mos.ObjectGuid))
                            {
                                PouToAdd pou = new PouToAdd(nIndex, mos.Name);
                                pous.Add(pou);
                                nIndex++;
                            }
                        }

                        IUndoableAction act = new AddPOUsAction(pous, _undoRedoPerformer);

                        _undoRedoPerformer.ExecuteUndoableAction(act);
                    }
                    finally
                    {
                        // Restored in finally so that a failure while adding does not leave the
                        // wait cursor showing.
                        _taskConfigModelListener.SetCursor(Cursors.Default);
                    }
                }
                else
                {
                    User32.MessageBeep(0);
                    bHandled = false;
                }
            }
            return bHandled;
        }

        /// <summary>
        /// Compares the untrimmed input with the read copy, so an unchanged value creates no
        /// action. Without a modifiable copy the stored priority is redrawn and rechecked.
        /// Otherwise the action records the old value and the trimmed new value.
        /// </summary>
        public void PriorityChanged(string stPriority)
        {
            ITaskObject oTask = GetTaskToRead();

            if (!oTask.Priority.Equals(stPriority))
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    _taskConfigModelListener.ShowPriority(oTask.Priority);
                    CheckPriority(true);
                    return;
                }

                IUndoableAction act = new ChangePriorityAction(task.Priority, stPriority.Trim(), _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// Same pattern as PriorityChanged, but the new sensitivity is stored without trimming.
        /// </summary>
        public void WatchdogSensitivityChanged(string stSensitivity)
        {
            ITaskObject oTask = GetTaskToRead();

            if (!oTask.Watchdog.Sensitivity.Equals(stSensitivity))
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    _taskConfigModelListener.ShowWatchdogSensitivity(oTask.Watchdog.Sensitivity);
                    CheckWatchdogSensitivity(true);
                    return;
                }

                IUndoableAction act = new ChangeWatchdogSensitivityAction(task.Watchdog.Sensitivity, stSensitivity,
                _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// When the task cannot be modified, the checkbox, the sensitivity check and the enabled
        /// state of the watchdog fields are all put back to the stored value, so they stay
        /// consistent.
        /// </summary>
        public void EnableWatchdogChanged(bool bEnabled)
        {
            bool bEnableValue = bEnabled;
            ITaskObject oTask = GetTaskToRead();

            if (oTask.Watchdog.Enabled != bEnableValue)
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    bEnabled = oTask.Watchdog.Enabled;
                    _taskConfigModelListener.ShowWatchdogEnabled(bEnabled);
                    CheckWatchdogSensitivity(false);
                    _taskConfigModelListener.SetEnabled(EEditorPosition.Watchdog, bEnabled);
                    return;
                }

                IUndoableAction act = new ChangeEnableWatchdogAction(task.Watchdog.Enabled, bEnableValue,
                _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// The read copy is assumed to be an ITaskObject5. When it cannot be modified, the whole
        /// task is redrawn to undo the combo change.
        /// </summary>
        public void TaskGroupChanged(string stTaskGroup)
        {
            if ((GetTaskToRead() as ITaskObject5).TaskGroup != stTaskGroup)
            {
                ITaskObject5 task = GetTaskToModify() as ITaskObject5;
                if (task == null)
                {
                    ShowTask();
                    return;
                }

                IUndoableAction act = new ChangeTaskGroupAction(task.TaskGroup, stTaskGroup,
                _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        // If IntervalTimeChanged returns false, then the system might be in an inconsistent state and the caller should CheckCycleTime
        public bool IntervalTimeChanged(string stInterval, string stUnit)
        {
            bool bSuccess = true;
            ITaskObject oTask = GetTaskToRead();
            EEditorPosition eWhichCombo = EEditorPosition.Undefined;
            if (!oTask.IntervalUnit.Equals(stUnit))
            {
                eWhichCombo = EEditorPosition.IntervalUnit;
            }
            else if (!oTask.Interval.Equals(stInterval))
            {
                eWhichCombo = EEditorPosition.Interval;
            }
            if (eWhichCombo != EEditorPosition.Undefined)
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    bSuccess = false;
                }
                else
                {
                    string stOldInterval = task.Interval;
                    string stOldUnit = task.IntervalUnit;

                    IUndoableAction act = new ChangeIntervalAction(stOldInterval, stOldUnit, stInterval, stUnit, eWhichCombo,
                    _undoRedoPerformer);

                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Mirrors IntervalTimeChanged for the watchdog time and unit, including the false return
        /// when the task cannot be modified.
        /// </summary>
        public bool WatchDogTimeChanged(string stInterval, string stUnit)
        {
            bool bSuccess = true;

            ITaskObject oTask = GetTaskToRead();
            EEditorPosition eWhichCombo = EEditorPosition.Undefined;
            if (!oTask.Watchdog.TimeUnit.Equals(stUnit))
            {
                eWhichCombo = EEditorPosition.WatchdogTimeUnit;
            }
            else if (!oTask.Watchdog.Time.Equals(stInterval))
            {
                eWhichCombo = EEditorPosition.WatchdogTime;
            }

            if (eWhichCombo != EEditorPosition.Undefined)
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    bSuccess = false;
                }
                else
                {
                    string stOldInterval = task.Watchdog.Time;
                    string stOldUnit = task.Watchdog.TimeUnit;

                    IUndoableAction act = new ChangeWatchDogTimeAction(stOldInterval, stOldUnit,
                    stInterval, stUnit, eWhichCombo, _undoRedoPerformer);

                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// When the task cannot be modified, the stored external event is redrawn and nothing else
        /// changes.
        /// </summary>
        public void ExternalEventChanged(string stExternalEvent)
        {
            ITaskObject oTask = GetTaskToRead();
            if (!oTask.ExternalEvent.Equals(stExternalEvent))
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    _taskConfigModelListener.ShowExternalEvent(oTask.ExternalEvent);
                    return;
                }

                IUndoableAction act = new ChangeExternalEventAction(task.ExternalEvent, stExternalEvent,
                _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// When the task cannot be modified, the stored event is redrawn and revalidated against
        /// the read copy.
        /// </summary>
        public void EventChanged(string stEvent)
        {
            ITaskObject oTask = GetTaskToRead();
            if (!oTask.Event.Equals(stEvent))
            {
                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    _taskConfigModelListener.ShowEvent(oTask.Event);
                    CheckEvent(false);
                    return;
                }

                IUndoableAction act = new ChangeEventAction(task.Event, stEvent, _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// The per-type task limit is checked before modification is attempted. On a violation an
        /// error message is shown and the whole task is redrawn so the combo returns to the stored
        /// kind.
        /// </summary>
        public void TaskTypeChanged(KindOfTask eKindOfTask)
        {
            ITaskObject oTask = GetTaskToRead();
            if (eKindOfTask != oTask.KindOf)
            {
                string msgError = string.Empty;
                if (_editor.MaxTasksOfTypeReached(eKindOfTask, out msgError))
                {
                    APEnvironment.MessageService.Error(msgError, "TaskTypeChanged");
                    ShowTask();
                    return;
                }

                ITaskObject task = GetTaskToModify();
                if (task == null)
                {
                    _taskConfigModelListener.ShowTaskType(oTask.KindOf, _targetTaskInfo.bExternalEventCycleTime);
                    return;
                }

                IUndoableAction act = new ChangeTaskTypeAction(task.KindOf, eKindOfTask, _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// Tasks that are not ITaskObject4 ignore the change. Otherwise it follows the same
        /// compare, revert-or-action pattern as the other handlers.
        /// </summary>
        public void ParentApplicationTaskChanged(string stParentSynchronTask)
        {
            ITaskObject4 oTask = GetTaskToRead() as ITaskObject4;
            if (oTask != null)
            {
                if (!oTask.ParentSynchronTask.Equals(stParentSynchronTask))
                {
                    ITaskObject4 task = GetTaskToModify() as ITaskObject4;
                    if (task == null)
                    {
                        _taskConfigModelListener.ShowParentApplicationTask(oTask.ParentSynchronTask);
                        return;
                    }

                    IUndoableAction act = new ChangeParentSynchronTaskAction(task.ParentSynchronTask, stParentSynchronTask, _undoRedoPerformer);

                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
        }

        /// <summary>
        /// Builds an event-variable picker restricted to the type classes None and Event, with
        /// constants filtered out by OnEventVariableAccept. A pick goes through EventChanged and is
        /// then displayed, so the text box shows it even if the change was reverted.
        /// </summary>
        public void SelectEventVariable(IWin32Window owner)
        {
            ITaskObject task = _editor.GetTaskToRead();
            if (task == null)
            {
                return;
            }

            IInputAssistantService iaSvc = APEnvironment.CreateInputAssistantService();
            Debug.Assert(iaSvc != null);
            IInputAssistantCategory[] eventVariablCategories = new IInputAssistantCategory[1];

            IVariablesInputAssistantCategory evCategory = APEnvironment.CreateVariablesInputAssistantCategory();
            evCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EventVariableCategory");
            evCategory.typeClasses = s_tcInputAssistantEventTypeClasses;
            evCategory.SetFlag(CategoryFlags.ShowCategoryName, false);
            evCategory.CallbackVariable = OnEventVariableAccept;
            eventVariablCategories[0] = evCategory;
            string stEvent = iaSvc.Invoke(eventVariablCategories, null, null, null, null, null,
            task.MetaObject.ProjectHandle,
            task.MetaObject.ObjectGuid,
            owner);

            if (stEvent != null)
            {
                EventChanged(stEvent);
                _taskConfigModelListener.ShowEvent(stEvent);
            }
        }

        /// <summary>
        /// Type classes accepted by the event-variable picker in SelectEventVariable.
        /// </summary>
        private static readonly TypeClass[] s_tcInputAssistantEventTypeClasses = { TypeClass.None, TypeClass.Event };

        /// <summary>
        /// Unlike the field handlers, this does not request a modifiable copy first. iWhichPou must
        /// be a valid index into the POU list.
        /// </summary>
        public void PouNameChanged(string stPouName, int iWhichPou)
        {
            ITaskObject oTask = GetTaskToRead();
            if (oTask != null && !oTask.POUs[iWhichPou].Name.Equals(stPouName))
            {
                string stOldPouName = oTask.POUs[iWhichPou].Name;

                IUndoableAction act = new ChangePOUAction(iWhichPou, stOldPouName, stPouName, _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// Same as PouNameChanged, but for the comment column. iWhichPou must be a valid index.
        /// </summary>
        public void CommentChanged(string stComment, int iWhichPou)
        {
            ITaskObject oTask = GetTaskToRead();
            if (oTask != null && !oTask.POUs[iWhichPou].Comment.Equals(stComment))
            {
                string stOldComment = oTask.POUs[iWhichPou].Comment;

                IUndoableAction act = new ChangeCommentAction(iWhichPou, stOldComment, stComment, _undoRedoPerformer);

                _undoRedoPerformer.ExecuteUndoableAction(act);
            }
        }

        /// <summary>
        /// Standard commands are decided and run entirely by the undo/redo performer.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _undoRedoPerformer.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _undoRedoPerformer.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Returns a newly built category array each time.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return InputAssistantCategories;
        }

        /// <summary>
        /// Applies a completed input-assistant text to the row recorded in _iSelectedPOU. A null
        /// text, a missing task or an out-of-range selection changes nothing.
        /// </summary>
        public void InputAssistantCompleted(string stText)
        {
            if (stText != null)
            {
                ITaskObject task = _editor.GetTaskToRead();
                if (task != null && 0 <= _iSelectedPOU && _iSelectedPOU < task.POUs.Count)
                {
                    string stOldPOU = task.POUs[_iSelectedPOU].Name;
                    IUndoableAction act = new ChangePOUAction(_iSelectedPOU, stOldPOU, stText, _undoRedoPerformer);
                    _undoRedoPerformer.ExecuteUndoableAction(act);
                }
            }
        }
        // ITaskConfigViewListener implementations ^^^

        private delegate void SetFocusInPrimaryDelegate();

    }
}
