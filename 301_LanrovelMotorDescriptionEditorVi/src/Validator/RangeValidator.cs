/*
 * Checks that a number entered in the regional culture lies within inclusive bounds. Blank input
 * passes, and unparsable input fails with a null message.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Validator
{
	using System;
	using System.Globalization;

	using Lanrovel.Engineering;
	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;

	internal sealed class RangeValidator : IValidator
	{
		private readonly int allowedDigits;

		public RangeValidator(decimal minimum, decimal maximum, int allowedDigits)
		{
			this.Minimum = minimum;
			this.Maximum = maximum;
			this.allowedDigits = allowedDigits;
		}

		public decimal Maximum { get; }

		public decimal Minimum { get; }

		public bool Validate(string value, out string message)
		{
			message = null;
			if (string.IsNullOrWhiteSpace(value))
			{
				return true;
			}

			NumberStyles numberStyles = NumberStyles.Number;
			// When decimals are configured, thousands separators, surrounding whitespace and a
			// trailing sign are not accepted.
			if (this.allowedDigits != 0)
			{
				numberStyles = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
			}

			if (decimal.TryParse(value, numberStyles, CultureSettings.RegionalSettings, out decimal decimalValue))
			{
				// Example: bounds 0 and 10 accept "0" and "10" but reject "10.01".
				bool valid = !(decimalValue.CompareTo(this.Minimum) < 0) && !(decimalValue.CompareTo(this.Maximum) > 0);
				if (!valid)
				{
					message = string.Format(Resources.MustBeInRange, this.Minimum, this.Maximum);
				}

				return valid;
			}

			return false;
		}
	}
}
