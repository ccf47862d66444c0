using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Describes the change of a parameter, i.e. old value, new value, plus desription of the change.
    /// </summary>
    public class ParameterChange
    {
        /// <summary>
        /// You might use this to handle any special behaviour which does not fit into the given enumerations in a special way.
        /// </summary>
        public enum ParameterValueRole
        {
            /// <summary>
            /// This is the default value and should be used for all common parameter changes. Use the other values if a more specific role is given for a parameter change.
            /// </summary>
            Common,

            /// <summary>
            /// This value should be used if the change relates to the Mapping of a Structured Parameter IOLink-Device.
            /// </summary>
            MappingEntry,

            /// <summary>
            /// Should be used for special behaviour regarding the usage of a Destination Signal.
            /// </summary>
            DestinationUsage,

            /// <summary>
            /// Should be used for special behaviour regarding the usage of a source signal.
            /// </summary>
            SourceSignal,

            /// <summary>
            /// This is needed due to the fact that some tool information need to be exported along with the device. Because of that, tool information must be represented as a merged value change.
            /// </summary>
            ToolInformation
        }

        /// <summary>
        /// These backing fields hold explicit overrides; when they are null or empty, the getters
        /// fall back to values derived from NewValue or Parameter.
        /// </summary>
        private string newValueText;
        private string oldParameterDisplayName;

        /// <summary>
        /// Creates a new instance and defines the associated parameter and the relation of the parameter value in this change.
        /// </summary>
        /// <param name="parameter">The parameter to which the change will refer.</param>
        /// <param name="parameterValueRole">The relation of the parameter value in this change.</param>
        public ParameterChange(IParameter parameter, ParameterValueRole parameterValueRole)
        {
            Parameter = parameter;
            ValueRole = parameterValueRole;
        }

        /// <summary>
        /// Returns the parameter to which the change refers to.
        /// </summary>
        public IParameter Parameter { get; }

        /// <summary>
        /// Returns the relation of the parameter value in this change.
        /// </summary>
        public ParameterValueRole ValueRole { get; }

        /// <summary>
        /// Gets or sets the parameter value that had been valid before the change.
        /// </summary>
        public IParameterValue OldValue { get; set; }

        /// <summary>
        /// Gets or sets the (string) value to which the parameter changes. Parsing into specific type (e.g. -> OldValue) might be necessary.
        /// </summary>
        public string NewValueText
        {
            get
            {
                // An empty string counts as "not set" here, so assigning "" cannot produce an
                // empty text; the getter then reads NewValue, which must be non-null at that point
                // or this throws.
                return string.IsNullOrEmpty(newValueText) ? NewValue.ValueText : newValueText;
            }

            set
            {
                newValueText = value;
            }
        }

        /// <summary>
        /// Get or sets the new parameter value that shall be valid after the change.
        /// </summary>
        public IParameterValue NewValue { get; set; }

        /// <summary>
        /// Gets or sets the DisplayName of the Parameter with given Index and SubIndex. Used for naming a parameter change.
        /// </summary>
        public string OldParameterDisplayName
        {
            get
            {
                // As with NewValueText, null or empty falls back to the parameter's current
                // DisplayName, which requires Parameter to be non-null.
                return string.IsNullOrEmpty(oldParameterDisplayName) ? Parameter.DisplayName : oldParameterDisplayName;
            }

            set
            {
                oldParameterDisplayName = value;
            }
        }
    }
}
