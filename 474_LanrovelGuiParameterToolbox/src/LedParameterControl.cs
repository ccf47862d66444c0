using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// An LED that shows its parameter: lit when the value equals OnValue, or, without an
	/// OnValue, as the LED shows any value. A read error or a missing parameter turns it off.
	/// </summary>
	public class LedParameterControl : LedControl
	{
		public object OnValue { get; set; }

		public override void Notify(IParameterResult parameterResult)
		{
			object value = parameterResult.HasError || parameterResult.ParameterValue == null ? null : parameterResult.ParameterValue.Value;
			if (value == null || this.OnValue == null)
			{
				base.Notify(parameterResult);
			}
			else
			{
				this.LedState = Convert.ToDecimal(value) == Convert.ToDecimal(this.OnValue);
			}
		}
	}
}
