/*
 * Default behaviour for parameter options, which subclasses override selectively. Values pass
 * through unchanged between device and display form, and text formatting and parsing go to the
 * static ParameterBase helpers using the parameter's value type. Validation returns null for a
 * valid value, otherwise a resource message.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    internal abstract class ParameterOptionBase : IParameterOption
    {
        protected ParameterOptionBase(IParameter parameter)
        {
            Parameter = parameter;
        }

        public IParameter Parameter { get; private set; }

        public virtual object ConvertToValue(object deviceValue)
        {
            return deviceValue;
        }

        public virtual object ConvertToDeviceValue(object value)
        {
            return value;
        }

        public virtual string GetValueText(object value, NumberFormat numberFormat)
        {
            return ParameterBase.GetValueString(value, numberFormat);
        }

        public virtual object ParseValueText(string text, IFormatProvider formatProvider)
        {
            return ParameterBase.Parse(Parameter.ValueDataType, text, formatProvider);
        }

        public virtual string ValidateValue(object value)
        {
            string result = null;
            // Only an exact runtime type match passes, so a value of a convertible type is still
            // reported as the wrong data type.
            if (value.GetType() != Parameter.ValueDataType)
                result = Resources.WrongDataType;
            return result;
        }
    }
}
