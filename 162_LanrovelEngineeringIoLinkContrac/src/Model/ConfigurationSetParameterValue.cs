/*
 * Decorates an existing IParameterValue with a ParameterValuePurpose. Every IParameterValue member
 * forwards to the wrapped value, so formatting, validation and comparisons behave exactly as the
 * wrapped value does. Purpose is the only state this class adds, and the wrapped value is fixed at
 * construction, so a different value needs a new wrapper.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Model;

public class ConfigurationSetParameterValue : IParameterValue
{
    private readonly IParameterValue _parameterValue;

    public ConfigurationSetParameterValue(IParameterValue parameterValue, ParameterValuePurpose purpose)
    {
        // parameterValue must not be null, because every forwarded member dereferences it and
        // would throw NullReferenceException.
        _parameterValue = parameterValue; 
        Purpose = purpose;
    }

    public ParameterValuePurpose Purpose
    { 
        get;
    }
    public IParameter Parameter => _parameterValue.Parameter;

    public object Value => _parameterValue.Value;

    public object DeviceValue => _parameterValue.DeviceValue;

    public string ValueText => _parameterValue.ValueText;

    public bool IsValid => _parameterValue.IsValid;

    public string ValidationMessage => _parameterValue.ValidationMessage;

    public string GetFormattedValueText(NumberFormat numberFormat)
    {
        return _parameterValue.GetFormattedValueText(numberFormat);
    }

    public string GetFormattedDeviceValueText(NumberFormat numberFormat)
    {
        return _parameterValue.GetFormattedDeviceValueText(numberFormat);
    }

    /// <summary>
    /// The argument is passed on unchanged, so comparing against another wrapper goes through the
    /// wrapped value's own Compare.
    /// </summary>
    public int Compare(IParameterValue? parameterValue)
    {
        return _parameterValue.Compare(parameterValue);
    }

    public int CompareDeviceValue(IParameterValue? parameterValue)
    {
        return _parameterValue.CompareDeviceValue(parameterValue);
    }

    public bool IsVerified => _parameterValue.IsVerified;
}
