using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A round LED: lit in its colour while LedState is set, grey otherwise.
	/// </summary>
	public class LedControl : UserControl
	{
		private bool ledState;

		public LedControl()
		{
			this.Size = new Size(16, 16);
			this.DoubleBuffered = true;
		}

		public LedColorStyle LedColorStyle { get; set; }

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

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color color = !this.ledState ? Color.Gray
				: this.LedColorStyle == LedColorStyle.Red ? Color.Red
				: this.LedColorStyle == LedColorStyle.Yellow ? Color.Yellow
				: this.LedColorStyle == LedColorStyle.Orange ? Color.Orange
				: Color.LimeGreen;
			int size = System.Math.Min(this.Width, this.Height) - 1;
			using (var brush = new SolidBrush(color))
			{
				e.Graphics.FillEllipse(brush, 0, 0, size, size);
			}
		}
	}
}
