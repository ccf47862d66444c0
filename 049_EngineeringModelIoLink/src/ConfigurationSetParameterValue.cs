namespace Engineering.Model.IoLink
{
    /// <summary>
    /// <see cref="IParameterValue"/> with additional configuration set specific information:
    /// - A <see cref="Purpose"/> indicates the reason why the new value of the parameter has been set.
    /// </summary>
    public class ConfigurationSetParameterValue : Lanrovel.Model.Parameter.IParameterValue
    {
        /// <summary>
        /// The base <see cref="IParameterValue"/> instance. All method or property calls will be handled by this base object. 
        /// </summary>
        private readonly Lanrovel.Model.Parameter.IParameterValue _parameterValue;

        /// <summary>
        /// Constructs an instance of a <see cref="ConfigurationSetParameterValue"/> object.
        /// </summary>
        /// <param name="parameterValue">The base <see cref="IParameterValue"/> instance. All method or property calls will be handled by this base object.</param>
        /// <param name="purpose">Indicates the reason why the new value of the parameter has been set.</param>
        public ConfigurationSetParameterValue(Lanrovel.Model.Parameter.IParameterValue parameterValue, ParameterValuePurpose purpose)
        {
            _parameterValue = parameterValue;
            Purpose = purpose;
        }

        /// <summary>
        /// Set once at construction and never changed; only the wrapped value's members below are
        /// forwarded, so two wrappers around the same value can carry different purposes.
        /// </summary>
        public ParameterValuePurpose Purpose { get; }
        /// <summary>
        /// Every member below forwards to the wrapped value unchanged, so a null parameterValue
        /// passed to the constructor makes each of them throw NullReferenceException on first use.
        /// </summary>
        public Lanrovel.Model.Parameter.IParameter Parameter => _parameterValue.Parameter;
        public object Value => _parameterValue.Value;
        public object DeviceValue => _parameterValue.DeviceValue;
        public string ValueText => _parameterValue.ValueText;
        public bool IsValid => _parameterValue.IsValid;
        public string ValidationMessage => _parameterValue.ValidationMessage;
        public string GetFormattedValueText(Lanrovel.Model.Parameter.NumberFormat numberFormat) => _parameterValue.GetFormattedValueText(numberFormat);
        public string GetFormattedDeviceValueText(Lanrovel.Model.Parameter.NumberFormat numberFormat) => _parameterValue.GetFormattedDeviceValueText(numberFormat);
        /// <summary>
        /// Compares the wrapped value, not this wrapper, so the Purpose never affects ordering or
        /// equality of device values.
        /// </summary>
        public int Compare(Lanrovel.Model.Parameter.IParameterValue parameterValue) => _parameterValue.Compare(parameterValue);
        public int CompareDeviceValue(Lanrovel.Model.Parameter.IParameterValue parameterValue) => _parameterValue.CompareDeviceValue(parameterValue);
        public bool IsVerified => _parameterValue.IsVerified;
    }
}
