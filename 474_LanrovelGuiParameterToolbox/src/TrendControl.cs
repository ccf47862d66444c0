using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Declared by no part, written from the diagnosis pages that place it: the value text of its parameter
	/// with an arrow that tells whether the value rose, fell or stayed since the monitor's last report.
	/// </summary>
	public class TrendControl : UserControl, IParameterMonitorClient
	{
		private readonly Label valueLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
		private IParameterMonitor parameterMonitor;
		private decimal? lastValue;

		public TrendControl()
		{
			this.Controls.Add(this.valueLabel);
		}

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public string ParameterId { get; set; }

		/// <summary>The shown text: the value text and the trend arrow.</summary>
		public string TrendText => this.valueLabel.Text;

		public void Initialize(IParameter parameter)
		{
			this.Clear();
		}

		public void Release(IParameter parameter)
		{
			this.Clear();
		}

		public void NotifyParameterNotFound()
		{
			this.Clear();
		}

		public void Notify(IParameterResult parameterResult)
		{
			IParameterValue parameterValue = parameterResult.HasError ? null : parameterResult.ParameterValue;
			if (parameterValue == null || parameterValue.Value == null)
			{
				this.Clear();
				return;
			}

			decimal value = Convert.ToDecimal(parameterValue.Value);
			string arrow = !this.lastValue.HasValue || value == this.lastValue.Value ? "\u2192" : value > this.lastValue.Value ? "\u2191" : "\u2193";
			this.lastValue = value;
			this.valueLabel.Text = parameterValue.ValueText + " " + arrow;
		}

		private void Clear()
		{
			this.lastValue = null;
			this.valueLabel.Text = string.Empty;
		}
	}
}
