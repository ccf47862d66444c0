using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents a parameter option that restricts the valid values to a predefined selection list.
    /// </summary>
    internal class AllowedValueList : ParameterOptionBase, IAllowedValueList
    {
        #region Fields

        private readonly ITracing tracing;
        private readonly LXDElement lxdElement;
        /// <summary>
        /// Defaults of 1/1 mean no scaling; the conversion methods pass values through unchanged in
        /// that case.
        /// </summary>
        private int numerator = 1;
        private int denominator = 1;
        private int afterCommaDigits = 1;

        private readonly Dictionary<IParameterValue, string> allowedValues
            = new Dictionary<IParameterValue, string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowedValueList"/> class.
        /// </summary>
        /// <param name="parameter">The parameter to base this class on.</param>
        /// <param name="lxdElement">The lxd element this restriction is based on.</param>
        public AllowedValueList(IParameter parameter, LXDElement lxdElement)
            : base(parameter) {
            tracing = SystemManager.GetTracing(this);
            this.lxdElement = lxdElement;
            Initialize();
        }

        #endregion

        /// <summary>
        /// Gets the string length.
        /// </summary>
        public int StringLength { get; private set; }

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // read factor
            var displayFactor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdElement);
            if (displayFactor != null)
            {
                numerator = int.Parse(displayFactor.Numerator, ParameterBase.LxdFormatProvider);
                denominator = int.Parse(displayFactor.Denominator, ParameterBase.LxdFormatProvider);

                var numeratorLength = numerator.ToString(CultureInfo.InvariantCulture).Length;
                var denominatorLength = denominator.ToString(CultureInfo.InvariantCulture).Length;
                // Decimal places kept when scaling to display units come from the difference in
                // digit counts. Example: numerator 1, denominator 100 gives 3 - 1 = 2 digits;
                // numerator 10, denominator 1 gives 0.
                afterCommaDigits = Math.Max(0, denominatorLength - numeratorLength);
            }

            // read allowed values
            var selectList = LXDServiceProvider.ResolveTemplateElement<LXDSelectList>(lxdElement);
            if (selectList != null)
            {
                foreach (var selectText in selectList.SelectTexts)
                {
                    var value = ParameterBase.Parse(Parameter.ValueDataType, selectText.Value, ParameterBase.LxdFormatProvider);
                    var parameterValue = new ParameterValue(Parameter, value, null);
                    // The indexer lets a later select text with the same value overwrite an
                    // earlier one instead of throwing.
                    allowedValues[parameterValue] = ParameterBase.GetLocalizedString(selectText);
                }
            }

            if (Parameter.ItemDataType == ItemDataType.Char) {
                var dataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);
                // Only Char parameters get a string length; for other types it stays 0. This
                // assumes the template always provides a data type element.
                StringLength = dataType.GetByteLength();
            }
        }

        /// <summary>
        /// Converts the specified parameter value from device domain to parameter domain.
        /// </summary>
        /// <param name="deviceValue">The device value is the value which will be transmitted to device.</param>
        /// <remarks>
        /// Note! This method is not thread safe. Please lock the <see cref="ParameterBase"/> parameter
        /// when using the <see cref="ParameterBase"/> instance in a worker thread.
        /// </remarks>
        public override object ConvertToValue(object deviceValue)
        {
            if (numerator == 1 && denominator == 1) {
                return deviceValue;
            }
            // The device value is converted to int before scaling. Example: device 1234 with 1/100
            // and 2 digits gives 12.34.
            return EvaluateDisplayFactor((int)Convert.ToInt32(deviceValue, CultureInfo.InvariantCulture), numerator,
                denominator, afterCommaDigits);
        }

        /// <summary>
        /// Converts the specified value from parameter domain to device domain.
        /// </summary>
        /// <param name="value">The value of the parameter.</param>
        /// <remarks>
        /// Note! This method is not thread safe. Please lock the <see cref="ParameterBase"/> parameter
        /// when using the <see cref="ParameterBase"/> instance in a worker thread.
        /// </remarks>
        public override object ConvertToDeviceValue(object value)
        {
            if (numerator == 1 && denominator == 1) {
                return value;
            }
            // use denominator for multiplication
            return EvaluateDisplayFactor(Convert.ToDouble(value, CultureSettings.RegionalSettings),
                    denominator, numerator);
        }

        /// <summary>
        /// Gets textual representation of the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="numberFormat">The number format.</param>
        public override string GetValueText(object value, NumberFormat numberFormat) {
            foreach (var item in allowedValues) {
                // The first entry whose value equals the input produces "text [value]";
                // ParseValueText reads the value back from between the brackets.
                if (item.Key.Value.Equals(value)) {
                    return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", item.Value,
                        ParameterBase.GetValueString(item.Key.Value, numberFormat));
                }
            }
            return ParameterBase.GetValueString(value, numberFormat);
        }

        /// <summary>
        /// Parses the specified string into a value.
        /// </summary>
        /// <param name="text">The string.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>The converted value.</returns>
        public override object ParseValueText(string text, IFormatProvider formatProvider) {
            tracing.EnterMethod(text);
            if (text == null) {
                throw new ArgumentNullException("text");
            }
            if (formatProvider == null) {
                formatProvider = CultureInfo.CurrentCulture;
            }

            // "Text [12]" splits into "Text ", "12" and "", so index 1 is the value; plain input
            // gives a single element. Split never returns an empty array, so the last branch is
            // not reached.
            var strings = text.Split(new[] { '[', ']' });

            object value;
            if (strings.Length == 1) {
                value = ParameterBase.Parse(Parameter.ValueDataType, strings[0], formatProvider);
            } else if (strings.Length >= 2) {
                value = ParameterBase.Parse(Parameter.ValueDataType, strings[1], formatProvider);
            } else {
                throw new FormatException("Invalid format for allowed value.");
            }
            tracing.LeaveMethod(value);
            return value;
        }

        /// <summary>
        /// Validates the specified value determining whether the value is allowed for the parameter.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>A <see cref="string"/> containing information on an error or null.</returns>
        /// <remarks>
        /// Note! This method is not thread safe. Please lock the <see cref="ParameterBase"/> parameter
        /// when using the <see cref="ParameterBase"/> instance in a worker thread.
        /// </remarks>
        public override string ValidateValue(object value) {
            tracing.EnterMethod(value);
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            var valueFound = false;
            foreach (var allowedValue in allowedValues.Keys) {
                // Equals compares boxed values, so a value of a different numeric type, such as
                // int versus double, does not match an allowed value.
                if (value.Equals(allowedValue.Value)) {
                    valueFound = true;
                    break;
                }
            }
            var error = valueFound ? null : Resources.AllowedValueNotFound;
            tracing.LeaveMethod(error);
            return error;
        }

        /// <summary>
        /// Gets the allowed values of the parameter.
        /// </summary>
        public IDictionary<IParameterValue, string> AllowedValues => allowedValues;

        /// <summary>
        /// Evaluates the scaled values by the display factor (numerator and denominator) .
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <param name="numeratorValue">The numerator value.</param>
        /// <param name="denominatorValue">The denominator value.</param>
        private int EvaluateDisplayFactor(double sourceValue, int numeratorValue, int denominatorValue)
        {
            // Math.Round uses banker's rounding, so 2.5 becomes 2, not 3; Convert.ToInt32 throws
            // OverflowException if the result is outside the int range.
            return Convert.ToInt32(Math.Round((sourceValue / denominatorValue) * numeratorValue, 0));
        }

        /// <summary>
        /// Evaluates the scaled values by the display factor (numerator and denominator) .
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <param name="numeratorValue">The numerator value.</param>
        /// <param name="denominatorValue">The denominator value.</param>
        /// <param name="afterCommaDigitsValue">The afterCommaDigits value.</param>
        private double EvaluateDisplayFactor(int sourceValue, int numeratorValue, int denominatorValue, int afterCommaDigitsValue)
        {
            // Multiplies before dividing in int arithmetic, so a large source value times the
            // numerator can overflow before the division.
            return Math.Round((sourceValue * numeratorValue) / (double)denominatorValue, afterCommaDigitsValue);
        }

        #endregion
    }
}
