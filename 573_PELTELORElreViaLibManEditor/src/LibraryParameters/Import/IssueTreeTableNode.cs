/*
 * Leaf node of the import summary, one for each issue, whose icon follows the issue's severity. It
 * has no children: child lookups return -1 and null. It cannot be edited and ignores SetValue and
 * SwapChildren.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	internal class IssueTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// The three icons are built once and shared by every issue node.
		/// </summary>
		private static readonly Image s_imageError = System.Drawing.Bitmap.FromHicon(Icons.Error.Handle);
		private static readonly Image s_imageInfo = System.Drawing.Bitmap.FromHicon(Icons.InfoSmall.Handle);
		private static readonly Image s_imageEmpty = System.Drawing.Bitmap.FromHicon(Icons.Empty.Handle);

		private readonly ImportIssue _issue;

		public ITreeTableNode Parent { get; private set; }


		internal IssueTreeTableNode(ImportIssue issue, CsvFileTreeTableNode parent)
		{
			_issue = issue;
			Parent = parent;
		}

		/// <summary>
		/// Error gives the error icon, Information the info icon, and Text or any other severity
		/// the empty icon.
		/// </summary>
		private Image DetermineImage()
		{
			switch (ImportIssue.MapToSeverity(_issue.KindOf))
			{
				case Severity.Error:
					return s_imageError;

				case Severity.Information:
					return s_imageInfo;

				default:
					return s_imageEmpty;
			}
		}

		#region ITreeTableNode

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Column 0 shows the icon with the description and column 1 the same icon without text;
		/// any other index fails a debug assertion and returns null.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case ImportSummaryTreeTableModel.COLIDX_FILENAME_OR_ISSUE:
					return new IconLabelTreeTableViewCellData(DetermineImage(), _issue.Description);

				case ImportSummaryTreeTableModel.COLIDX_SEVERITY:
					return new IconLabelTreeTableViewCellData(DetermineImage(), string.Empty);

				default:
					Debug.Assert(false, string.Format("Unexpected column index {0} in method GetValue", nColumnIndex));
					return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		#endregion
	}
}
