/*
 * Checks the trimmed length of a text against inclusive minimum and maximum counts. Null passes,
 * and the minimum is tested first.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Validator
{
	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;

	internal class StringLengthValidator : IValidator
	{
		private readonly int maximumLength;
		private readonly int minimumLength;

		public StringLengthValidator(int minimum, int maximum)
		{
			this.minimumLength = minimum;
			this.maximumLength = maximum;
		}

		public bool Validate(string value, out string message)
		{
			message = string.Empty;
			bool isValid = true;
			if (value == null)
			{
				isValid = true;
			}
			else
			{
				value = value.Trim();
				// Example: with minimum 1 and maximum 3, "  ab  " trims to length 2 and passes,
				// while "   " trims to 0 and fails the minimum.
				if (value.Length < this.minimumLength)
				{
					message = string.Format(Resources.MinimumCharRequired, this.minimumLength);
					isValid = false;
				}
				else if (value.Length > this.maximumLength)
				{
					message = string.Format(Resources.MaximumCharRequired, this.maximumLength);
					isValid = false;
				}
			}

			return isValid;
		}
	}
}
