namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    ///     One parameter change within an transaction
    /// </summary>
    public class ParameterChange
    {
        private string newValueText;
        private string oldParameterDisplayName;

        /// <summary>Value the intitialization with the parameter information and a specific value role.</summary>
        /// <param name="parameter">The parameter which provides the value.</param>
        /// <param name="parameterValueRole">The role of the value object.</param>
        public ParameterChange(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter,
                               ParameterValueRole parameterValueRole)
        {
            Parameter = parameter;
            ValueRole = parameterValueRole;
        }

        /// <summary>The parameter objects which are affected by this change</summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameter Parameter { get; }

        /// <summary>Role of this parameter-value in this parameter change</summary>
        public ParameterValueRole ValueRole { get; }

        /// <summary>The parameter value before this parameter change</summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue OldValue { get; set; }

        /// <summary>The value of the parameter after this change</summary>
        public string NewValueText
        {
            get
            {
                // A text set explicitly overrides the text taken from NewValue. Setting an empty
                // string brings back the fallback.
                if (!string.IsNullOrEmpty(newValueText))
                {
                    return newValueText;
                }

                // This throws if no text was set and NewValue is null.
                return NewValue.ValueText;
            }
            set { newValueText = value; }
        }

        /// <summary>
        /// New value to be set
        /// </summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue NewValue { get; set; }

        /// <summary>The DisplayName of the parameter before this parameter change</summary>
        public string OldParameterDisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(oldParameterDisplayName))
                {
                    return oldParameterDisplayName;
                }

                // Without a stored name the current display name is returned, and this throws if
                // Parameter is null.
                return Parameter.DisplayName;
            }
            set { oldParameterDisplayName = value; }
        }

        public enum ParameterValueRole
        {
            /// <summary>For parameter changes that cannot be described by another role</summary>
            Common,

            /// <summary>
            ///     The value of the parameter is the mapped source address or the length of a mapping entry
            /// </summary>
            MappingEntry,

            /// <summary>The value of the parameter is describing the usage of the destination value</summary>
            DestinationUsage,

            /// <summary>The value of the parameter is describing the kind of the source value</summary>
            SourceSignal,

            /// <summary>
            ///     The value is additional information for a tool that may be derived from device independent tool information
            /// </summary>
            ToolInformation
        }
    }
}
