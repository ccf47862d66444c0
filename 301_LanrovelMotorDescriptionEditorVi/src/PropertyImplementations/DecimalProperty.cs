/*
 * Turns Property into a numeric entry. At construction it looks up a minimum, a maximum and a
 * digit count in the application settings, keyed by the property name, and turns them into a range
 * text and validators on the base list. Values loaded from the LXD file are parsed again with the
 * regional culture and reformatted to the configured number of decimals before the base class
 * stores them.
 */
namespace Lanrovel.MotorDescriptionEditor.ViewModel.PropertyImplementations
{
	using System;
	using System.Globalization;

	using Lanrovel.Engineering;
	using Lanrovel.MotorDescriptionEditor.Contract;
	using Lanrovel.MotorDescriptionEditor.Properties;
	using Lanrovel.MotorDescriptionEditor.ViewModel.Validator;

	internal class DecimalProperty : Property
	{
		public DecimalProperty(string partitionId, string name, string lxdName, Func<IProperty, bool> isMandatory, IProperty dependency = null)
			: base(partitionId, name, lxdName, isMandatory, dependency)
		{
			this.InitializeProperty(name);
		}

		public DecimalProperty(string partitionId, string name, string lxdName, Func<IProperty, bool> isMandatory, string defaultValue, IProperty dependency = null)
			: base(partitionId, name, lxdName, isMandatory, defaultValue, dependency)
		{
			this.InitializeProperty(name);
		}

		public string ValueRange { get; set; }

		public int AllowedDigitsAfterDecimalPoint { get; set; }

		public override string InititalValueFromLXD
		{
			get
			{
				return base.InititalValueFromLXD;
			}

			set
			{
				// An unparsable value never reaches the base setter, so no initial value is
				// recorded and a later assignment is still accepted.
				if (decimal.TryParse(value, NumberStyles.Number, CultureSettings.RegionalSettings, out decimal valueNumber))
				{
					// Example: with two allowed digits, "3.5" is stored as "3.50" through the "f2"
					// format.
					if (this.AllowedDigitsAfterDecimalPoint > 0)
					{
						base.InititalValueFromLXD = valueNumber.ToString("f" + this.AllowedDigitsAfterDecimalPoint.ToString(), CultureSettings.RegionalSettings);
					}
					else
					{
						base.InititalValueFromLXD = valueNumber.ToString(CultureSettings.RegionalSettings);
					}
				}
			}
		}

		private void InitializeProperty(string name)
		{
			// Both bounds must exist in the settings and parse with the invariant culture;
			// otherwise no range text is set and no RangeValidator is added.
			if (ValidationMinimumValue.Default.Properties[name] != null && ValidationMaximumValue.Default.Properties[name] != null && decimal.TryParse(ValidationMinimumValue.Default.Properties[name].DefaultValue.ToString(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureSettings.InvariantSettings, out decimal minVal) && decimal.TryParse(ValidationMaximumValue.Default.Properties[name].DefaultValue.ToString(), NumberStyles.AllowDecimalPoint, CultureSettings.InvariantSettings, out decimal maxVal))
			{
				// Example: bounds 0 and 100 give the text "0 ... 100", written in regional number
				// format.
				this.ValueRange = minVal.ToString(CultureSettings.RegionalSettings) + " ... " + maxVal.ToString(CultureSettings.RegionalSettings);
				this.AddValidator(new RangeValidator(minVal, maxVal, this.AllowedDigitsAfterDecimalPoint));
			}

			int allowedDigitsAfterDecimalPoint = 0;
			// When the digit setting is missing or unparsable, AllowedDigitsAfterDecimalPoint
			// keeps its current value and no digit validator is added.
			if (Lanrovel.MotorDescriptionEditor.Properties.DigitsAfterDecimalPoint.Default.Properties[name] != null)
			{
				if (int.TryParse(Lanrovel.MotorDescriptionEditor.Properties.DigitsAfterDecimalPoint.Default.Properties[name].DefaultValue.ToString(), NumberStyles.Number, CultureSettings.InvariantSettings, out allowedDigitsAfterDecimalPoint))
				{
					this.AllowedDigitsAfterDecimalPoint = allowedDigitsAfterDecimalPoint;
					this.AddValidator(new DigitsAfterDecimalPointValidator(allowedDigitsAfterDecimalPoint));
				}
			}
		}
	}
}
