/*
 * Pairs one library with one parameter list chosen for export and holds the CSV rows built for it.
 * Rows are kept in the order AddCsvRow receives them. The exporter builds the file name from the
 * two names and writes CsvData line by line.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
	[DebuggerDisplay("{DebuggerDisplay}")]
	internal class LibraryParameterExport
	{
		#region Properties

		internal string VersionFreeDisplayName { get; set; }

		internal string ParameterList { get; set; }

		internal bool SelectedForExport { get; set; }

		#endregion


		private readonly List<string> _lstCsvData;

		internal LibraryParameterExport()
		{
			_lstCsvData = new List<string>();
		}

		internal void AddCsvRow(string stCsvRow)
		{
			_lstCsvData.Add(stCsvRow);
		}

		/// <summary>
		/// Returns the list itself, so rows added later are visible through it.
		/// </summary>
		internal IEnumerable<string> CsvData
		{
			get
			{
				return _lstCsvData;
			}
		}

		private string DebuggerDisplay
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("Library: ");
				sb.Append(VersionFreeDisplayName ?? "?");
				sb.Append(", ParameterList: ");
				sb.Append(ParameterList ?? "?");
				return sb.ToString();
			}
		}
	}
}
