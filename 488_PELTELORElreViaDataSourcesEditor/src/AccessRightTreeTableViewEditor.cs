/*
 * Makes a click on an access-right cell change its value at once, with no visible edit control.
 * BeginEdit returns a dummy text box with empty bounds, puts the next access state from
 * BrowseAccessRightsData.NextAccess in its Tag, and marks the edit complete. AcceptEdit then
 * returns that Tag as the new cell value. OneClickEdit allows this only for cells holding a
 * BrowseAccessRightsData that is not readonly.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	public class AccessRightTreeTableViewEditor : ITreeTableViewEditor
	{
		internal readonly static AccessRightTreeTableViewEditor Singleton = new AccessRightTreeTableViewEditor();

		#region ITreeTableViewEditor Members

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TextBox textBox = new TextBox();	// Dummy
			textBox.Bounds = Rectangle.Empty;
		
			BrowseAccessRightsData brad = (BrowseAccessRightsData)node.CellValues[nColumnIndex];
			// A readonly cell leaves Tag null, so AcceptEdit returns null for it.
			if (!brad.Readonly)
				textBox.Tag = brad.NextAccess();

			bEditComplete = true;	// Edit is complete
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return control.Tag as BrowseAccessRightsData;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			BrowseAccessRightsData brad = node.CellValues[nColumnIndex] as BrowseAccessRightsData;
			return (brad != null && !brad.Readonly);
		}

		#endregion
	}
}
