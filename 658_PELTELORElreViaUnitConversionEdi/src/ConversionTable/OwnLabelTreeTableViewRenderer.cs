using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    /// <summary>
    /// Label renderer that gives empty cells a fixed preferred width and measures filled cells.
    /// </summary>
    public class OwnLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region variables

        private int _nPreferredWidth;

        #endregion

        #region constructor

        public OwnLabelTreeTableViewRenderer(int nPreferredWidth) : base(false)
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

            // The fixed width applies only to empty cells and only when it is non-negative;
            // otherwise the base class measures the text.
            if (string.IsNullOrEmpty(ConvertToString(node.CellValues[nColumnIndex])) && _nPreferredWidth >= 0)
                return _nPreferredWidth;

            return base.GetPreferredWidth(node, nColumnIndex, g);
        }

    }
}
