using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A panel with a header line that folds it: expanded it is ExpandedHeight high, collapsed only the
	/// header shows. A click on the header toggles it; every change raises ExpandedChanged.
	/// </summary>
	public class ExpandablePanel : Panel
	{
		private const int HeaderHeight = 22;
		private bool isExpanded = true;
		private int expandedHeight = 100;

		public ExpandablePanel()
		{
			this.DoubleBuffered = true;
			this.Padding = new Padding(0, HeaderHeight, 0, 0);
		}

		public event EventHandler ExpandedChanged;

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				this.Invalidate();
			}
		}

		public int ExpandedHeight
		{
			get { return this.expandedHeight; }
			set
			{
				this.expandedHeight = value;
				if (this.isExpanded)
				{
					this.Height = value;
				}
			}
		}

		public bool IsExpanded
		{
			get { return this.isExpanded; }
			set
			{
				if (this.isExpanded == value)
				{
					return;
				}

				this.isExpanded = value;
				this.Height = value ? this.expandedHeight : HeaderHeight;
				this.Invalidate();
				this.ExpandedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private bool clickHandlingDisabled;

		/// <summary>From now on a click on the header does not fold the panel.</summary>
		public void DisableClickHandling()
		{
			this.clickHandlingDisabled = true;
		}

		public void EnableClickHandling()
		{
			this.clickHandlingDisabled = false;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y < HeaderHeight && !this.clickHandlingDisabled)
			{
				this.IsExpanded = !this.IsExpanded;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var header = new Rectangle(0, 0, this.Width - 1, HeaderHeight - 1);
			e.Graphics.FillRectangle(SystemBrushes.ControlLight, header);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, header);
			TextRenderer.DrawText(e.Graphics, (this.isExpanded ? "\u25BC " : "\u25BA ") + this.Text, this.Font, header, this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}
}
