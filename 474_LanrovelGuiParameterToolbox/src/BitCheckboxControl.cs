using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A check box for one bit of its parameter. The dialogs lock it under write protection and mark it
	/// as a search hit. Given a monitor, it shows bit BitIndex of the value (the whole value, not
	/// zero, when BitIndex is -1); a click writes the value with that bit changed.
	/// </summary>
	public class BitCheckboxControl : UserControl, IParameterMonitorClient
	{
		private readonly CheckBox checkBox = new CheckBox { Dock = DockStyle.Fill };
		private IParameterMonitor parameterMonitor;
		private IParameter parameter;
		private long value;
		private bool notifying;

		public BitCheckboxControl()
		{
			this.Controls.Add(this.checkBox);
			this.checkBox.CheckedChanged += this.CheckBoxCheckedChanged;
		}

		public string ParameterId { get; set; }

		public bool HighlightControl { get; set; }

		public int BitIndex { get; set; } = -1;

		public string BitExpression { get; set; }

		public Alignment TextAlignment { get; set; }

		/// <summary>Whether the bit's name is shown beside the box; this control shows the box alone.</summary>
		public bool TextRequired { get; set; }

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		/// <summary>While protected, a click does not change the bit.</summary>
		public void SetWriteProtection(bool isProtected)
		{
			this.checkBox.AutoCheck = !isProtected;
		}

		public void Initialize(IParameter parameter)
		{
			this.parameter = parameter;
		}

		public void Release(IParameter parameter)
		{
			this.parameter = null;
		}

		public void NotifyParameterNotFound()
		{
			this.parameter = null;
		}

		public void Notify(IParameterResult parameterResult)
		{
			if (parameterResult.HasError || parameterResult.ParameterValue?.Value == null)
			{
				return;
			}

			this.value = Convert.ToInt64(parameterResult.ParameterValue.Value);
			this.notifying = true;
			this.checkBox.Checked = this.BitIndex >= 0 ? ((this.value >> this.BitIndex) & 1) != 0 : this.value != 0;
			this.notifying = false;
		}

		private void CheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (this.notifying || this.parameter == null)
			{
				return;
			}

			long mask = this.BitIndex >= 0 ? 1L << this.BitIndex : 1;
			long newValue = this.checkBox.Checked ? this.value | mask : this.value & ~mask;
			var parameterManager = SystemManager.GetService<IParameterManager>();
			IParameterResult result = parameterManager.Write(parameterManager.CreateParameterValue(this.parameter, newValue, null));
			if (result != null && !result.HasError)
			{
				this.value = newValue;
			}
		}
	}
}
