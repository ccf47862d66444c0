/*
 * Draws label cells in bold for every node and column by overriding only the base label renderer's
 * font-style choice; the missing-license model uses it for its name column.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.CodeMeter
{
    internal class BoldLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        #region Constructors, Destructors
        internal BoldLabelTreeTableViewRenderer() : base(false) { }
        #endregion Constructors, Destructors
        #region Methods

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return FontStyle.Bold;
        }

        #endregion Methods
    }
}
