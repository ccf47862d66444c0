/*
 * Wraps one trace object, identified by project handle and GUID, as a script object whose
 * properties read and write the trace's record. Every read fetches the object again through
 * GetReadable. Every write opens a modifiable copy, applies a lambda and commits it, so each
 * property assignment is a separate commit. Whether the trace sits under a device is fixed at
 * construction from the parent's type, and several members refuse device traces. The nested
 * wrappers for the time axis, diagrams and variables receive this object and work through the same
 * handle and GUID.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    using System;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;
    using PELTELOR.ElreVia.ServiceProvider;
    using PELTELOR.ElreVia.TraceObject;

    public sealed class ScriptTraceObject : IScriptTraceObjectMarker
    {
        /// <summary>
        /// open_editor uses this factory GUID both to open a view in the frame and to look up the
        /// editor factory directly.
        /// </summary>
        static readonly Guid TRACE_EDITOR_FACTORY_GUID = Guid.Parse("{591287C5-97F7-4387-8FB8-40F36EFD07CC}");

        internal readonly int projectHandle;
        internal readonly Guid objectGuid;
        private readonly bool isDeviceTrace;

        public bool is_trace_object => true;

        ScriptTraceObject(int projectHandle, Guid objectGuid)
        {
            this.projectHandle = projectHandle;
            this.objectGuid = objectGuid;
            // Looks up this object's stub and then its parent's stub; a parent type that
            // implements IDeviceObject marks this wrapper as a device trace for its whole
            // lifetime.
            var stubThisObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, stubThisObject.ParentObjectGuid);
            this.isDeviceTrace = typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType);
        }

        internal static ScriptTraceObject CreateScriptTraceObject(int projectHandle, Guid objectGuid)
        {
            return new ScriptTraceObject(projectHandle, objectGuid);
        }

        internal ITraceObject8 GetReadable()
        {
            // This is a direct cast, so an object that is not an ITraceObject8 throws
            // InvalidCastException here.
            return (ITraceObject8)APEnvironment.ObjectMgr.GetObjectToRead(this.projectHandle, this.objectGuid).Object;
        }

        /// <summary>
        /// Callers run this guard before any change, so a device trace is never partly modified
        /// before the exception.
        /// </summary>
        internal void CheckApplicationtraceonlyAction()
        {
            if (isDeviceTrace)
            {
                throw new InvalidOperationException("This operation can not be performed on a DeviceTrace.");
            }
        }

        public String task_name
        {
            get { return GetReadable().Record.stTaskName; }
            set
            {
                CheckApplicationtraceonlyAction();
                PerformWithWriteableCopy(to7 => to7.Record.stTaskName = value);
            }
        }

        public String record_name
        {
            get { return GetReadable().Record.stRecordName; }
            set
            {
                CheckApplicationtraceonlyAction();
                PerformWithWriteableCopy(to7 => to7.Record.stRecordName = value);
            }
        }

        public bool trigger_enabled
        {
            // True when the TF_Trigger bit is set; any other trigger flag bits are ignored.
            get { return (GetReadable().Record.tfTriggerFlags & TriggerFlags.TF_Trigger) != 0; }
            set
            {
                PerformWithWriteableCopy(to7 =>
                {
                    // Only TF_Trigger is set or cleared, and the other flag bits keep their
                    // values.
                    if (value)
                    {
                        var record = to7.Record;
                        record.tfTriggerFlags |= TriggerFlags.TF_Trigger;
                    }
                    else
                    {
                        var record = to7.Record;
                        record.tfTriggerFlags &= ~TriggerFlags.TF_Trigger;
                    }
                });
            }
        }

        public String trigger_variable
        {
            get { return GetReadable().Record.stTriggerVariable; }
            set
            {
                // The name is converted to its storage form through a separate read-only copy, not
                // the copy being modified, and the result is then stored.
                PerformWithWriteableCopy(
                    to7 => to7.Record.stTriggerVariable = GetReadable().GetInternalRepresentationForStorage(value));
            }
        }

        public ScriptTriggerEdge trigger_edge
        {
            // Both accessors cast by numeric value, so ScriptTriggerEdge and TriggerEdge must keep
            // matching numbers.
            get { return (ScriptTriggerEdge)GetReadable().Record.teTriggerEdge; }
            set { PerformWithWriteableCopy(to7 => to7.Record.teTriggerEdge = (TriggerEdge)value); }
        }

        public object trigger_level
        {
            get
            {
                string strVal = GetReadable().Record.stTriggerLevel;
                if (String.IsNullOrEmpty(strVal))
                {
                    return null;
                }

                // Parse order matters: "42" becomes a long, "18446744073709551615" is too large
                // for a long and becomes a ulong, and "1.5" becomes a double.
                if (Int64.TryParse(strVal, out Int64 longVal))
                {
                    return longVal;
                }

                if (UInt64.TryParse(strVal, out UInt64 ulongVal))
                {
                    return ulongVal;
                }

                // The invariant culture lets a stored "1.5" read back the same way whatever the
                // machine's culture is; text that fits none of the three parses gives null.
                if (Double.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out Double dblVal))
                {
                    return dblVal;
                }

                return null;
            }
            set
            {
                PerformWithWriteableCopy(to7 =>
                {
                    string valueAsString = null;

                    // Null clears the level by storing an empty string, which the getter reads
                    // back as null.
                    if (value == null)
                    {
                        valueAsString = String.Empty;
                    }
                    else
                    {
                        // Doubles and floats are written in the invariant culture to match the
                        // getter's parse, so 2.5 is stored as "2.5" even where the local decimal
                        // separator is a comma.
                        if (value is double)
                        {
                            valueAsString = ((double)value).ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (value is float)
                            {
                                valueAsString = ((float)value).ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // Any other value must print as a whole number; "abc" or a decimal
                                // throws, which skips Commit and lets Dispose run instead.
                                valueAsString = value.ToString();

                                if (!Int64.TryParse(valueAsString, out _)
                                    && !UInt64.TryParse(valueAsString, out _))
                                {
                                    throw new InvalidOperationException("Invalid trigger level value.");
                                }
                            }
                        }
                    }

                    to7.Record.stTriggerLevel = valueAsString;
                });
            }
        }

        public UInt32 post_trigger_samples
        {
            // Write-only: scripts can set this value but cannot read it back.
            set { PerformWithWriteableCopy(to7 => to7.Record.uiPostTriggerSamples = value); }
        }

        public EResolution resolution
        {
            // This property and record_condition cast the record to ITraceRecord7 and throw
            // InvalidCastException if the record does not implement it.
            get { return ((ITraceRecord7)GetReadable().Record).Resolution; }
            set { PerformWithWriteableCopy(to7 => ((ITraceRecord7)to7.Record).Resolution = value); }
        }

        public string record_condition
        {
            get { return ((ITraceRecord7)GetReadable().Record).RecordCondition; }
            set { PerformWithWriteableCopy(to7 => ((ITraceRecord7)to7.Record).RecordCondition = value); }
        }

        public string comment
        {
            get { return GetReadable().Record.stComment; }
            set { PerformWithWriteableCopy(to7 => to7.Record.stComment = value); }
        }

        public bool auto_start
        {
            get { return GetReadable().Record.bAutostart; }
            set
            {
                PerformWithWriteableCopy(to7 => to7.Record.bAutostart = value);
            }
        }

        public UInt32 every_n_cycles
        {
            get { return GetReadable().Record.uiEveryNCycles; }
            set
            {
                PerformWithWriteableCopy(to7 => to7.Record.uiEveryNCycles = value);
            }
        }

        private void PerformWithWriteableCopy(Action<ITraceObject7> action)
        {
            // The using block disposes the Modifyable even if the action throws, and Commit runs
            // only when the action returns normally.
            using (var converted = new Modifyable<ITraceObject7>(projectHandle, objectGuid))
            {
                action(converted.Object);
                converted.Commit();
            }
        }

        public ScriptAxisSettings time_axis
        {
            // Each access builds a new wrapper, which reads and commits through this trace on
            // every call.
            get { return ScriptAxisSettings.CreateScriptAxisSettings(new AxisSettingWrapper(this)); }
        }

        public ScriptTraceDiagramCollection diagrams
        {
            get
            {
                // Throws for device traces before any collection is built; variable_list does the
                // same.
                CheckApplicationtraceonlyAction();
                return ScriptTraceDiagramCollection.CreateScriptTraceDiagramCollection(this);
            }
        }

        public ScriptTraceVariableList variable_list
        {
            get
            {
                CheckApplicationtraceonlyAction();
                return ScriptTraceVariableList.CreateScriptTraceVariableList(this);
            }
        }

        public ScriptTraceVariable add_trace_variable(String variableName = "", Int64 graphColor = Int64.MaxValue,
            GraphType graphType = GraphType.LINES_POINTS, float maxWarningArea = 0, bool activateMaxWarning = false,
            Int64 maxColor = 0xFFFF0000, float minWarningArea = 0, bool activateMinWarning = false,
            Int64 minColor = 0xFF000000, bool enabled = true)
        {
            // Only application traces can gain variables, and this check runs before anything is
            // created.
            CheckApplicationtraceonlyAction();

            var traceVariable = APEnvironment.CreateTraceVariable();

            // generate a default color
            if (graphColor == Int64.MaxValue)
            {
                traceVariable.nGraphColor = APEnvironment.TraceVariableColorPalette.GetRandomColor();
            }
            else
            {
                traceVariable.nGraphColor = ColorUtilities.BigIntToIntArgb(graphColor);
            }

            traceVariable.nGraphType = (int)graphType;
            traceVariable.fMaxWarningArea = maxWarningArea;
            traceVariable.bActivateMaxWarning = activateMaxWarning;
            traceVariable.nMaxColor = ColorUtilities.BigIntToIntArgb(maxColor);
            traceVariable.fMinWarningArea = minWarningArea;
            traceVariable.bActivateMinWarning = activateMinWarning;
            traceVariable.nMinColor = ColorUtilities.BigIntToIntArgb(minColor);
            traceVariable.Enabled = enabled;

            using (var converted = new Modifyable<ITraceObject8>(projectHandle, objectGuid))
            {
                // The name is converted on the same copy that receives the variable, so one commit
                // stores both.
                traceVariable.stVariableName = converted.Object.GetInternalRepresentationForStorage(variableName);
                converted.Object.Record.VariableList.Add(traceVariable);
                converted.Commit();
            }

            // The returned wrapper refers to the new variable by the GUID it got from
            // CreateTraceVariable.
            return ScriptTraceVariable.CreateScriptTraceVariable(this, traceVariable.guid);
        }

        /// <summary>
        /// Opens the corresponding trace editor for this object.
        /// </summary>
        /// <returns>The trace editor object that represents the open editor or null if any problems occurred.</returns>
        public ScriptTraceEditorObject open_editor()
        {
            IEditor editor;

            // With a frame, the editor is opened as a view; without one, the editor is created
            // from the factory and bound to this object directly.
            var frame = APEnvironment.Engine.Frame;
            if (frame != null)
            {
                // normal case where the Elrevia Engine is present (Workbench / Trace Lite)
                editor = frame.OpenEditorView(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid), TRACE_EDITOR_FACTORY_GUID, null)?.Editor;
            }
            else
            {
                // maybe we run script/gateway on target? (e.g. ElreVia Sample Service)
                var factory = APEnvironment.Engine.EditorFactoryManager.GetFactory(TRACE_EDITOR_FACTORY_GUID);
                if (factory != null)
                {
                    editor = factory.Create();
                    // SetObject comes before Reload so that the reload reads this trace.
                    editor.SetObject(projectHandle, objectGuid);
                    editor.Reload();
                }
                else
                {
                    editor = null;
                }
            }

            // Any result that is not an ITraceEditorController, including null, makes this method
            // return null.
            if (!(editor is TraceEditor.ITraceEditorController controller)) return null;

            return new ScriptTraceEditorObject(controller);
        }

        public override string ToString()
        {
            return String.Format("trace: {0} {1}", projectHandle, objectGuid);
        }
    }

    /// <summary>
    /// Adapts this trace's time axis to IAxisSettingsContainer so axis code can read it and change
    /// it through a commit.
    /// </summary>
    internal class AxisSettingWrapper : IAxisSettingsContainer
    {
        readonly ScriptTraceObject _owner;

        public AxisSettingWrapper(ScriptTraceObject owner)
        {
            _owner = owner;
        }

        public IAxisSettings2 GetReadableAxisSettings()
        {
            // This uses as, so a record that is not an ITraceRecord6 fails with
            // NullReferenceException on TimeAxis instead of InvalidCastException.
            return (_owner.GetReadable().Record as ITraceRecord6).TimeAxis;
        }

        public void ModifyAxisSettings(Action<IAxisSettings2> modifier)
        {
            // The copy is opened as ITraceObject6 from the owner's handle and GUID; the modifier
            // changes the axis in place, then a single commit follows.
            using (var modifyable = new Modifyable<ITraceObject6>(_owner))
            {
                modifier((modifyable.Object.Record as ITraceRecord6).TimeAxis);
                modifyable.Commit();
            }
        }
    }
}
