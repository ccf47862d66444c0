using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{    
    /// <summary>
    /// Label renderer that reports a fixed width for empty cells, so blank rows don't shrink the
    /// column.
    /// </summary>
    public class OwnIconFixedChoiceViewRenderer : LabelTreeTableViewRenderer
    {
        #region variables

        private int _nPreferredWidth;

        #endregion

        #region constructor

        public OwnIconFixedChoiceViewRenderer(int nPreferredWidth) : base(false)
        {
            _nPreferredWidth = nPreferredWidth;
        }

        #endregion

        /// <summary>
        /// Gets the preferred width of this renderer.
        /// </summary>
        /// <param name="node">The node that has to be rendered.</param>
        /// <param name="nColumnIndex">The index of the column (cell) within the <paramref name="node"/> that has to be rendered.</param>
        /// <param name="g">The graphics object that has to be used for drawing.</param>
        /// <returns>Returns the preferred width of this renderer.</returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            // A negative preferred width turns the fixed width off and always measures the
            // content.
            if (string.IsNullOrEmpty(ConvertToString(node.CellValues[nColumnIndex])) && _nPreferredWidth >= 0)
                return _nPreferredWidth;
            
            return base.GetPreferredWidth(node, nColumnIndex, g);
        }
    }
}
