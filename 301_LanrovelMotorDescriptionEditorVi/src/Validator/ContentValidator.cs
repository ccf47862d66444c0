/*
 * Rejects one forbidden word: a value equal to the target, ignoring case and surrounding
 * whitespace, fails with a message that names it.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.Validator
{
	using System;

	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;

	internal class ContentValidator : IValidator
	{
		private readonly string target;

		public ContentValidator(string target)
		{
			// Get the canonical version of the string for comparision
			this.target = target.Trim().ToUpper();
		}

		public bool Validate(string value, out string message)
		{
			message = string.Empty;

			if (value == null)
			{
				return true;
			}

			var valueToCompare = value.Trim();
			// Example: target "none" and input " None " compare equal after trimming, so
			// validation fails; null input always passes.
			var isValid = string.Compare(valueToCompare, this.target, StringComparison.OrdinalIgnoreCase) != 0;
			if (!isValid)
			{
				message = string.Format(Resources.WordNotAllowed, valueToCompare);
			}

			return isValid;
		}
	}
}
