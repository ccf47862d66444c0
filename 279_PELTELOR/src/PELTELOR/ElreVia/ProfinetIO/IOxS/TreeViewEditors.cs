/*
 * Two tree-table editors that finish an edit at once. Each returns a zero-sized text box with
 * bEditComplete set, so the value comes only from AcceptEdit, which flips an IOxSNode's Active
 * flag or, in IOEditor, returns true.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	class CheckboxEditor : ITreeTableViewEditor
	{
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex,
			char cImmediate, ref bool bEditComplete)
		{
			TextBox tEdit = new TextBox();

			tEdit.Bounds = System.Drawing.Rectangle.Empty;
			bEditComplete = true;
			return tEdit;
		}
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			IOxSNode xsn = node.View.GetModelNode(node) as IOxSNode;
			// Returns the inverted flag, so Active true gives false; a model node that is not an
			// IOxSNode gives null.
			if(xsn != null ) return !xsn.Active;
			return null;
		}
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true; //immediate one click is possible
		}
	}
	class IOEditor : ITreeTableViewEditor
	{
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex,
			char cImmediate, ref bool bEditComplete)
		{
			TextBox tEdit = new TextBox();

			tEdit.Bounds = System.Drawing.Rectangle.Empty;
			bEditComplete = true;
			return tEdit;
		}
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return true;
		}
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true; //immediate one click is possible
		}
	}
}
