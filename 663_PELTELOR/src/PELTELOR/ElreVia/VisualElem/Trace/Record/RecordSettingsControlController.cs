/*
 * Connects a trace record-settings view to an editable trace manager packet. The view reports each
 * edit through a listener method, which writes the value into the working copy, validates it and
 * sends errors, enable states and derived values back through the model listener. Initialize
 * supplies the packet and shows all of it, and later callbacks work on that same instance. The
 * trigger signal kind held in _eTriggerSignal decides how the trigger text is resolved, typed,
 * checked and offered in IntelliSense. The task list is cached and rebuilt when a cached wrapper
 * becomes invalid or when the object manager reports a task object added, removed or modified.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Copy;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
    // The type helper hands out the language model utilities' expression info (654's trace object declares another).
    using IIECExprInfo = PELTELOR.ElreVia.LanguageModelUtilities.IIECExprInfo;

    #region RecordSettingsControlController
    /// <summary>
    /// Receives view events through IRecordSettingsControlViewListener and answers through
    /// IRecordSettingsControlModelListener, so it never touches controls directly.
    /// </summary>
    internal class RecordSettingsControlController : AbstractTraceConfigController, IRecordSettingsControlViewListener
    {
        /// <summary>
        /// Receives every display update: shown values, per-position error texts (an empty text
        /// clears the error), enable and visibility states, and the task list.
        /// </summary>
        private IRecordSettingsControlModelListener _recordSettingsControlModelListener;
        /// <summary>
        /// Raised after CopyFromTrace has copied settings into the working copy and Initialize has
        /// shown them again.
        /// </summary>
        public event EventHandler ConfigurationCopied;

        #region Fields
        /// <summary>
        /// The packet being edited in place. Initialize sets it, and the advanced, appearance and
        /// copy dialogs receive this same instance and change it directly.
        /// </summary>
        internal ITraceMgrPacket _traceMgrPacketWorkingCopy;
        /// <summary>
        /// Cached task list. Null means it must be rebuilt, and GetAllTasks also rebuilds it when
        /// any wrapper reports itself invalid.
        /// </summary>
        private ITaskWrapper[] _allTasks;

        /// <summary>
        /// The trigger's input assistant offers variables and parameters together, while the two
        /// IntelliSense arrays below each hold only one of them, chosen by the current signal kind.
        /// </summary>
        private IInputAssistantCategory[] _inputAssistantCategoriesTriggerVariable;
        private IInputAssistantCategory[] _inputAssistantCategoriesRecordCondition;
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerVariable;
        private IInputAssistantCategory[] _intellisenseCategoriesTriggerParameters;
        /// <summary>
        /// Set by BeforeVariableSelection and LauchInputAssistant, and read by
        /// IntellisenseCategories to pick the list for the field being edited.
        /// </summary>
        protected EKindOfVariable _eKindOfVariableForInputAssistant;

        /// <summary>
        /// False after unparsable post-trigger text. While false, UpdateBufferDuration shows an
        /// empty duration. Initialize resets it to true.
        /// </summary>
        private bool _bPostTriggerSamplesSyntaxOk;

        /// <summary>
        /// Out values from CreateVarInputCategory. They are copied into AllowPointers just before
        /// the matching assistant opens.
        /// </summary>
        private bool _bAllowPointerForTriggerVariable;
        private bool _bAllowPointerForConditionVariable;

        /// <summary>
        /// Variable or parameter. It chooses between the ParamHelper and TypeHelper paths in
        /// checking, typing and IntelliSense.
        /// </summary>
        private ESignal _eTriggerSignal;
        /// <summary>
        /// Trend selects the trend variant of the advanced dialog, and Trace hides the trend
        /// storage row in Initialize.
        /// </summary>
        private ETraceMgrPacketConsumer _eConsumer;

        /// <summary>
        /// May be null, in which case OpenTrendStorageDialog does nothing.
        /// </summary>
        private ITrendStorageConfigurator _trendStorageConfigurator;
        #endregion

        #region Construction

        /// <summary>
        /// Written from its callers (the trace configuration editor and the trend's record controller, which pass these
        /// arguments on): keeps the view, the consumer and the trend storage, builds the input assistant categories
        /// of the trigger variable (variables of the primitive types, or parameters) and of the record condition, and
        /// follows the project's tasks (the destructor detaches again).
        /// </summary>
        internal RecordSettingsControlController(IRecordSettingsControlModelListener recordSettingsControlModelListener, int iProjectHandle, Guid gdApplication,
            Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, ITrendStorageConfigurator trendStorageConfigurator, ElreVia.DataSourcesObject.IDataSourceObject dataSource)
            : base(iProjectHandle, gdApplication, gdVisualization, dataSource)
        {
            _recordSettingsControlModelListener = recordSettingsControlModelListener;
            _eConsumer = eConsumer;
            _trendStorageConfigurator = trendStorageConfigurator;

            // The trigger accepts only the primitive type classes, and the condition accepts its
            // own allowed type classes. The same triggerVariables instance is placed in both the
            // input assistant and IntelliSense arrays.
            IInputAssistantCategory triggerVariables = CreateVarInputCategory(Strings.Variable, s_PrimitiveTypeClasses,
                new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForTriggerVariable);
            IInputAssistantCategory triggerParameters = CreateParamInputCategory();
            _inputAssistantCategoriesTriggerVariable = new IInputAssistantCategory[] { triggerVariables, triggerParameters };
            _intellisenseCategoriesTriggerVariable = new IInputAssistantCategory[] { triggerVariables };
            _intellisenseCategoriesTriggerParameters = new IInputAssistantCategory[] { triggerParameters };
            _inputAssistantCategoriesRecordCondition = new IInputAssistantCategory[] { CreateVarInputCategory(Strings.Variable, s_AllowedConditionTypeClasses,
                new AcceptVariableEventHandler(OnInputAssistantVariable), out _bAllowPointerForConditionVariable) };

            // Subscribes to object manager events so task objects changing in the project refresh
            // the task list.
            AttachToSystemInstances();
        }

        /// <summary>
        /// Destructor
        /// Removes all event subscriptions.
        /// </summary>
        ~RecordSettingsControlController()
        {
            // A new delegate for the same instance method compares equal to the one added in
            // AttachToSystemInstances, so each -= removes that subscription.
            APEnvironment.ObjectMgr.ObjectAdded -= new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved -= new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
        }
        #endregion

        #region Check

        /// <summary>
        /// Validates the trigger text in the working copy and shows the result. For a parameter
        /// signal it requires non-blank text naming an existing parameter. Otherwise it keeps
        /// IsTraceVariable's error text and additionally rejects a pointer dereference. It returns
        /// true only when no error text remains.
        /// </summary>
        private bool CheckTriggerVar()
        {
            IType type;
            string stError = string.Empty;
            bool bIEC61131_3ID = false;

            if (ESignal.Parameter == _eTriggerSignal)
            {
                if (string.IsNullOrWhiteSpace(_traceMgrPacketWorkingCopy.TriggerVariable))
                {
                    stError = Strings.Trace_EmptyTriggerParameter;
                }
                else
                {
                    if (!APEnvironment.ParamHelper.ParameterExists(_traceMgrPacketWorkingCopy.TriggerVariable))
                        stError = Strings.UnknownTriggerParameter;
                }
            }
            else
            {
                // When IsTraceVariable fails, its own error text is used unchanged, and the
                // pointer test runs only for expressions it accepted.
                if (IsTraceVariable(_traceMgrPacketWorkingCopy.TriggerVariable, out type, out stError, out bIEC61131_3ID))
                {
                    if (IsPointerDeref(_traceMgrPacketWorkingCopy.TriggerVariable))
                        stError = Strings.TriggerIsPointerDeRef;
                }
            }

            // Always called, so an empty stError clears an earlier trigger error.
            _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerVariable, stError);

            return string.IsNullOrEmpty(stError);
        }

        /// <summary>
        /// A trigger without a resolvable type gets an invalid-level error. An empty level is
        /// accepted only for boolean triggers. Any other text is converted by HandleDateTimeLevel
        /// and checked by DeviceTraceMgr for the type class and application.
        /// </summary>
        private void CheckTriggerLevel()
        {
            string stError = string.Empty;
            string stLevel = _traceMgrPacketWorkingCopy.TriggerLevel;
            IType eType = GetTriggerType();

            if(null == eType)
            {
                stError = Strings.InvalidTriggerLevel;
            }
            else if (string.IsNullOrEmpty(stLevel))
            {
                // For example, an empty level on a BOOL trigger gives no error, while an empty
                // level on an INT trigger asks for a level.
                stError = !IsBool(eType.Class) ? Strings.ExpectedTriggerLevelForAnalogTrigger : "";
            }
            else
            {
                try
                {
                    // The converted text is used only for this check. The packet keeps exactly
                    // what the user typed.
                    stLevel = HandleDateTimeLevel(eType.Class, stLevel);

                    if (!APEnvironment.DeviceTraceMgr.IsTriggerLevelValid(stLevel, eType.Class, _gdApplication))
                    {
                        stError = Strings.InvalidTriggerLevel;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Raised by DateTimeOffset.FromUnixTimeSeconds for seconds outside the years
                    // 0001 to 9999, and reported as an invalid level.
                    stError = Strings.InvalidTriggerLevel;
                }
            }

            _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, stError);
        }

        /// <summary>
        /// Turns a plain number typed for a time or date trigger into an IEC literal. Text that
        /// does not parse as a number is returned unchanged, so literals typed directly pass
        /// through.
        /// </summary>
        private string HandleDateTimeLevel(TypeClass typeClass, string stLevel)
        {
            switch(typeClass)
            {
                case TypeClass.Time: 
                    int iTimeMillis;
                    if (!Int32.TryParse(stLevel, out iTimeMillis))
                        return stLevel;
                    TimeSpan time = TimeSpan.FromMilliseconds(iTimeMillis);
                    // Every component is written, zeros included. For example, 90061001 ms gives
                    // "T#1d1h1m1s1ms" and 5000 gives "T#0d0h0m5s0ms".
                    return string.Format("T#{0}d{1}h{2}m{3}s{4}ms", time.Days, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
                case TypeClass.Date:
                    long lDateSeconds;
                    if (!long.TryParse(stLevel, out lDateSeconds))
                        return stLevel;
                    // Seconds count from 1970-01-01 UTC, so 86400 gives "DATE#1970-01-02".
                    DateTimeOffset date = DateTimeOffset.FromUnixTimeSeconds(lDateSeconds);
                    return string.Format("DATE#{0}", date.ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture));
                case TypeClass.Date_And_Time:
                    long lDateTimeSeconds;
                    if (!long.TryParse(stLevel, out lDateTimeSeconds))
                        return stLevel;
                    // For example, 3661 gives "DATE_AND_TIME#1970-01-01-01:01:01".
                    DateTimeOffset dateTime = DateTimeOffset.FromUnixTimeSeconds(lDateTimeSeconds);
                    return string.Format("DATE_AND_TIME#{0}", dateTime.ToString("yyyy-MM-dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                case TypeClass.Time_Of_Day:
                    int iTimeOfDayMillis;
                    if (!Int32.TryParse(stLevel, out iTimeOfDayMillis))
                        return stLevel;
                    TimeSpan timeOfDay = TimeSpan.FromMilliseconds(iTimeOfDayMillis);
                    // Fields are not zero-padded, and days and milliseconds are dropped. For
                    // example, 3723000 ms gives "TIME_OF_DAY#1:2:3".
                    return string.Format("TIME_OF_DAY#{0}:{1}:{2}", timeOfDay.Hours, timeOfDay.Minutes, timeOfDay.Seconds);
            }

            // Every other type class keeps its text as typed.
            return stLevel;
        }

        /// <summary>
        /// Validates the record condition as a chain in which the first failing step sets the error
        /// and stops the later steps: resolvable expression, known type, no pointer dereference
        /// anywhere, boolean type. An empty condition means no condition and is valid.
        /// </summary>
        private bool CheckCondition()
        {
            string stError = string.Empty;
            bool bValid = true;

            string stCondition = _traceMgrPacketWorkingCopy.Condition;
            if (string.IsNullOrEmpty(stCondition))
            {
                _recordSettingsControlModelListener.ShowError(EditorPosition.RecordCondition, string.Empty);
                return true;
            }

            IType type = null;
            bool bIEC61131_3ID = false;
            if (bValid)
            {
                if (!IsTraceVariable(stCondition, out type, out stError, out bIEC61131_3ID))
                {
                    // When the out flag is false, IsTraceVariable's message is replaced by the
                    // generic unknown-condition text. When it is true, that message is kept.
                    if (!bIEC61131_3ID)
                        stError = Strings.UnknownCondition;
                    bValid = false;
                }
            }
            if (bValid)
            {
                if (null == type)
                {
                    stError = Strings.UnknownCondition;
                    bValid = false;
                }
            }

            if (bValid)
            {
                // Unlike the trigger, which uses IsPointerDeref, the whole condition expression is
                // searched for any dereference.
                if (APEnvironment.TypeHelper.ContainsPointerDeref(stCondition))
                {
                    stError = Strings.RecordConditionContainsPointerDeRef;
                    bValid = false;
                }
            }

            if (bValid)
            {
                // For example, an INT expression fails here and its type name is inserted into the
                // message.
                if (!IsBool(type.Class))
                {
                    stError = string.Format(Strings.RecordConditionInvalidType_1, type.ToString());
                    bValid = false;
                }
            }

            _recordSettingsControlModelListener.ShowError(EditorPosition.RecordCondition, stError);

            return bValid;
        }

        /// <summary>
        /// BOOL, BIT and bit-address classes count as boolean. They make the trigger level
        /// unnecessary and are the only types allowed as a condition.
        /// </summary>
        public static bool IsBool(TypeClass tc)
        {

            return TypeClass.Bool == tc || TypeClass.Bit == tc || TypeClass.BitAdr == tc;
        }

        #endregion
        
        #region Get

        /// <summary>
        /// Looks up the cycle time of the packet's task among the current tasks. A null result
        /// makes UpdateBufferDuration show nothing.
        /// </summary>
        internal ulong? GetTaskCycleMicros()
        {
            return Utils.GetTaskCycleTimeMicros(_traceMgrPacketWorkingCopy.TaskName, GetAllTasks(), _iProjectHandle, _gdApplication);
        }

        /// <summary>
        /// Shows the recorded time after the trigger. It stays empty unless the task cycle is known
        /// and the post-trigger text parsed.
        /// </summary>
        private void UpdateBufferDuration()
        {
            ulong? ulTaskCycleMicros = GetTaskCycleMicros();

            string stBufferDuration = string.Empty;
            if (ulTaskCycleMicros != null && _bPostTriggerSamplesSyntaxOk)
            {
                // A divisor of 0 is replaced by 1 in the packet itself before the computation, so
                // the stored value changes here.
                if (0 == _traceMgrPacketWorkingCopy.EveryNCycles)
                    _traceMgrPacketWorkingCopy.EveryNCycles = 1;

                // Microseconds are turned into milliseconds. For example, a result of 500000 µs is
                // shown as 500 ms.
                double dT = ((ITraceConfigurationUtilities)APEnvironment.TraceConfigurationUtilities).BufferDurationMicros(
                    _traceMgrPacketWorkingCopy.PostTriggerSamples, _traceMgrPacketWorkingCopy.EveryNCycles, ulTaskCycleMicros.Value) / 1000.0;
                stBufferDuration = MillisToStr(dT);
            }
            _recordSettingsControlModelListener.ShowBufferDuration(stBufferDuration);
        }

        /// <summary>
        /// Returns the parameter's type for a parameter signal, otherwise the expression type for
        /// the application. Null when the text cannot be resolved.
        /// </summary>
        private IType GetTriggerType()
        {
            if (ESignal.Parameter == _eTriggerSignal)
            {
                return APEnvironment.ParamHelper.GetParamType(_traceMgrPacketWorkingCopy.TriggerVariable);
            }

            IIECExprInfo eIECExprInfo = APEnvironment.TypeHelper.GetIECExprInfo(_traceMgrPacketWorkingCopy.TriggerVariable, _gdApplication);

            if (null == eIECExprInfo)
                return null;

            return eIECExprInfo.Type;
        }

        /// <summary>
        /// Only the boolean result is used, and the out message is discarded.
        /// </summary>
        private bool IsPointerDeref(string stExp)
        {
            string stException = null;
            return APEnvironment.TypeHelper.IsPointerDeref(stExp, out stException);
        }

        #endregion Get


        #region Model => View callbacks

        /// <summary>
        /// Applies the trigger checkbox. Enabling enables the four trigger fields and validates
        /// again. Disabling turns the trigger off by setting NoEdge, which Initialize reads as
        /// disabled.
        /// </summary>
        public void TriggerEnabledChanged(bool bEnabled)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerVariable, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerEdge, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.PostTrigger, bEnabled);
            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, bEnabled);

            if(bEnabled)
            {
                // NoEdge means no trigger, so an enabled trigger needs a real edge and defaults to
                // rising.
                if(TriggerEdge.NoEdge == _traceMgrPacketWorkingCopy.TriggerEdge)
                    _traceMgrPacketWorkingCopy.TriggerEdge = TriggerEdge.RisingEdge;
                _recordSettingsControlModelListener.ShowTriggerEdge(_traceMgrPacketWorkingCopy.TriggerEdge);

                _recordSettingsControlModelListener.ShowPostTrigger(_traceMgrPacketWorkingCopy.PostTriggerSamples);
                _recordSettingsControlModelListener.ShowTriggerLevel(_traceMgrPacketWorkingCopy.TriggerLevel);

                // Runs the full variable, type and level check again for the stored trigger.
                TriggerVariableChanged(_traceMgrPacketWorkingCopy.TriggerVariable);
            }
            else
            {
                // Only the edge and variable are reset in the packet. The post-trigger count and
                // level are shown as 0 and empty without being changed in the packet.
                _traceMgrPacketWorkingCopy.TriggerEdge = TriggerEdge.NoEdge;
                _traceMgrPacketWorkingCopy.TriggerVariable = string.Empty;
                _recordSettingsControlModelListener.ShowTriggerVariable(string.Empty);
                _recordSettingsControlModelListener.ShowTriggerEdge(TriggerEdge.NoEdge);
                _recordSettingsControlModelListener.ShowPostTrigger(0);
                _recordSettingsControlModelListener.ShowTriggerLevel(string.Empty);

                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerVariable, string.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerEdge, string.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.PostTrigger, string.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, string.Empty);
            }
        }

        /// <summary>
        /// Changing between variable and parameter clears the trigger, because a name is resolved
        /// differently for each kind. For a parameter the empty text then shows the empty-parameter
        /// error.
        /// </summary>
        public void TriggerSignalChanged(ESignal eTriggerSignal)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _eTriggerSignal = eTriggerSignal;
            _recordSettingsControlModelListener.ShowTriggerVariable(string.Empty);
            TriggerVariableChanged(string.Empty);            
        }

        /// <summary>
        /// Stores the trigger, shows it, checks it and updates the level field. The level is
        /// disabled and cleared for boolean triggers. It stays enabled and is checked when the type
        /// is unknown, which shows an invalid-level error.
        /// </summary>
        public void TriggerVariableChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();

            bool isParamLoc = false;

            if(!string.IsNullOrEmpty(stVariable ))
            {
                if (ESignal.Parameter == _eTriggerSignal) 
                {
                    // A display path typed for a parameter is turned into its parameter location.
                    // If no location is found, the text is kept as typed.
                    string paramLoc = APEnvironment.ParamHelper.FindParamLocByDisplayPath(_iProjectHandle, _gdApplication, stVariable);
                    if (!string.IsNullOrEmpty(paramLoc))
                            stVariable = paramLoc;

                }
                // Checked for both signal kinds, so a parameter location stored under a variable
                // signal is also shown by its visible name.
                isParamLoc = APEnvironment.ParamHelper.IsParamLoc(stVariable);
            }

            // The packet stores the location, while the view receives the visible name.
            _traceMgrPacketWorkingCopy.TriggerVariable = stVariable;
            if (isParamLoc)
                stVariable = APEnvironment.ParamHelper.VisibleName(stVariable, false);
            
            _recordSettingsControlModelListener.ShowTriggerVariable(stVariable);

            CheckTriggerVar();

            bool bTriggerLevelEnabled = true;
            IType type = GetTriggerType();
            if (null != type)
                bTriggerLevelEnabled = !IsBool(type.Class);

            _recordSettingsControlModelListener.SetEnabled(EditorPosition.TriggerLevel, bTriggerLevelEnabled);
            if (bTriggerLevelEnabled)
                CheckTriggerLevel();
            else
            {
                _traceMgrPacketWorkingCopy.TriggerLevel = string.Empty;
                _recordSettingsControlModelListener.ShowTriggerLevel(string.Empty);
                _recordSettingsControlModelListener.ShowError(EditorPosition.TriggerLevel, string.Empty);
            }
        }

        /// <summary>
        /// Stores the raw level text. Only validation uses the converted date and time form.
        /// </summary>
        public void TriggerLevelChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy.TriggerLevel = stVariable;
            _recordSettingsControlModelListener.ShowTriggerLevel(stVariable);
            CheckTriggerLevel();
            
        }

        /// <summary>
        /// Stores, shows and checks the condition, then sets COND_AQUISITION exactly when the text
        /// is non-empty. The flag does not depend on whether CheckCondition accepted it.
        /// </summary>
        public void RecordConditionChanged(string stVariable)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy.Condition = stVariable;
            _recordSettingsControlModelListener.ShowRecordCondition(stVariable);
            CheckCondition();

            PacketFlags packetFlags = _traceMgrPacketWorkingCopy.PacketFlags;
            if(string.IsNullOrEmpty(stVariable))
            {
                packetFlags &= ~PacketFlags.COND_AQUISITION;
            }
            else
            {
                packetFlags |= PacketFlags.COND_AQUISITION;
            }
            _traceMgrPacketWorkingCopy.PacketFlags = packetFlags;
        }

        #endregion

        #region View => Model callbacks

        /// <summary>
        /// Remembers which field is about to be completed so IntellisenseCategories returns that
        /// field's list.
        /// </summary>
        public void BeforeVariableSelection(EKindOfVariable eKindOfVariable)
        {
            _eKindOfVariableForInputAssistant = eKindOfVariable;
        }

        /// <summary>
        /// Opens the assistant for the given field with pointer permission set to match. A null or
        /// empty result, such as a cancel, leaves the packet and view unchanged.
        /// </summary>
        public virtual void LauchInputAssistant(IWin32Window owner, EKindOfVariable eKindOfVariable)
        {
            _eKindOfVariableForInputAssistant = eKindOfVariable;

            string stVariable = null;
            switch(eKindOfVariable)
            {
                case EKindOfVariable.TriggerVariable:
                    AllowPointers = _bAllowPointerForTriggerVariable;
                    stVariable = LauchInputAssistant(owner, _inputAssistantCategoriesTriggerVariable);
                    if (!string.IsNullOrEmpty(stVariable))
                    {
                        // The trigger assistant offers both variables and parameters, so the
                        // signal kind is derived from the chosen text. It must be set before
                        // TriggerVariableChanged, which branches on it.
                        _eTriggerSignal = DetermineSignal(stVariable);
                        _recordSettingsControlModelListener.ShowTriggerSignal(_eTriggerSignal);
                        TriggerVariableChanged(stVariable);
                    }
                    break;
                case EKindOfVariable.RecordCondition:
                    AllowPointers = _bAllowPointerForConditionVariable;
                    stVariable = LauchInputAssistant(owner, _inputAssistantCategoriesRecordCondition);
                    if (!string.IsNullOrEmpty(stVariable))
                        RecordConditionChanged(stVariable);
                    break;
                default:
                    break;
            }
        }
     
        /// <summary>
        /// Both dialog variants edit the working copy directly. On OK the dialog state is stored
        /// under the fixed GUID shared by both variants, and the buffer duration is computed again.
        /// </summary>
        public void OpenAdvancedSettingsDialog(IWin32Window owner)
        {
            Form dialog = null;
            try
            {
                if ((ETraceMgrPacketConsumer.Trend == _eConsumer))
                    dialog = new PELTELOR.ElreVia.VisualElem.Trend.Advanced.AdvancedSettingsDialog(GetTaskCycleMicros(), _traceMgrPacketWorkingCopy);
                else
                    dialog = new PELTELOR.ElreVia.VisualElem.Trace.Advanced.AdvancedSettingsDialog(GetTaskCycleMicros(), _traceMgrPacketWorkingCopy);

                Guid guid = new Guid("{4A3FB68B-D8B0-4B91-B1C6-F671D7EB721D}");
                DialogHelper.RestoreStateWithPosition(dialog, guid);
                if (DialogResult.OK == dialog.ShowDialog(owner))
                {
                    DialogHelper.StoreState(dialog, guid);
                    UpdateBufferDuration();
                    RetrieveModifiableObjectOfOwningEditor();
                }
            }
            finally
            {
                // dialog is still null if a constructor threw, so only a created dialog is
                // disposed.
                if (null != dialog)
                    dialog.Dispose();
            }
        }
        
        /// <summary>
        /// The appearance dialog edits the working copy itself and stores its own position. OK only
        /// needs the owning editor's modifiable object.
        /// </summary>
        public void OpenAppearanceDialog(IWin32Window owner)
        {
            using (AppearanceSettingsDialog dialog =
                new AppearanceSettingsDialog(_traceMgrPacketWorkingCopy, GetTaskCycleMicros(), _iProjectHandle, _gdVisualization, _eConsumer))
            {
                if (DialogResult.OK == dialog.ShowDialogAndStorePosition(owner))
                {
                    RetrieveModifiableObjectOfOwningEditor();
                }
            }

        }

        /// <summary>
        /// The copy dialog writes the chosen trace's settings into the working copy. Initialize
        /// then shows and validates everything again before subscribers learn of the copy.
        /// </summary>
        public void CopyFromTrace(IWin32Window owner)
        {
            using (CopyFromTraceDialog dialog = new CopyFromTraceDialog(_iProjectHandle, _traceMgrPacketWorkingCopy))
            {
                Guid guid = new Guid("{AC349E24-FF63-4F2B-A2A0-2465A1905B65}");
                DialogHelper.RestoreStateWithPosition(dialog, guid);
                if (DialogResult.OK == dialog.ShowDialog(owner))
                {
                    DialogHelper.StoreState(dialog, guid);
                    Initialize(_traceMgrPacketWorkingCopy);
                    // The event has no subscribers until one attaches, so it is checked for null
                    // first.
                    if (null != ConfigurationCopied)
                        ConfigurationCopied(this, new EventArgs());
                }
            }
        }
        public void OpenTrendStorageDialog(IWin32Window owner)
        {
            if (null != _trendStorageConfigurator)
                _trendStorageConfigurator.OpenTrendStorageDialog(owner);
        }
        /// <summary>
        /// Sets or clears only HAS_AUTOSTART and keeps every other packet flag.
        /// </summary>
        public void AutostartOptionChanged(bool bAutostart)
        {
            RetrieveModifiableObjectOfOwningEditor();
            PacketFlags packetFlags = _traceMgrPacketWorkingCopy.PacketFlags;

            if (bAutostart)
                packetFlags |= PacketFlags.HAS_AUTOSTART;
            else
                packetFlags &= ~PacketFlags.HAS_AUTOSTART;

            _traceMgrPacketWorkingCopy.PacketFlags = packetFlags;
        }

        public void CommentChanged(string stComment)
        {
            // Nothing to check
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy.Comment = stComment;
        }

        /// <summary>
        /// No check is made. NoEdge coming from the view would be read as a disabled trigger by
        /// Initialize.
        /// </summary>
        public void TriggerEdgeChanged(TriggerEdge eTriggerEdge)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy.TriggerEdge = eTriggerEdge;
        }

        /// <summary>
        /// Switches the time unit flags and scales the time axis to match. For example, an axis of
        /// 0 to 10 with range 10 in milliseconds becomes 0 to 10000 with range 10000 in
        /// microseconds. Any other enum value leaves both flags cleared and the axis unscaled.
        /// </summary>
        public void ResolutionChanged(Resolution eResolution)
        {
            RetrieveModifiableObjectOfOwningEditor();
            PacketFlags packetFlags = _traceMgrPacketWorkingCopy.PacketFlags;
            // Both unit bits are cleared first so that at most one of them is set afterwards.
            packetFlags &= ~PacketFlags.MILLIS;
            packetFlags &= ~PacketFlags.MICROS;

            IAxisSettings timerAxis = _traceMgrPacketWorkingCopy.Appearance.TimeAxis;
            // The range is read before any change so both branches scale the original value.
            double dRange = timerAxis.Range;

            switch(eResolution)
            {
                case Resolution.MilliSeconds:
                    packetFlags |= PacketFlags.MILLIS;
                    timerAxis.MinVal /= 1000;
                    timerAxis.MaxVal /= 1000;
                    timerAxis.Range = dRange / 1000;
                    break;
                case Resolution.MicroSeconds:
                    packetFlags |= PacketFlags.MICROS;
                    timerAxis.MinVal *= 1000;
                    timerAxis.MaxVal *= 1000;
                    timerAxis.Range = dRange * 1000;
                    break;
            }

            _traceMgrPacketWorkingCopy.PacketFlags = packetFlags;
        }

        /// <summary>
        /// Stores the chosen task by name and clears the task error. The duration and buffer size
        /// depend on the task's cycle time.
        /// </summary>
        public void TaskChanged(ITaskWrapper task)
        {
            RetrieveModifiableObjectOfOwningEditor();
            _traceMgrPacketWorkingCopy.TaskName = task.Name;
            _recordSettingsControlModelListener.ShowError(EditorPosition.Task, string.Empty);

            UpdateBufferDuration();
            // UpdateBufferDuration runs first and may have replaced an EveryNCycles of 0 by 1
            // before it is passed on here.
            Utils.CalculateBufferSize(Utils.GetTimeAxisRange(_traceMgrPacketWorkingCopy.Appearance.TimeAxis, Utils.IsResolutionMicroseconds(_traceMgrPacketWorkingCopy)), GetTaskCycleMicros(), _traceMgrPacketWorkingCopy.EveryNCycles, _traceMgrPacketWorkingCopy);
        }


        /// <summary>
        /// On a parse failure the packet keeps its previous count, an error is shown and the
        /// duration display is emptied. For example, "abc" leaves the old value stored.
        /// </summary>
        public void PostTriggerChanged(string stValue)
        {
            RetrieveModifiableObjectOfOwningEditor();
            uint posttriggervalue = 0;
            _bPostTriggerSamplesSyntaxOk = Utils.ParseUInt(stValue, out posttriggervalue);
            string stError = string.Empty;
            if (_bPostTriggerSamplesSyntaxOk)
            {
                _traceMgrPacketWorkingCopy.PostTriggerSamples = posttriggervalue;
            }
            else
                stError = Strings.InvalidPostTriggerSyntax;

            _recordSettingsControlModelListener.ShowError(EditorPosition.PostTrigger, stError);
            
            UpdateBufferDuration();
        }

        #endregion View => Model callbacks

        #region Initialisation

        /// <summary>
        /// Takes the packet and shows and validates every field. The signal kind must be derived
        /// before TriggerVariableChanged, which depends on it. Several callbacks run here as well,
        /// so opening the editor can normalize the packet, for example its condition flag and a
        /// zero divisor.
        /// </summary>
        internal void Initialize(ITraceMgrPacket traceMgrPacketWorkingCopy)
        {
            _traceMgrPacketWorkingCopy = traceMgrPacketWorkingCopy;

            _recordSettingsControlModelListener.InitializeTriggerVariableSelection(_inputAssistantCategoriesTriggerVariable, new IECTextEditor.IntelliSenseItemsCallback(IntelliSenseItemsCallback));
            _recordSettingsControlModelListener.InitializeRecordConditionSelection(_inputAssistantCategoriesRecordCondition, new IECTextEditor.IntelliSenseItemsCallback(IntelliSenseItemsCallback));
            
            _eTriggerSignal = DetermineSignal(_traceMgrPacketWorkingCopy.TriggerVariable);
            _recordSettingsControlModelListener.ShowSignal(_eTriggerSignal);
            _recordSettingsControlModelListener.ShowTriggerVariable(_traceMgrPacketWorkingCopy.TriggerVariable);
            TriggerVariableChanged(_traceMgrPacketWorkingCopy.TriggerVariable);

            _recordSettingsControlModelListener.ShowTriggerLevel(_traceMgrPacketWorkingCopy.TriggerLevel);
            CheckTriggerLevel();
            _recordSettingsControlModelListener.ShowRecordCondition(_traceMgrPacketWorkingCopy.Condition);
            // Also brings COND_AQUISITION back in line with the stored condition text.
            RecordConditionChanged(_traceMgrPacketWorkingCopy.Condition);

            PacketFlags packetFlags = _traceMgrPacketWorkingCopy.PacketFlags;

            bool bAutostart = (packetFlags & PacketFlags.HAS_AUTOSTART) != 0;
            _recordSettingsControlModelListener.ShowAutostartOption(bAutostart);

            _recordSettingsControlModelListener.ShowComment(_traceMgrPacketWorkingCopy.Comment);

            if (TriggerEdge.NoEdge == _traceMgrPacketWorkingCopy.TriggerEdge)
            {
                _recordSettingsControlModelListener.ShowTriggerEnabled(false);
            }
            else
            {
                _recordSettingsControlModelListener.ShowTriggerEnabled(true);
                _recordSettingsControlModelListener.ShowTriggerEdge(_traceMgrPacketWorkingCopy.TriggerEdge);
            }

            // Milliseconds is the default when neither unit flag is set, and MILLIS wins when both
            // are set.
            Resolution eResolution = Resolution.MilliSeconds;
            if ((packetFlags & PacketFlags.MILLIS) != 0)
                eResolution = Resolution.MilliSeconds;
            else if ((packetFlags & PacketFlags.MICROS) != 0)
                eResolution = Resolution.MicroSeconds;
            _recordSettingsControlModelListener.ShowResolution(eResolution);
            
            _recordSettingsControlModelListener.ShowPostTrigger(_traceMgrPacketWorkingCopy.PostTriggerSamples);
            // The stored count is taken as valid because it was not entered as text.
            _bPostTriggerSamplesSyntaxOk = true;

            // May be null when the project no longer exists, which is reported as no task defined.
            ITaskWrapper[] allTasks = GetAllTasks();
            ITaskWrapper task = Utils.FindTaskByName(_traceMgrPacketWorkingCopy.TaskName, allTasks);
            string stError = string.Empty;
            if (null == task)
            {
                if (null == allTasks || 0 == allTasks.Length)
                {
                    stError = Strings.NoTaskDefined;
                }
                else if(string.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                {
                    stError = Strings.TaskNotDefined;
                }
                else
                {
                    stError = string.Format(Strings.TaskNotFound_1, _traceMgrPacketWorkingCopy.TaskName);
                }
            }
            else
            {
                _recordSettingsControlModelListener.ShowTask(task);
            }
            _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stError);

            UpdateBufferDuration();

            // The trigger counts as enabled exactly when an edge is stored. TriggerEnabledChanged
            // then applies the field enable states and, when enabled, validates the trigger again.
            bool bTriggered = TriggerEdge.NoEdge != _traceMgrPacketWorkingCopy.TriggerEdge;
            if (ETraceMgrPacketConsumer.Trace == _eConsumer)
                _recordSettingsControlModelListener.SetVisible(EditorPosition.TrendStorage, false);
            _recordSettingsControlModelListener.ShowTriggerEnabled(bTriggered);
            TriggerEnabledChanged(bTriggered);
        }

        /// <summary>
        /// Returns the cached tasks, rebuilding them from the project or from the remote data
        /// source when the cache is null or any wrapper is invalid. Each rebuild also pushes the
        /// list and the selected task's state to the view.
        /// </summary>
        internal ITaskWrapper[] GetAllTasks()
        {
            bool bRefresh = null == _allTasks;
            if (!bRefresh)
            {
                for (int i = 0; i < _allTasks.Length && !bRefresh; i++)
                    bRefresh = !_allTasks[i].Valid;
            }

            if (bRefresh)
            {
                IObjectManager8 objectManager8 = APEnvironment.ObjectMgr as IObjectManager8;

                // Returns null without caching when the object manager reports the project gone.
                // Managers that are not IObjectManager8 skip this test.
                if ((null != objectManager8) && (!objectManager8.ExistsProject(_iProjectHandle)))
                {
                    return null;
                }

                // With a data source the tasks come from the remote application, otherwise from
                // the project's application.
                if (null == _dataSource)
                    _allTasks = Utils.DetermineAllTasksOfApplication(_iProjectHandle, _gdApplication);
                else
                    _allTasks = Utils.DetermineAllTasksOfRemoteApplication(_dataSource);
                _recordSettingsControlModelListener.ShowTasks(_allTasks);

                if (null != _traceMgrPacketWorkingCopy && !string.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                {
                    // The selected task is looked up again in the new list, and an error is shown
                    // only when it is missing.
                    ITaskWrapper task = Utils.FindTaskByName(_traceMgrPacketWorkingCopy.TaskName, _allTasks);
                    string stError = string.Empty;
                    if (null == task)
                    {
                        if (0 == _allTasks.Length)
                        {
                            stError = Strings.NoTaskDefined;
                        }
                        else if(string.IsNullOrEmpty(_traceMgrPacketWorkingCopy.TaskName))
                        {
                            stError = Strings.TaskNotDefined;
                        }                        
                        else
                        {
                            stError = string.Format(Strings.TaskNotFound_1, _traceMgrPacketWorkingCopy.TaskName);
                        }
                        _recordSettingsControlModelListener.ShowError(EditorPosition.Task, stError);
                    }
                    else
                    {
                        _recordSettingsControlModelListener.ShowTask(task);
                    }
                }
            }
            return _allTasks;
        }

        /// <summary>
        /// Forwards to the trace utilities' formatting of a millisecond value.
        /// </summary>
        static private string MillisToStr(double dTMillis)
        {
            return Utils.MillisToStr(dTMillis);
        }

        #endregion Initialisation

        /// <summary>
        /// Picks the IntelliSense list for the field last noted. For the trigger it offers only
        /// parameters or only variables, matching the signal kind. Any other field gets an empty
        /// array.
        /// </summary>
        protected override IInputAssistantCategory[] IntellisenseCategories
        {
            get
            {
                IInputAssistantCategory[] categories = null;
                switch (_eKindOfVariableForInputAssistant)
                {
                    case EKindOfVariable.TriggerVariable:
                        if (ESignal.Parameter == _eTriggerSignal)
                        {
                            categories = _intellisenseCategoriesTriggerParameters;
                        }
                        else
                        {
                            categories = _intellisenseCategoriesTriggerVariable;
                        }
                        break;
                    case EKindOfVariable.RecordCondition:
                        categories = _inputAssistantCategoriesRecordCondition;
                        break;
                    default:
                        categories = new IInputAssistantCategory[0];
                        break;
                }
                return categories;
            }
        }

        #region helperfunctions


        /// <summary>
        /// Drops the cache and rebuilds it when the added object is a task. This is skipped with a
        /// data source, whose tasks do not come from the project.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(TaskConfig.ITaskObject).IsAssignableFrom(metaObject.ObjectType) && null == _dataSource)
            {
                _allTasks = null;
                GetAllTasks();
            }
        }

        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // The removed object's runtime type is checked directly through the event's meta
            // object, without a stub lookup.
            if (typeof(TaskConfig.ITaskObject).IsAssignableFrom(e.MetaObject.Object.GetType()) && null == _dataSource)
            {
                _allTasks = null;
                GetAllTasks();
            }
        }

        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Any change to a task object, with no data source, rebuilds the cached task list.
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(TaskConfig.ITaskObject).IsAssignableFrom(metaObject.ObjectType) && null == _dataSource)
            {
                _allTasks = null;
                GetAllTasks();
            }
        }

        /// <summary>
        /// Called once from the constructor, and the destructor removes the same three handlers.
        /// </summary>
        private void AttachToSystemInstances()
        {
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
        }
        #endregion helperfunctions

        /// <summary>
        /// Created once for the type. If the language model manager is not ILanguageModelManager21,
        /// the cast fails when the class is first used and surfaces as a
        /// TypeInitializationException.
        /// </summary>
        private static readonly IConverterFromIEC s_converterFromIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
    }
    #endregion RecordeSettingsControlController

}
