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
		private readonly Label textLabel = new Label { Dock = DockStyle.Left, AutoSize = true, Visible = false };
		private readonly Label unitLabel = new Label { Dock = DockStyle.Right, AutoSize = true, Visible = false };
		private IParameterMonitor parameterMonitor;
		private int lanrovelLayout;

		public ParameterControl()
		{
			this.Controls.Add(this.valueBox);
			this.Controls.Add(this.textLabel);
			this.Controls.Add(this.unitLabel);
		}

		/// <summary>
		/// The shown parts, one bit per LanrovelLayoutOption (bit 1 &lt;&lt; option): TextVisible shows
		/// the parameter's name before the value, UnitVisible its unit after it.
		/// </summary>
		public int LanrovelLayout
		{
			get { return this.lanrovelLayout; }
			set
			{
				this.lanrovelLayout = value;
				this.textLabel.Visible = (value & (1 << (int)LanrovelLayoutOption.TextVisible)) != 0;
				this.unitLabel.Visible = (value & (1 << (int)LanrovelLayoutOption.UnitVisible)) != 0;
			}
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
			this.textLabel.Text = parameter.DisplayName;
			this.unitLabel.Text = parameter.Unit;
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
