/*
 * Copies a trace object's recorded configuration into a trace manager packet, either for the copy
 * dialog or, through Convert, into a new packet. In the dialog, Initialize lists the project's
 * traces on the listener and preselects the first one; when there are none, it disables OK and
 * shows an error. TraceChanged stores the user's choice, and ExecuteCopy writes it into the packet
 * given to the constructor. The private ExecuteCopy copies trigger, task, flags, buffer and
 * variable settings and the first diagram's appearance. It then recalculates the buffer size from
 * the time axis range and task cycle time when the trace has an owning application object.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    /// <summary>
    /// Controller which implements the behaviour of trace copy from other instance.
    /// </summary>
    [TypeGuid("{7C8294A7-ADFB-47C3-A567-E5D2D1CDE595}")]
    public sealed class CopyFromTraceDialogController : ICopyFromTraceDialogViewListener, ITraceObjectConverter
    {
        #region Fields

        /// <summary>
        /// Set only by the internal constructor; Initialize uses it, so an instance made with the
        /// parameterless constructor is suited to Convert alone.
        /// </summary>
        private ICopyFromTraceDialogModelListener _copyFromTraceDialogModelListener;

        /// <summary>The trace manager component data.</summary>
        private ITraceMgrPacket _traceMgrPacket;

        /// <summary>Source trace we want to copy.</summary>
        private ITraceObject _selectedTrace;
        #endregion Fields


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyFromTraceDialogController"/> class. 
        /// </summary>
        public CopyFromTraceDialogController() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyFromTraceDialogController"/> class.
        /// With this constructor test-purposes can be accomplished! 
        /// </summary>
        /// <param name="copyFromTraceDialogModelListener">The copy from trace dialog model listener.</param>
        /// <param name="traceMgrPacket">The trace config properties.</param>
        internal CopyFromTraceDialogController(ICopyFromTraceDialogModelListener copyFromTraceDialogModelListener, ITraceMgrPacket traceMgrPacket) 
        {
            _copyFromTraceDialogModelListener = copyFromTraceDialogModelListener;
            _traceMgrPacket = traceMgrPacket;
        }
        #endregion Constructors


        #region Initialize
        /// <summary>
        /// Initializes the specified n project handle.
        /// </summary>
        /// <param name="nProjectHandle">The n project handle.</param>
        public void Initialize(int nProjectHandle)
        {
            // The collection is indexed below, and its first element becomes the default
            // selection.
            var existingTraceObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ITraceObject));
            // The list is filled before ShowTrace so that the dialog can find the preselected
            // trace among its items.
            _copyFromTraceDialogModelListener.ShowAvailableTraces(existingTraceObjects);

            // With no trace objects there is nothing to copy, so OK is disabled and _selectedTrace
            // stays null.
            if (0 == existingTraceObjects.Count)
            {
                _copyFromTraceDialogModelListener.SetEnabled(EditorPosition.Ok, false);
                _copyFromTraceDialogModelListener.ShowError(EditorPosition.AvailableTrace, Strings.NoTracesAvailable);
            }
            else
            {   // Show first trace item as default 
                _selectedTrace = existingTraceObjects[0] as ITraceObject;
                _copyFromTraceDialogModelListener.ShowTrace(_selectedTrace);                
            }
        }

        /// <summary>
        /// Trace changed within selection from CopyFromTraceDialog.
        /// </summary>
        /// <param name="trace">Selected trace.</param>
        public void TraceChanged(ITraceObject trace)
        {
            // Can be null when the selected item's Tag is not a trace; the public ExecuteCopy then
            // copies nothing.
            _selectedTrace = trace;
        }

        /// <summary>
        /// Executes copying of configuration from given trace object to trace manager packet.
        /// </summary>
        public void ExecuteCopy()
        {
            // Only sources implementing ITraceObject6 are copied; for any other selection the
            // packet is left untouched.
            ITraceObject6 traceObject = _selectedTrace as ITraceObject6;
            if (null != traceObject)
            {
                ExecuteCopy(traceObject, _traceMgrPacket);
            }
        }

        /// <summary>
        /// Executes copying of configuration from given trace object to trace manager packet.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        private void ExecuteCopy(ITraceObject6 source, ITraceMgrPacket target)
        {
            ITraceRecord record = source.Record;

            target.TriggerVariable = record.stTriggerVariable;
            // The record's edge value is cast straight to TriggerEdge, so both must use the same
            // numbering.
            target.TriggerEdge = (TriggerEdge)record.teTriggerEdge;

            // Post-trigger samples are copied only when the record also implements
            // ITraceMgrPacket3; otherwise the target keeps its own value.
            PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3 packetV3 = record as PELTELOR.ElreVia.Core.Online.ITraceMgrPacket3;
            if (packetV3 != null)
            {
                target.PostTriggerSamples = packetV3.uiPostTriggerSamples;
            }
            target.TriggerLevel = record.stTriggerLevel;

            target.TaskName = record.stTaskName;
            // Flags are reset first, so none of the target's earlier flags survive. Exactly one
            // timestamp flag is then set: for example, bMicroSeconds true and bAutostart true give
            // NotInitialised | Timestamp_US | Autostart.
            target.PacketFlags = PacketFlags.NotInitialised;
            if (record.bMicroSeconds)
            {
                target.PacketFlags |= PacketFlags.Timestamp_US;
            }
            else
            {
                target.PacketFlags |= PacketFlags.Timestamp_MS;
            }
            if (record.bAutostart)
            {
                target.PacketFlags |= PacketFlags.Autostart;
            }

            target.Condition = record.stCondition;

            target.BufferEntries = record.uiBufferEntries;
            target.EveryNCycles = record.uiEveryNCycles;

            // BufferPerVariable comes from the trace settings, not the record, and is copied only
            // when they implement ITraceSettings2.
            ITraceSettings2 settings = source.TraceSettings as ITraceSettings2;
            if (settings != null)
            {
                target.BufferPerVariable = settings.uiBufferPerVariable; 
            } 
            
            target.Comment = record.stComment;

            // A null variable array in the record gives an empty array, so target.Variables is
            // never null after the copy.
            PELTELOR.ElreVia.Core.Online.ITraceMgrVariable[] variables = record.Variables;
            Int32 length = 0;
            if (variables != null)
            {
                length = variables.Length;
            }
            ITraceMgrVariable[] localVariables = new ITraceMgrVariable[length];
            if (variables != null)
            {
                for (int i = 0; i < length; i++)
                {
                    // New variable objects are built, so later edits to the packet's variables do
                    // not write through to the source record.
                    localVariables[i] = new TraceMgrVariable();
                    localVariables[i].VariableName = variables[i].stVariableName;
                    localVariables[i].GraphColor = variables[i].nGraphColor;
                    // The graph type is cast from an integer, so both enumerations must share
                    // numeric values.
                    localVariables[i].GraphType = (EGraphType)variables[i].nGraphType;
                    localVariables[i].ActivateMinWarning = variables[i].bActivateMinWarning;
                    localVariables[i].ActivateMaxWarning = variables[i].bActivateMaxWarning;
                    localVariables[i].MinWarningArea = variables[i].fMinWarningArea;
                    localVariables[i].MaxWarningArea = variables[i].fMaxWarningArea;
                    localVariables[i].MinColor = variables[i].nMinColor;
                    localVariables[i].MaxColor = variables[i].nMaxColor;
                }
            }
            target.Variables = localVariables;

            ITraceRecord6 record6 = record as ITraceRecord6;
            // Appearance is copied only from an ITraceRecord6 with at least one diagram; otherwise
            // the target keeps its appearance. The background and Y axis come from the first
            // diagram only.
            if (record6 != null && 0 < record6.Diagrams.Count)
            {
                ITraceDiagram firstDiagram = record6.Diagrams[0];
                target.Appearance.Diagram.BgColor = firstDiagram.Appearance.DiagramSettings.BgColor;

                // The time axis belongs to the record, not to a diagram.
                PELTELOR.ElreVia.TraceObject.IAxisSettings2 axisSettings = record6.TimeAxis;
                target.Appearance.TimeAxis.Mode = ToAxisScaleMode(axisSettings.Mode);
                target.Appearance.TimeAxis.MinVal = axisSettings.MinVal;
                target.Appearance.TimeAxis.MaxVal = axisSettings.MaxVal;
                target.Appearance.TimeAxis.Range = axisSettings.Range;
                target.Appearance.TimeAxis.DrawGrid = axisSettings.DrawGrid;
                target.Appearance.TimeAxis.DrawDescription = axisSettings.DrawDescription;
                target.Appearance.TimeAxis.GridColor = axisSettings.GridColor;
                target.Appearance.TimeAxis.Description = axisSettings.Description;
                target.Appearance.TimeAxis.Font.Name = axisSettings.Font.Name;
                target.Appearance.TimeAxis.Font.Size = axisSettings.Font.Size;
                
                
                PELTELOR.ElreVia.TraceObject.IAxisSettings2 defaultYAxis = firstDiagram.Appearance.YAxisDefault;
                target.Appearance.YAxisCommon.Mode = ToAxisScaleMode(defaultYAxis.Mode);
                target.Appearance.YAxisCommon.MinVal = defaultYAxis.MinVal;
                target.Appearance.YAxisCommon.MaxVal = defaultYAxis.MaxVal;
                target.Appearance.YAxisCommon.Range = defaultYAxis.Range;
                target.Appearance.YAxisCommon.DrawGrid = defaultYAxis.DrawGrid;
                target.Appearance.YAxisCommon.DrawDescription = defaultYAxis.DrawDescription;
                target.Appearance.YAxisCommon.GridColor = defaultYAxis.GridColor;
                target.Appearance.YAxisCommon.Description = defaultYAxis.Description;
                target.Appearance.YAxisCommon.Font.Name = defaultYAxis.Font.Name;
                target.Appearance.YAxisCommon.Font.Size = defaultYAxis.Font.Size;
            }

            // This runs after the appearance and flags are copied, so the range uses the new time
            // axis and the microsecond or millisecond resolution just set.
            ulong ulTimeAxisRange = Utils.GetTimeAxisRange(target.Appearance.TimeAxis, Utils.IsResolutionMicroseconds(target));

            // The buffer size is recalculated only when an owning application object is found for
            // the source; otherwise the copied BufferEntries stay as they are.
            IMetaObjectStub appObjMetaStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(source.MetaObject.ProjectHandle, source.MetaObject.ObjectGuid, typeof(IApplicationObject));
            if (null != appObjMetaStub)
            {
                // Calculate buffer size
                Guid taskGuid = appObjMetaStub.ObjectGuid;
                // The application object's guid, stored as taskGuid, selects whose tasks are
                // searched.
                ITaskWrapper[] tasks = Utils.DetermineAllTasksOfApplication(source.MetaObject.ProjectHandle, taskGuid);
                // The cycle time is looked up by the copied task name and may be null when it
                // cannot be determined; CalculateBufferSize receives it as it is.
                ulong? ulTaskCycleMicros = Utils.GetTaskCycleTimeMicros(target.TaskName, tasks, source.MetaObject.ProjectHandle, taskGuid);
                Utils.CalculateBufferSize(ulTimeAxisRange, ulTaskCycleMicros, target.EveryNCycles, target);
            }            
        }
        /// <summary>The trace object's axis mode as the element's: automatic, fixed range (the plot's offset mode) or
        /// fixed minimum and maximum (manual).</summary>
        private static EAxisScaleMode ToAxisScaleMode(PELTELOR.ElreVia.TraceObject.EAxisScaleMode eMode)
        {
            switch (eMode)
            {
                case PELTELOR.ElreVia.TraceObject.EAxisScaleMode.Automatic: return EAxisScaleMode.Auto;
                case PELTELOR.ElreVia.TraceObject.EAxisScaleMode.FixedSize: return EAxisScaleMode.FixedLength;
                default: return EAxisScaleMode.Fixed;
            }
        }
        #endregion Initialize

        #region ITraceObjectConverter

        /// <summary>
        /// Converts the specified Trace object.
        /// </summary>
        /// <param name="traceObject">The Trace object.</param>
        /// <returns>Converted trace manager packet.</returns>
        public ITraceMgrPacket Convert(ITraceObject6 traceObject)
        {
            // The packet is new, so every value ExecuteCopy does not write keeps its default.
            var traceMgrPacket = TraceMgrPacket.CreateInstance();
            ExecuteCopy(traceObject, traceMgrPacket);
            ITraceMgrVariable[] traceMgrVariables = traceMgrPacket.Variables;
            if (null != traceMgrVariables)
            {
                // Every copied variable gets EGT_SkipGraphAndRecord, replacing the graph type
                // copied from the record.
                foreach (var variable in traceMgrVariables)
                {
                    variable.GraphType = EGraphType.EGT_SkipGraphAndRecord;
                }
            }

            return traceMgrPacket;
        }

        #endregion ITraceObjectConverter
    }
}
