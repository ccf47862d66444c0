using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// An LED that shows its parameter: lit when the value equals OnValue, or, without an
	/// OnValue, when the value is not zero. A read error or a missing parameter turns it off.
	/// </summary>
	public class LedParameterControl : LedControl, IParameterMonitorClient
	{
		private IParameterMonitor parameterMonitor;

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public object OnValue { get; set; }

		public void Initialize(IParameter parameter)
		{
			this.LedState = false;
		}

		public void Release(IParameter parameter)
		{
			this.LedState = false;
		}

		public void NotifyParameterNotFound()
		{
			this.LedState = false;
		}

		public void Notify(IParameterResult parameterResult)
		{
			object value = parameterResult.HasError || parameterResult.ParameterValue == null ? null : parameterResult.ParameterValue.Value;
			if (value == null)
			{
				this.LedState = false;
			}
			else if (this.OnValue == null)
			{
				this.LedState = Convert.ToDecimal(value) != 0;
			}
			else
			{
				this.LedState = Convert.ToDecimal(value) == Convert.ToDecimal(this.OnValue);
			}
		}
	}
}
