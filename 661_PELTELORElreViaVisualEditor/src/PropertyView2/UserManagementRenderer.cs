/*
 * Renders a user-management cell as a short label instead of its raw value. The default text is
 * shown when the cell's group list is empty, and the limited-rights text when it holds any entry.
 * Background, text color and string format come from the base label renderer for this node and
 * column.
 */
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	public class UserManagementRenderer : LabelTreeTableViewRenderer
	{
		// ------------------------------------------------------------------
		// Constructor
		// ------------------------------------------------------------------

		public UserManagementRenderer() : base(false) { }

		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new System.ArgumentNullException("node");
			if (g == null)
				throw new System.ArgumentNullException("g");
			if (node.View == null)
				throw new System.ArgumentException("The node is not associated with a view.");
			
			// The cell value must be an ArrayList; another type makes the cast throw, and null
			// throws at Count.
			ArrayList memberOfGroups = (ArrayList)node.CellValues[nColumnIndex];

            #region return Default or IsSetTo

            string stValueToRender = Strings.UserMgmt_Default;
            if (memberOfGroups.Count > 0)
            {
                stValueToRender = Strings.UserMgmt_IsSet_LimitedRights;
            }
            #endregion

            StringFormat sf = GetStringFormat(node.View, nColumnIndex);
            
			// Only the label portion of the cell is filled and written.
			Rectangle boundsText = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);			
			using (Brush brush = GetBackColorBrush(node, nColumnIndex))
			using (Brush textBrush = GetForeColorBrush(node, nColumnIndex))			
			using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
			{
				g.FillRectangle(brush, boundsText);
				g.DrawString(stValueToRender, node.View.Font, textBrush, boundsText, sf);
			}
		}
	}
}
