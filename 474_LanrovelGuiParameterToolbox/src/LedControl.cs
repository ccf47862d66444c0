using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A round LED: lit in its colour while LedState is set, grey otherwise. Given a monitor, it
	/// shows its parameter: with a BitIndex it is lit while that bit of the value is set, without
	/// one while the value is not zero; a read error or a missing parameter turns it off.
	/// </summary>
	public class LedControl : UserControl, IParameterMonitorClient
	{
		private bool ledState;
		private IParameterMonitor parameterMonitor;

		public LedControl()
		{
			this.Size = new Size(16, 16);
			this.DoubleBuffered = true;
		}

		public LedColorStyle LedColorStyle { get; set; }

		private ToolTip toolTip;

		/// <summary>The text shown while the mouse rests on the LED.</summary>
		public string TooltipText
		{
			get { return this.toolTip?.GetToolTip(this); }
			set { (this.toolTip ?? (this.toolTip = new ToolTip())).SetToolTip(this, value); }
		}

		/// <summary>The dialogs' name for <see cref="LedColorStyle"/>.</summary>
		/// <summary>Sets the text the LED shows as its tooltip.</summary>
		public void SetToolTipText(string text)
		{
			this.TooltipText = text;
		}

		public LedColorStyle LedColor
		{
			get { return this.LedColorStyle; }
			set { this.LedColorStyle = value; }
		}

		/// <summary>The bit of the value the LED shows; -1 shows the whole value.</summary>
		public long BitIndex { get; set; } = -1;

		/// <summary>Lights the LED while the bit (or value) it shows is clear instead of set.</summary>
		public bool BitInverted { get; set; }

		public string BitExpression { get; set; }

		/// <summary>Whether the LED draws its LabelText beside it.</summary>
		public bool TextRequired { get; set; }

		/// <summary>Leaves the LED's state to its page: its parameter's notifications do not set it (the i750 diagnosis page's device state LED).</summary>
		public bool SkipLedStateViaNotify { get; set; }

		public string LabelText
		{
			get { return this.labelText; }
			set
			{
				this.labelText = value;
				this.TextRequired = true;
				this.Invalidate();
			}
		}

		private string labelText;

		public Alignment TextAlignment { get; set; }

		public IParameterMonitor ParameterMonitor
		{
			get { return this.parameterMonitor; }
			set { ParameterMonitorClient.SetMonitor(this, ref this.parameterMonitor, value); }
		}

		/// <summary>The parameter the LED stands for; LedParameterControl shows its value.</summary>
		public string ParameterId { get; set; }

		/// <summary>Marks the LED as a search hit with a frame.</summary>
		public bool HighlightControl
		{
			get { return this.BorderStyle == BorderStyle.FixedSingle; }
			set { this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None; }
		}

		public bool LedState
		{
			get { return this.ledState; }
			set
			{
				this.ledState = value;
				this.Invalidate();
			}
		}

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

		public virtual void Notify(IParameterResult parameterResult)
		{
			object value = parameterResult.HasError || parameterResult.ParameterValue == null ? null : parameterResult.ParameterValue.Value;
			if (this.SkipLedStateViaNotify)
			{
				return;
			}

			if (value == null)
			{
				this.LedState = false;
			}
			else if (this.BitIndex >= 0)
			{
				this.LedState = (((Convert.ToInt64(value) >> (int)this.BitIndex) & 1) != 0) != this.BitInverted;
			}
			else
			{
				this.LedState = (Convert.ToDecimal(value) != 0) != this.BitInverted;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color color = !this.ledState ? (this.LedColorStyle == LedColorStyle.RedGreenHighLow ? Color.Red : Color.Gray)
				: this.LedColorStyle == LedColorStyle.Red ? Color.Red
				: this.LedColorStyle == LedColorStyle.Yellow ? Color.Yellow
				: this.LedColorStyle == LedColorStyle.Orange ? Color.Orange
				: Color.LimeGreen;
			int size = System.Math.Min(this.Width, this.Height) - 1;
			using (var brush = new SolidBrush(color))
			{
				e.Graphics.FillEllipse(brush, 0, 0, size, size);
			}

			if (this.TextRequired && !string.IsNullOrEmpty(this.labelText))
			{
				TextRenderer.DrawText(e.Graphics, this.labelText, this.Font, new Point(size + 4, 0), this.ForeColor);
			}
		}
	}
}
