/*
 * Checks that a number entered in the regional culture has no more decimal places than allowed.
 * Blank input passes, and unparsable input fails with a null message.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Validator
{
	using System;
	using System.Globalization;

	using Lanrovel.Engineering;
	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;

	internal class DigitsAfterDecimalPointValidator : IValidator
	{
		private readonly int allowedDigits;

		public DigitsAfterDecimalPointValidator(int allowedDigits)
		{
			this.allowedDigits = allowedDigits;
		}

		public bool Validate(string value, out string message)
		{
			message = null;
			if (string.IsNullOrWhiteSpace(value))
			{
				return true;
			}

			decimal decimalValue;
			NumberStyles numberStyles = (allowedDigits == 0) ? NumberStyles.Number : NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

			if (decimal.TryParse(value, numberStyles, CultureSettings.RegionalSettings, out decimalValue))
			{
				// Reads the decimal's scale from bits 16 to 23 of its flags word. The scale counts
				// the digits after the point as typed, trailing zeros included, so with one
				// allowed digit "1.50" has scale 2 and fails.
				bool valid = (BitConverter.GetBytes(decimal.GetBits(decimalValue)[3])[2] <= this.allowedDigits);
				if (!valid)
				{
					message = string.Format(Resources.MaxDigitsAfterDecimalAllowed, this.allowedDigits);
				}

				return valid;
			}

			return false;
		}
	}
}
