/*
 * A text option limited to DataLength characters. Parsing throws ArgumentOutOfRangeException for
 * longer text and validation returns false for it, so the two agree on the limit.
 */
using System;
using System.Globalization;

namespace Lanrovel.SmartMotor.Model.ParameterOptions {

    public class StringOption : ParameterOption {

        public StringOption(int dataLength) {
            this.DataLength = dataLength;
        }

        public int DataLength { get; private set; }

        public override object ParseValueText(string text, CultureInfo culture) {
            // Text of exactly DataLength characters is allowed; with DataLength 8, eight
            // characters pass and nine throw.
            if (text.Length > DataLength) {
                throw new ArgumentOutOfRangeException("text", "Input too long.");
            }

            return text;
        }

        public override bool ValidateInput(string text, CultureInfo culture) {
            return text.Length <= this.DataLength;
        }
    }
}
