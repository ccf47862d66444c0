/*
 * Base class for per-parameter formatting, parsing and input validation. A Parameter must be
 * assigned before DataType, parsing or validation is used, since DataType reads through it.
 * Display text comes from GetValueText, which GetLongValueText extends with a unit. Typed input
 * goes through ParseValueText, and ValidateInput reports whether parsing succeeds. The overloads
 * without a culture use CultureSettings.RegionalSettings.
 */
using System;
using System.Globalization;
using Lanrovel.Engineering;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {
    public abstract class ParameterOption {

        public Parameter Parameter { get; set; }

        public TypeCode DataType {
            // Throws NullReferenceException while Parameter is unassigned.
            get { return this.Parameter.DataType; }
        }

        /// <exception cref="FormatException">
        /// DataType not implemented.
        /// </exception>
        public virtual string GetValueText(IFormatProvider provider, object value) {
            // A null value formats as an empty string.
            return string.Format(provider, "{0}", value);
        }

        public virtual string GetLongValueText(IFormatProvider provider, object value, string unit) {
            // Calls the virtual GetValueText so subclass formatting is kept, e.g. "12" with unit
            // "rpm" gives "12 rpm"; a null or empty unit adds nothing.
            var result = this.GetValueText(provider, value);
            if(!string.IsNullOrEmpty(unit)) {
                result += " " + unit;
            }

            return result;
        }

        /// <exception cref="System.FormatException">
        /// The DataType was invalid.
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// The DataType was invalid.
        /// </exception>
        public object ParseValueText(string text) {
            return this.ParseValueText(text, CultureSettings.RegionalSettings);
        }

        /// <exception cref="System.FormatException">
        /// The DataType was invalid.
        /// </exception>
        /// <exception cref="System.OverflowException">
        /// The DataType was invalid.
        /// </exception>
        public virtual object ParseValueText(string text, CultureInfo culture) {
            // Only these five integer types and String are parsed, and anything else, such as
            // Double, throws FormatException. Out-of-range text, such as "300" for Byte, throws
            // OverflowException.
            switch(this.DataType) {
                case TypeCode.Int16:
                    return short.Parse(text, culture);

                case TypeCode.Int32:
                    return int.Parse(text, culture);

                case TypeCode.Byte:
                    return byte.Parse(text, culture);

                case TypeCode.UInt16:
                    return ushort.Parse(text, culture);

                case TypeCode.UInt32:
                    return uint.Parse(text, culture);

                case TypeCode.String:
                    return text;

                default:
                    throw new FormatException("DataType not supported: " + DataType.ToString());
            }
        }

        public bool ValidateInput(string text) {
            return this.ValidateInput(text, CultureSettings.RegionalSettings);
        }

        public virtual bool ValidateInput(string text, CultureInfo culture) {
            try {
                // A String parameter accepts any non-null text, and any parse exception means
                // invalid.
                return this.ParseValueText(text) != null;
            } catch {
                return false;
            }
        }
    }
}
