/*
 * Root node of the import summary tree, one for each CSV file. It shows the file icon and name in
 * the first column and keeps its issue nodes as children in the order they were added. It has no
 * parent, is never editable, and ignores SetValue and SwapChildren, so the summary cannot be
 * changed from the view.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	internal class CsvFileTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Built once from the icon handle and shared by every file node.
		/// </summary>
		private static readonly Image s_imageFile = System.Drawing.Bitmap.FromHicon(Icons.FileSmall.Handle);

		private readonly string _stCsvFile;
		private readonly LList<ITreeTableNode> _lstChildren = new LList<ITreeTableNode>();

		internal CsvFileTreeTableNode(string stCsvFile)
		{
			_stCsvFile = stCsvFile;
		}

		internal void AddChildNode(ITreeTableNode child)
		{
			_lstChildren.Add(child);
		}

		#region ITreeTableNode

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public bool HasChildren
		{
			get { return _lstChildren.Any(); }
		}

		public int ChildCount
		{
			get { return _lstChildren.Count; }
		}

		/// <summary>
		/// Only the file-name column has content; any other index fails a debug assertion and
		/// returns null.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == ImportSummaryTreeTableModel.COLIDX_FILENAME_OR_ISSUE)
			{
				return new IconLabelTreeTableViewCellData(s_imageFile, _stCsvFile);
			}

			Debug.Assert(false, string.Format("Unexpected column index {0} in method GetValue", nColumnIndex));
			return null;
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _lstChildren.IndexOf(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _lstChildren[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		#endregion
	}
}
