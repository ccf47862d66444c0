/*
 * Handles four-digit access codes. Values are shown zero-padded to four digits, zero is shown as
 * empty text, and input is valid when it parses for the data type and has at most four characters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public class PinOption : ParameterOption {

        public override string GetValueText(IFormatProvider provider, object value) {
            // The 0000 custom format pads integer values, e.g. 42 becomes "0042".
            var text = string.Format(provider, "{0:0000}", value);

            // set access code empty for default value
            if(text == "0000") {
                text = "";
            }

            return text;
        }

        public override bool ValidateInput(string text, CultureInfo culture) {
            try {
                this.ParseValueText(text, culture);
                // Length is checked on the raw text, so "00042" parses but is rejected.
                return text.Length <= 4;
            } catch(Exception) {
                return false;
            }
        }
    }
}
