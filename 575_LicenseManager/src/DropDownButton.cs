/*
 * A WinForms button that, when a context menu is attached, treats a strip at its right edge as a
 * drop-down zone. The strip is SplitWidth pixels wide, 20 by default. A left click inside that
 * strip opens the menu at the click point instead of going through the normal mouse-down handling.
 * Painting adds a small arrow and a dotted divider on top of the standard button look. With
 * SplitWidth set to zero the whole button becomes the menu zone, and no arrow or divider is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicenseManager
{
    #region class DropDownButton
	
	public class DropDownButton : Button
	{
        #region properties

        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public ContextMenuStrip Menu
		{
			get;
			set;
		}

        [System.ComponentModel.DefaultValue(20)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int SplitWidth { get; set; }

        #endregion

		public DropDownButton()
        {
            // Matches the DefaultValue(20) attribute, which the designer compares against when
            // deciding whether to serialize the property.
            SplitWidth = 20;
		}
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Example: a 100x30 button with SplitWidth 20 gets the hit zone x 80..99, so a left
            // click at (85,10) opens the menu and one at (40,10) goes to the base handler.
            Rectangle rectDownArrow = new Rectangle(Width-SplitWidth,0,SplitWidth,Height);
            if (SplitWidth == 0)
                rectDownArrow = new Rectangle(0, 0, Width, Height);

			if (	(null != this.Menu) 
				 && (MouseButtons.Left == mevent.Button) 
                 && rectDownArrow.Contains(mevent.Location))
			{
				// Returning before the base call means the standard mouse-down handling is skipped
				// for clicks that open the menu.
				this.Menu.Show(this, mevent.Location);
				return;
			}

			base.OnMouseDown(mevent);
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);

            if (	Menu != null
                 && SplitWidth > 0)
			{
                // Arrow geometry: the triangle starts 14 px in from the right edge and is 7 px
                // wide and 4 px tall, with its top edge one pixel above the middle. On a 100x30
                // button its corners are (86,14), (93,14) and (89,18).
                int midH = this.ClientRectangle.Height / 2 - 1;
                int rightW = this.ClientRectangle.Width - 14;

                // Arrow.

                var brush = this.Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;
                Point[] arrow = { new Point(rightW, midH), new Point(rightW + 7, midH), new Point(rightW + 3, midH + 4) };
                pevent.Graphics.FillPolygon(brush, arrow);

                // Splitter.

                int lineTop = ClientRectangle.Width- SplitWidth;
                int lineM = (midH - 4);
                int lineB = (midH + 8);

                // The dotted gray pen is disposed after the single line is drawn, and the line
                // looks the same whether or not the button is enabled.
                using (var p = new Pen(Brushes.DarkGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    pevent.Graphics.DrawLine(p,lineTop, lineM, lineTop, lineB);
                }
            }
		}
	}

	#endregion
}
