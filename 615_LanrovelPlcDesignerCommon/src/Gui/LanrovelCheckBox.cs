using System.Windows.Forms;
using System.Drawing;

namespace Lanrovel.PlcDesigner.Common.Gui
{
    /// <summary>
    /// Subclass of the System.Windows.Forms.Panel control in order to show a real checkbox
    /// with the possibility to paint a checkmark for checked
    /// and visualize the possibility to change the state by painting a real 3D-rectangular
    /// border.
    /// </summary>
    public class LanrovelCheckBox : Panel
    {
        public LanrovelCheckBox()
            : base()
        {
            // Fixed3D gives the raised border that marks the box as clickable; the checkmark
            // offsets below assume the 14x14 size set here.
            BorderStyle = BorderStyle.Fixed3D;
            this.Height = 14;
            this.Width = 14;
        }

        // the state of the LanrovelCheckBox; true = checked, false = unchecked
        private bool isChecked = false;

        /// <summary>
        /// Indicates whether the LanrovelCheckBox is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Every set repaints, even when the value is unchanged.
                isChecked = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Checked)
            {
                Rectangle area = this.ClientRectangle;
                // Two strokes form the check: (1,4)→(5,8) then (5,8)→(9,0), all inside the 14x14
                // client area.
                e.Graphics.DrawLine(myPen, area.Left + 1, area.Top + 4,
                    area.Left + 5, area.Top + 8);
                e.Graphics.DrawLine(myPen, area.Left + 5, area.Top + 8,
                    area.Left + 9, area.Top);
            }
        }

        // The pen used for painting the check mark.
        static Pen myPen = new Pen(Brushes.Black, 2);
    }
}
