using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// Shows the value text of its parameter as the monitor reports it; without the parameter,
	/// or on a read error, the field stays empty.
	/// </summary>
	public class ParameterControl : UserControl, IParameterMonitorClient
	{
		private readonly TextBox valueBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
		private IParameterMonitor parameterMonitor;

		public ParameterControl()
		{
			this.Controls.Add(this.valueBox);
		}

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		public string ParameterId { get; set; }

		/// <summary>Whether the user may type into the value field.</summary>
		public bool AllowEdit
		{
			get { return !this.valueBox.ReadOnly; }
			set { this.valueBox.ReadOnly = !value; }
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
			this.valueBox.Text = parameterResult.HasError || parameterResult.ParameterValue == null ? string.Empty : parameterResult.ParameterValue.ValueText;
		}
	}
}
