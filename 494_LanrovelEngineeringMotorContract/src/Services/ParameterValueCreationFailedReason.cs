namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    /// <summary>
    /// Why creating a parameter value failed.
    /// </summary>
    public enum ParameterValueCreationFailedReason
    {
        /// <summary>
        /// The parameter id does not exist on the device.
        /// </summary>
        ParameterNotFound,
        Other,

        /// <summary>
        /// The value text could not be parsed for the parameter.
        /// </summary>
        ParsingFailed,

        /// <summary>
        /// The value lies outside the value range of the parameter.
        /// </summary>
        ParameterValueNotInValueRange,

        /// <summary>
        /// The device description holds no usable definition of the parameter (the i900 motor worker reads it).
        /// </summary>
        InvalidParameterDefinition,

        // The ixxx motor setup's name for a value outside the parameter's linear range.
        LinearValue = ParameterValueNotInValueRange
    }
}
