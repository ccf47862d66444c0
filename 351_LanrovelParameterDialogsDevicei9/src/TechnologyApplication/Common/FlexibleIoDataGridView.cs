using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Common
{
    public class FlexibleIoDataGridView : DataGridView
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception, including from base painting or from row index -2 when the grid has
            // no rows, is swallowed, and the hint is skipped.
            try
            {
                // Painting the grid first lets the hint overlay the rendered cells.
                base.OnPaint(e);

                // show hidden input-functions 
                if (this.ShowFunctionsHidden == true)
                {
                    // Bestimmt die Anzeige-Stringformatierung.
                    StringFormat format = new StringFormat();

                    // determine position-rectangle next to function 
                    Rectangle rteFunction = this.GetCellDisplayRectangle(ColumnIndexFunction, this.Rows.Count - 2, true);

                    // draw string              
                    using (SolidBrush drawBrush = new SolidBrush(Color.Black))
                    {
                        // Zeichnet den Wert in Pixel.
                        e.Graphics.DrawString(Resource.NotConnectedFunctionsHidden, this.Font, drawBrush, new PointF(rteFunction.X, rteFunction.Y + 3), format);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        #region public properties

        /// <summary>
        /// Shows or hides the hint that several input-functions are hidden
        /// </summary>
        public bool ShowFunctionsHidden
        {
            // Setting this does not repaint. The hint appears or disappears at the next paint.
            get;
            set;
        }

        /// <summary>
        /// Column-index of column function
        /// </summary>
        public int ColumnIndexFunction
        {
            get;
            set;
        }
        #endregion
    }
}
