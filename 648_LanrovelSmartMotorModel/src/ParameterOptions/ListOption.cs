/*
 * An option limited to a fixed set of values, each with display text. GetValueText returns the
 * registered text for a known value and otherwise falls back to plain formatting. ValidateInput
 * parses the text by the parameter's data type and accepts it only if the parsed value is a
 * registered key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class ListOption : ParameterOption {
        /// <summary>
        /// Keys use object equality, so a boxed int 5 does not match a parsed short 5.
        /// </summary>
        private readonly Dictionary<object, string> valueList = new Dictionary<object, string>();

        public void AddValueText(object value, string text) {
                // Indexer assignment means registering a value again replaces its text instead of
                // throwing.
                valueList[value] = text;
        }

        public ICollection<object> AllowedValues {
            get { return this.valueList.Keys; }
        }

        public override string GetValueText(IFormatProvider provider, object value) {
            string result;

            if (this.valueList.TryGetValue(value, out result)) {
                return result;
            }

            return base.GetValueText(provider, value);
        }

        public override bool ValidateInput(string text, CultureInfo culture) {
            try {
                var value = this.ParseValueText(text, culture);
                // Any parse failure, for example an unsupported data type, counts as invalid
                // input.
                return this.valueList.ContainsKey(value);
            } catch(Exception) {
                return false;
            }
        }
    }
}
