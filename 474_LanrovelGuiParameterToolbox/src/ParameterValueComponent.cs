using System;
using System.ComponentModel;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A parameter monitor client without a view: it raises ParameterResultNotified for every
	/// result of its parameter, so the form can react to the value.
	/// </summary>
	public class ParameterValueComponent : Component, IParameterMonitorClient
	{
		private IParameterMonitor parameterMonitor;

		public ParameterValueComponent()
		{
		}

		public ParameterValueComponent(IContainer container)
		{
			container?.Add(this);
		}

		public event EventHandler<ParameterResultEventArgs> ParameterResultNotified;

		/// <summary>Raised when the monitor has resolved the parameter (the i5xx diagnosis pages set tool tips from its name).</summary>
		public event EventHandler<ParameterEventArgs> Initialized;

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public string ParameterId { get; set; }

		public void Initialize(IParameter parameter)
		{
			this.Initialized?.Invoke(this, new ParameterEventArgs(parameter));
		}

		public void Release(IParameter parameter)
		{
		}

		public void NotifyParameterNotFound()
		{
		}

		public void Notify(IParameterResult parameterResult)
		{
			this.ParameterResultNotified?.Invoke(this, new ParameterResultEventArgs(parameterResult));
		}
	}
}
