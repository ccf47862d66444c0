/*
 * Imports library parameter values from semicolon-separated CSV files into the parameter tree
 * model and records each problem as an ImportIssue. For each file it reads all lines and takes the
 * library and list names from the first row. It then finds the matching list node, which processes
 * the lines and calls back SplitCsvRow and AddImportIssue. Issues build up in one list across all
 * files. Callers read ImportIssues and GetSeverestSeverity after Import.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	internal class LibraryParameterImporter
	{
		/// <summary>
		/// Field order in each row: library, list, variable, type, value; every row must have
		/// exactly COUNT_COLUMNS fields.
		/// </summary>
		private const int INDEX_LIBRARY_DISPLAYNAME = 0;
		private const int INDEX_PARAMETERLIST = 1;
		private const int INDEX_VARIABLENAME = 2;
		private const int INDEX_VARIABLETYPE = 3;
		private const int INDEX_VALUE = 4;

		internal const int COUNT_COLUMNS = 5;

		#region Fields

		private readonly ILibraryParameterModelListener _modelListener;
		private readonly LibraryParameterTreeTableModel _parameterTreeTableModel;
		private readonly List<ImportIssue> _lstImportIssues;

		#endregion


		#region Construction

		internal LibraryParameterImporter(ILibraryParameterModelListener modelListener, LibraryParameterTreeTableModel parameterTreeTableModel)
		{
			_modelListener = modelListener;
			_parameterTreeTableModel = parameterTreeTableModel;
			_lstImportIssues = new List<ImportIssue>();
		}

		#endregion


		/// <summary>
		/// Returns the kind of the first recorded issue if there is one, otherwise Exception if an
		/// IOException stopped the loop, otherwise None. Recorded issues win because they are
		/// checked after the catch. A failing file also stops every file after it.
		/// </summary>
		internal EImportIssue Import(IEnumerable<string> filenames)
		{
			EImportIssue eImportIssue = EImportIssue.None;
			try
			{
				_modelListener.SetFrameCursor(Cursors.WaitCursor);
				foreach (string filename in filenames)
				{
					Import(filename);
				}
			}
			catch (IOException ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "LibParamImport");
				eImportIssue = EImportIssue.Exception;
			}
			finally
			{
				_modelListener.SetFrameCursor(Cursors.Default);
			}

			if (_lstImportIssues.Any())
			{
				eImportIssue = _lstImportIssues[0].KindOf;
			}

			return eImportIssue;
		}

		internal IEnumerable<ImportIssue> ImportIssues
		{
			get
			{
				return _lstImportIssues;
			}
		}

		internal Severity GetSeverestSeverity()
		{
			// Maps each issue to its severity and takes the minimum value; the summary dialog
			// receives this as the severest severity.
			return _lstImportIssues.Select(ii => ImportIssue.MapToSeverity(ii.KindOf)).Min();
		}
		
		#region Private
		
		private void Import(string stFilePath)
		{
			// An IOException while reading propagates to the public Import and stops the remaining
			// files.
			string[] lines = LongPathFile.ReadAllLines(stFilePath);
			if (!lines.Any())
			{
				AddImportIssue(new ImportIssue(stFilePath, EImportIssue.EmptyFile, Strings.ImportIssueEmptyFile));
				return;
			}

			string stVersionFreeDisplayName;
			string stParameterList;
			// Only the first row's library and list fields choose the target list; a first row
			// without exactly five fields rejects the whole file.
			if (!SplitCsvRow(lines[0], out stVersionFreeDisplayName, out stParameterList))
			{
				AddImportIssue(new ImportIssue(stFilePath, EImportIssue.UnexpectedNumberOfColumns, string.Format(Strings.ImportIssueUnexpectedNumberOfColumns, COUNT_COLUMNS)));
				return;
			}

			ParameterListTreeTableNode parameterList = _parameterTreeTableModel.FindParameterList(stVersionFreeDisplayName, stParameterList);
			if (parameterList == null)
			{
				AddImportIssue(new ImportIssue(stFilePath, EImportIssue.ParameterlistNotFound, Strings.ImportIssueParameterlistNotFound));
				return;
			}

			parameterList.Import(stFilePath, lines, this);
		}

		private bool SplitCsvRow(string stLine, out string[] stData)
		{
			// A plain split with no quoting, e.g. "L;P;v;INT;1" gives five fields, while a value
			// containing ';' adds fields and fails the count.
			stData = stLine.Split(';');
			return COUNT_COLUMNS == stData.Length;
		}

		private bool SplitCsvRow(string stLine, out string stVersionFreeDisplayName, out string stParameterList)
		{
			string[] stData;
			if (!SplitCsvRow(stLine, out stData))
			{
				stVersionFreeDisplayName = null;
				stParameterList = null;
				return false;
			}

			stVersionFreeDisplayName = stData[INDEX_LIBRARY_DISPLAYNAME];
			stParameterList = stData[INDEX_PARAMETERLIST];
			return true;
		}

		/// <summary>
		/// Internal so that the parameter list node can parse each data row.
		/// </summary>
		internal bool SplitCsvRow(string stLine, out string stVariableName, out string stVariableType, out string stValue)
		{
			string[] stData;
			if (!SplitCsvRow(stLine, out stData))
			{
				stVariableName = null;
				stVariableType = null;
				stValue = null;
				return false;
			}

			stVariableName = stData[INDEX_VARIABLENAME];
			stVariableType = stData[INDEX_VARIABLETYPE];
			stValue = stData[INDEX_VALUE];
			return true;
		}

		internal void AddImportIssue(ImportIssue issue)
		{
			_lstImportIssues.Add(issue);
		}

		#endregion
	}
}
