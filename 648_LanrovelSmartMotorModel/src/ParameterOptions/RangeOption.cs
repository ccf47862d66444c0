/*
 * A numeric option with display scaling and inclusive bounds. Stored values are raw integers:
 * GetValueText divides by DisplayFactor and rounds to Digits places, while ParseValueText
 * multiplies the typed number back and rounds to a whole raw value. ValidateInput parses and then
 * compares the result with Min and Max, which subclasses may override.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Engineering;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class RangeOption : ParameterOption {

        public RangeOption(TypeCode dataType, object min, object max, double displayFactor, int digits) {
            // The bounds are converted to the data type up front so they compare directly with
            // parsed values; a bound that cannot be converted or is out of range throws here.
            this.Min = Convert.ChangeType(min, dataType, CultureSettings.RegionalSettings);
            this.Max = Convert.ChangeType(max, dataType, CultureSettings.RegionalSettings);
            this.DisplayFactor = displayFactor;
            this.Digits = digits;
        }

        public virtual object Min { get; private set; }

        /// <summary>
        /// Virtual so a subclass can supply a live bound, which ValidateInput picks up through this
        /// property.
        /// </summary>
        public virtual object Max { get; private set; }

        public double DisplayFactor { get; private set; }

        public int Digits { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override string GetValueText(IFormatProvider provider, object value) {
            // A factor of exactly 1 skips scaling and formats the raw value unchanged, ignoring
            // Digits.
            if(this.DisplayFactor == 1) {
                return base.GetValueText(provider, value);
            }

            // For example, raw 1234 with factor 100 and Digits 2 gives 12.34.
            var convertedValue = Convert.ToDouble(value, provider) / this.DisplayFactor;
            convertedValue = Math.Round(convertedValue, this.Digits);

            // Only 1 to 3 digits get fixed decimals; any other count uses default formatting,
            // which drops trailing zeros.
            var format = "{0}";
            if(this.Digits == 1) {
                format = "{0:0.0}";
            } else if(this.Digits == 2) {
                format = "{0:0.00}";
            } else if(this.Digits == 3) {
                format = "{0:0.000}";
            }

            return string.Format(provider, format, convertedValue);
        }

        public override object ParseValueText(string text, CultureInfo culture) {
            // The inverse of display scaling: "12.34" with factor 100 becomes 1234. A result
            // beyond the data type's range makes ChangeType throw OverflowException.
            var scaledValue = Math.Round(double.Parse(text, culture) * this.DisplayFactor, 0);
            return Convert.ChangeType(scaledValue, this.DataType, culture);
        }

        public override bool ValidateInput(string text, CultureInfo culture) {
            try {
                var value = this.ParseValueText(text, culture);
                // The bounds are inclusive. Comparing values of different boxed types throws, and
                // the catch below reports that as invalid.
                if(Comparer.Default.Compare(value, this.Min) < 0) {
                    return false;
                }
                if(Comparer.Default.Compare(value, this.Max) > 0) {
                    return false;
                }

                return true;
            } catch(Exception) {
                return false;
            }
        }
    }
}
