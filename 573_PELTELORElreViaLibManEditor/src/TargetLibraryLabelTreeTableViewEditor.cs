/*
 * Edits a target cell by opening a modal dialog at once instead of showing an inline control.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	class TargetLibraryLabelTreeTableViewEditor : ITreeTableViewEditor
	{
		#region ITreeTableViewEditor Members

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return control.Tag;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			object newValue;
			TargetLibraryLabelTreeTableViewEditorDialog dlg = new TargetLibraryLabelTreeTableViewEditorDialog();
			if (dlg.ShowDialog(view) == DialogResult.OK)
			{
				newValue = dlg.Result;
			}
			else
			{
				newValue = node.CellValues[nColumnIndex];
			}

			// The returned text box has zero size and only carries the chosen value in Tag.
			// Setting bEditComplete lets the view accept the edit at once, and AcceptEdit hands
			// Tag back as the new cell value. On cancel, Tag holds the old cell value, so nothing
			// changes.
			TextBox textBox = new TextBox();
			textBox.Bounds = System.Drawing.Rectangle.Empty;
			textBox.Tag = newValue;
			bEditComplete = true;

			return textBox;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		#endregion
	}
}
