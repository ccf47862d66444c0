using System;

using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// The ScriptTraceVariable represents a variable used within TraceObject and can be used to access variables,
    /// get and set values.
    /// </summary>
    public class ScriptTraceVariable
    {
        /// <summary>
        /// Used when the Guid is no longer in the variable list, for example after the variable was
        /// removed or the list was cleared.
        /// </summary>
        private const string errorMessageAccessProperty = "The property could not be accessed, because the ScriptTraceVariable is not connected to a ScriptTraceObject.";

        /// <summary>
        /// Internal so that the lists can compare the owning object's Guid and project handle and
        /// reject variables from another trace object.
        /// </summary>
        internal readonly ScriptTraceObject scriptTraceObject;
        internal readonly Guid variableGuid;

        private ScriptTraceVariable(ScriptTraceObject scriptTraceObject, Guid variableGuid)
        {
            this.scriptTraceObject = scriptTraceObject;
            this.variableGuid = variableGuid;
        }

        internal static ScriptTraceVariable CreateScriptTraceVariable(ScriptTraceObject scriptTraceObject, Guid variableGuid)
        {
            return new ScriptTraceVariable(scriptTraceObject, variableGuid);
        }

        /// <summary>
        /// The search is by Guid and never by index, so a wrapper still finds its variable after
        /// entries before it are inserted or removed.
        /// </summary>
        internal T GetVariableChecked<T>(ITraceObject6 traceObject) where T : ITraceVariable
        {
            // The foreach casts every entry to T, so an entry that is not a T throws
            // InvalidCastException even before the match is found.
            foreach (T variable in traceObject.Record.VariableList)
            {
                if (variable.guid == variableGuid)
                {
                    return variable;
                }
            }
            throw new InvalidOperationException(errorMessageAccessProperty);
        }

        /// <summary>
        /// O picks the interface the modifiable copy is opened with; the variable_name setter needs
        /// ITraceObject8, the others ITraceObject6.
        /// </summary>
        private void ModifyVariable<T, O>(Action<T, O> modify) where T : ITraceVariable where O : class, ITraceObject6
        {
            using (Modifyable<O> m = new Modifyable<O>(scriptTraceObject))
            {
                T variable = GetVariableChecked<T>(m.Object);
                modify(variable, m.Object);
                // Commit is reached only if modify returns; an exception leaves the change
                // uncommitted.
                m.Commit();
            }
        }

        /// <summary>
        /// The name of the variable.
        /// </summary>
        public string variable_name
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).stVariableName;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject8>(delegate(ITraceVariable v, ITraceObject8 o)
                {
                    // The name is stored in the object's storage form, not as typed, so reading it
                    // back can differ from the value set.
                    v.stVariableName = o.GetInternalRepresentationForStorage(value);
                });
            }
        }

        /// <summary>
        /// The color of the variable curve in the diagram (RGB) as long number.
        /// </summary>
        public Int64 graph_color
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).nGraphColor;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    // The 64-bit script value is converted to the int ARGB form by ColorUtilities
                    // before it is stored.
                    v.nGraphColor = ColorUtilities.BigIntToIntArgb(value);
                });
            }
        }

        /// <summary>
        /// The visualization type of the variable in the diagram.
        /// 0 corresponds to a Boolean curve,
        /// 1 corresponds to a One Bit curve,
        /// 2 corresponds to a graph with the values in %.
        /// </summary>
        public GraphType graph_type
        {
            get
            {
                // Stored as int and cast with no range check, so an int outside GraphType comes
                // back as an undefined enum value.
                return (GraphType)GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).nGraphType;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.nGraphType = (int)value;
                });
            }
        }

        /// <summary>
        /// The value of the maximum warning area of the trace variable.
        /// </summary>
        public float max_warning_area
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).fMaxWarningArea;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    // The value is stored unchecked; nothing here enforces min below max.
                    v.fMaxWarningArea = value;
                });
            }
        }

        /// <summary>
        /// activates the maximum warning area for the trace variable, if value is True.
        /// </summary>
        public bool activate_max_warning
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).bActivateMaxWarning;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.bActivateMaxWarning = value;
                });
            }
        }

        /// <summary>
        /// The color of the trigger area of the maximum warining area of a trace variable.
        /// </summary>
        public Int64 max_color
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).nMaxColor;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.nMaxColor = ColorUtilities.BigIntToIntArgb(value);
                });
            }
        }

        /// <summary>
        /// The value of the minimum warning area for a trace variable.
        /// </summary>
        public float min_warning_area
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).fMinWarningArea;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.fMinWarningArea = value;
                });
            }
        }

        /// <summary>
        /// activates minimum warning area for the trace variable, if value is True.
        /// </summary>
        public bool activate_min_warning
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).bActivateMinWarning;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.bActivateMinWarning = value;
                });
            }
        }

        /// <summary>
        /// The color in the trigger area of the minimum warning area for a trace variable.
        /// </summary>
        public Int64 min_color
        {
            get
            {
                return GetVariableChecked<ITraceVariable>(scriptTraceObject.GetReadable()).nMinColor;
            }

            set
            {
                ModifyVariable<ITraceVariable, ITraceObject6>(delegate(ITraceVariable v, ITraceObject6 o)
                {
                    v.nMinColor = ColorUtilities.BigIntToIntArgb(value);
                });
            }
        }

        ///<summary>
        ///enables or disables the trace variable;
        /// A trace variable is enabled if marked with ticked box in the user interface.(Name "enabled" as property of ScriptTraceVariable instead of "enable" due to avoid misunderstandings)
        /// </summary>
        public bool enabled
        {
            get
            {
                // Enabled exists only on ITraceVariable4, so the lookup uses that type.
                return GetVariableChecked<ITraceVariable4>(scriptTraceObject.GetReadable()).Enabled;
            }
            set
            {
                ModifyVariable<ITraceVariable4, ITraceObject6>(delegate(ITraceVariable4 v, ITraceObject6 o)
                {
                    v.Enabled = value;
                });
            }
        }
    }
}
