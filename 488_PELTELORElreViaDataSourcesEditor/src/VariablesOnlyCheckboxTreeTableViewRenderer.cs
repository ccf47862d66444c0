/*
 * Draws a check-state image, centered in the cell, for tree rows whose model node is a MappingNode
 * with a non-empty local name, using that node's UpdateByDefaultCheckedState. Other rows get
 * nothing drawn, because the base DrawCell is not called. One shared instance is exposed through
 * Singleton.
 */
#pragma warning disable

using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Adapted from <see cref="CheckBoxTreeTableViewRenderer"/>.
    /// </summary>
    public class VariablesOnlyCheckboxTreeTableViewRenderer
	: CheckBoxTreeTableViewRenderer
    {
		//------------------------------------------------
        #region public methods
		//------------------------------------------------

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if( node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            var mn = node.View.GetModelNode(node) as MappingNode;

            // Placeholder rows have an empty local name, so they show no checkbox.
            if((mn!=null) && (!string.IsNullOrEmpty(mn.LocalName)) /* create checkbox only for variables*/)
            {
                var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                var checkBox = Common.ImageForCheckState(mn.UpdateByDefaultCheckedState, true);

                // Example: cell left 10 and width 100 with a 16-pixel image → x = 10 + (100 − 16)
                // / 2 = 52.
                g.DrawImageUnscaled(checkBox,
                            cellBounds.Left + ((cellBounds.Width - checkBox.Width)/2),
                            cellBounds.Top + ((cellBounds.Height - checkBox.Height)/2),
                            checkBox.Width, checkBox.Height);
            }
        }

		//------------------------------------------------
        #endregion public methods
		//------------------------------------------------

        #region public fields
        public static VariablesOnlyCheckboxTreeTableViewRenderer Singleton = new VariablesOnlyCheckboxTreeTableViewRenderer();
        #endregion public fields
    }
}
#pragma warning restore
