namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a textual representation of a parameter value. This value could be the offline actual value, the offline default value or the data value.
    /// </summary>
    public interface IParameterValue
    {
        /// <summary>
        /// Returns the described parameter.
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// Gets the value of the parameter.
        /// The type of this value depends on the parameter ItemDataType (e.g. see <see cref="IParameter.ItemDataType"/>).
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Gets the data value of the parameter.
        /// The type of this value depends on the parameter ItemDataType (e.g. see <see cref="IParameter.ItemDataType"/>).
        /// </summary>
        object DeviceValue { get; }

        /// <summary>
        /// The textual representation of the value.
        /// </summary>
        string ValueText { get; }

        /// <summary>
        /// Indicates whether the value is valid or not.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// A message that specifies why the value is not valid.
        /// </summary>
        string ValidationMessage { get; }

        /// <summary>
        /// Returns a string representation of the value with the specified number format (format provider).
        /// </summary>
        string GetFormattedValueText(NumberFormat numberFormat);

        /// <summary>
        /// Returns a string representation of the data value with the specified number format (format provider).
        /// </summary>
        string GetFormattedDeviceValueText(NumberFormat numberFormat);

        /// <summary>
        /// Compares the value of this parameter with the specified parameter value.
        /// </summary>
        int Compare(IParameterValue parameterValue);

        /// <summary>
        /// Compares the device value of this parameter with the specified
        /// <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue.DeviceValue">device values</see>.
        /// </summary>
        int CompareDeviceValue(IParameterValue parameterValue);

        /// <summary>
        /// Indicates whether this value has been read/compared/written with verify flag.
        /// </summary>
        bool IsVerified { get; }
    }
}
