using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Declared by no part, written from the diagnosis pages that place it: shows the explanation that the
	/// page's own function gives for each value of its parameter (the error text of an error number), in a
	/// field <see cref="High"/> lines high.
	/// </summary>
	public class ParameterValueExplanationControl : UserControl, IParameterMonitorClient
	{
		private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical };
		private IParameterMonitor parameterMonitor;
		private GetExplanationText getExplanationText;

		public ParameterValueExplanationControl()
		{
			this.Controls.Add(this.textBox);
		}

		/// <summary>Gives the text for a value; null for none.</summary>
		public delegate string GetExplanationText(IParameterValue parameterValue);

		/// <summary>How many lines high the field is.</summary>
		public uint High
		{
			get { return this.high; }
			set
			{
				this.high = value;
				this.Height = (int)value * this.Font.Height + 6;
			}
		}

		private uint high;

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public string ParameterId { get; set; }

		/// <summary>The shown explanation.</summary>
		public string ExplanationText => this.textBox.Text;

		public void Initialize(GetExplanationText explanationText)
		{
			this.getExplanationText = explanationText;
		}

		public void Initialize(IParameter parameter)
		{
			this.textBox.Text = string.Empty;
		}

		public void Release(IParameter parameter)
		{
			this.textBox.Text = string.Empty;
		}

		public void NotifyParameterNotFound()
		{
			this.textBox.Text = string.Empty;
		}

		public void Notify(IParameterResult parameterResult)
		{
			IParameterValue parameterValue = parameterResult.HasError ? null : parameterResult.ParameterValue;
			this.textBox.Text = (this.getExplanationText == null ? parameterValue?.ValueText : this.getExplanationText(parameterValue)) ?? string.Empty;
		}
	}
}
