using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Declared by no part, written from the diagnosis pages that place it: a value given in per cent of a
	/// base parameter (a torque in per cent of the rated torque) shown as the absolute value, the percentage
	/// times the base value over 100, in the base parameter's unit. The monitor reports the percentage;
	/// the base value is read when it does. Without either parameter, or on a read error, the field is empty.
	/// </summary>
	public class ParameterMultiplicationControl : UserControl, IParameterMonitorClient
	{
		private readonly TextBox valueBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
		private IParameterMonitor parameterMonitor;
		private IParameter baseParameter;

		public ParameterMultiplicationControl()
		{
			this.Controls.Add(this.valueBox);
		}

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		/// <summary>The percentage's parameter, the one the monitor reports.</summary>
		public string PercentParameterId { get; set; }

		/// <summary>The parameter that the percentage refers to.</summary>
		public string BaseParameterId { get; set; }

		string IParameterMonitorClient.ParameterId
		{
			get { return this.PercentParameterId; }
			set { this.PercentParameterId = value; }
		}

		public bool AllowEdit { get; set; }

		/// <summary>The parameter managers to use in place of the system's one (codes, indexes); null for the system's.</summary>
		public IParameterManager CodeParameterManager { get; set; }

		public IParameterManager IndexParameterManager { get; set; }

		public string ValueText => this.valueBox.Text;

		private IParameterManager ParameterManager => this.IndexParameterManager ?? this.CodeParameterManager ?? SystemManager.GetService<IParameterManager>();

		/// <summary>Finds the base parameter on the device of the monitor, once the monitor knows its device.</summary>
		public void Initialize()
		{
			var device = (this.parameterMonitor as ParameterMonitorComponent)?.Device;
			ParameterId id = ParameterMonitorComponent.ParseParameterId(this.BaseParameterId, 0);
			this.baseParameter = device == null || id == null ? null : this.ParameterManager.GetParameter(device, id);
		}

		public void Initialize(IParameter parameter)
		{
			this.valueBox.Text = string.Empty;
		}

		public void Release(IParameter parameter)
		{
			this.valueBox.Text = string.Empty;
		}

		public void NotifyParameterNotFound()
		{
			this.valueBox.Text = string.Empty;
		}

		public void Notify(IParameterResult parameterResult)
		{
			IParameterValue percent = parameterResult.HasError ? null : parameterResult.ParameterValue;
			IParameterResult baseResult = this.baseParameter == null ? null : this.ParameterManager.Read(this.baseParameter);
			IParameterValue baseValue = baseResult == null || baseResult.HasError ? null : baseResult.ParameterValue;
			if (percent?.Value == null || baseValue?.Value == null)
			{
				this.valueBox.Text = string.Empty;
				return;
			}

			decimal product = Convert.ToDecimal(percent.Value) * Convert.ToDecimal(baseValue.Value) / 100m;
			this.valueBox.Text = (product.ToString("0.###", CultureInfo.CurrentCulture) + " " + this.baseParameter.Unit).Trim();
		}
	}
}
