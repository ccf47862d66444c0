/*
 * A Label that paints its own Text string, turned by Angle degrees. OnPaint moves the Graphics
 * origin into the control and rotates it there before drawing, and the base paint runs afterwards.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// A label that draws its text rotated by a given angle.
    /// </summary>
    internal class RotatedLabel : System.Windows.Forms.Label
    {

        #region fields

        int _angle;
        string _text;


        private System.ComponentModel.IContainer components;

        #endregion

        public RotatedLabel()
        {
            InitializeComponent();
        }

        #region public properties

        public int Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        /// <summary>
        /// Hides Control.Text: values set through a RotatedLabel reference are kept only in _text,
        /// which OnPaint draws. Access through a Label or Control reference still reaches the base
        /// property.
        /// </summary>
        public new string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        
        #endregion public properties

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Brush brush = new SolidBrush(this.ForeColor);
            e.Graphics.TranslateTransform(this.Width / EmbeddedAssemblyLoader.GetInt(0), this.Height / EmbeddedAssemblyLoader.GetInt(0));
            // RotateTransform takes degrees and turns around the origin that was just translated,
            // so the string drawn next pivots about that point.
            e.Graphics.RotateTransform(this.Angle);
            e.Graphics.DrawString(this.Text, this.Font, brush, EmbeddedAssemblyLoader.GetFloat(5), EmbeddedAssemblyLoader.GetFloat(5));
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
