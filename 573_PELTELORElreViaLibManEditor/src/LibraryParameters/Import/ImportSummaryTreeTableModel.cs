/*
 * Builds the import summary tree from a flat list of issues, with one root for each file and one
 * child for each issue.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	internal class ImportSummaryTreeTableModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Column indexes used by the node classes; only the first column is added to the model
		/// here.
		/// </summary>
		internal const int COLIDX_FILENAME_OR_ISSUE = 0;
		internal const int COLIDX_SEVERITY = 1;

		internal ImportSummaryTreeTableModel()
		{
			base.UnderlyingModel.AddColumn(Strings.ColumnFilenameOrIssue, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// A new file root starts whenever the file name differs from the previous issue's, so
		/// issues must arrive grouped by file: A, A, B gives two roots, while A, B, A gives three,
		/// with A appearing twice.
		/// </summary>
		internal void Fill(System.Collections.Generic.IEnumerable<ImportIssue> issues)
		{
			string stAffectedCsvFile = string.Empty;
			CsvFileTreeTableNode currentCsvFileNode = null;
			foreach (ImportIssue issue in issues)
			{
				if (stAffectedCsvFile != issue.AffectedCsvFile)
				{
					currentCsvFileNode = new CsvFileTreeTableNode(issue.AffectedCsvFile);
					base.UnderlyingModel.AddRootNode(currentCsvFileNode);

					stAffectedCsvFile = issue.AffectedCsvFile;
				}

				currentCsvFileNode?.AddChildNode(new IssueTreeTableNode(issue, currentCsvFileNode));
			}
		}
	}
}
