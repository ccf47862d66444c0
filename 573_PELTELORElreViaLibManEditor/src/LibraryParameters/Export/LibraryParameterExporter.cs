/*
 * Exports library parameter lists to CSV files. Export disables the export control, shows the
 * selection dialog and collects the lists from the tree model. It then asks for a target folder,
 * settles name clashes with a single yes/no/cancel prompt, and writes each file. Every early
 * return and every caught IOException still reaches the finally block. That block re-enables the
 * control and switches the root nodes back to the normal tree-table use case, which the dialog's
 * controller had replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
	internal class LibraryParameterExporter
	{
		private readonly ILibraryParameterModelListener _modelListener;
		private readonly LibraryParameterTreeTableModel _parameterTreeTableModel;

		internal LibraryParameterExporter(ILibraryParameterModelListener modelListener, LibraryParameterTreeTableModel parameterTreeTableModel)
		{
			_modelListener = modelListener;
			_parameterTreeTableModel = parameterTreeTableModel;
		}

		internal void Export()
		{
			try
			{
				_modelListener.SetEnabled(EEditorPosition.Export, false);

				// The dialog's constructor rebinds the root nodes to the export use case; the
				// finally block below undoes this on every path.
				ExportParameterDialog exportParameterDialog = new ExportParameterDialog(_parameterTreeTableModel.GetRootNodes());
				if (!_modelListener.DisplayExportSelectionDialog(exportParameterDialog))
				{
					return;
				}

				IEnumerable<LibraryParameterExport> exports = _parameterTreeTableModel.Export();

				string stExportFolder;
				if (!_modelListener.DisplayFolderBrowserDialog(out stExportFolder))
				{
					return;
				}

				// One answer covers all clashing files; when nothing clashes the result is
				// Overwrite, which then has nothing to delete.
				EProcessingBehaviour eProcessingBehaviour = DetermineAlreadyExistingFiles(exports, stExportFolder);
				if (EProcessingBehaviour.Cancel == eProcessingBehaviour)
				{
					return;
				}

				// An IOException stops the loop, so files already written stay and later ones are
				// not written; the message is shown and the method ends normally.
				try
				{
					foreach (LibraryParameterExport export in exports)
					{
						Export(export, stExportFolder, eProcessingBehaviour);
					}
				}
				catch (IOException ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "LibParamExport");
				}
			}
			finally
			{
				_modelListener.SetEnabled(EEditorPosition.Export, true);

				foreach (AbstractTreeTableNode rootNode in _parameterTreeTableModel.GetRootNodes())
				{
					rootNode.SetUsecase(ENodeUsecases.LibraryParameterTreeTableModel, _parameterTreeTableModel);
				}
			}
		}
		
		/// <summary>
		/// Joins the names one per line with no trailing line break; no names gives an empty
		/// string.
		/// </summary>
		private string GetAlreadyExistingFilenames(IEnumerable<string> filesnames)
		{
			LStringBuilder sb = new LStringBuilder();
			bool bAnyFile = false;
			foreach (string fileName in filesnames)
			{
				if (bAnyFile)
				{
					sb.AppendLine();
				}
				sb.Append(fileName);
				bAnyFile = true;
			}

			return sb.ToString();
		}

		private enum EProcessingBehaviour
		{
			Cancel,
			Overwrite,
			Skip
		}

		#region Private

		/// <summary>
		/// Checks every planned path and returns Overwrite when none exists. Otherwise it maps the
		/// prompt answer: Yes overwrites, No skips existing files, and Cancel or any other answer
		/// stops the export. No is passed to the prompt as its default answer.
		/// </summary>
		private EProcessingBehaviour DetermineAlreadyExistingFiles(IEnumerable<LibraryParameterExport> exports, string stExportFolder)
		{
			List<string> existingFilesnames = new List<string>();
			foreach (LibraryParameterExport export in exports)
			{
				if (LongPathFile.Exists(GetExportFilePath(export, stExportFolder)))
				{
					existingFilesnames.Add(GetExportFileName(export));
				}
			}

			if (!existingFilesnames.Any())
			{
				return EProcessingBehaviour.Overwrite;
			}

			string stPrompt = string.Format(Strings.PromptOverwriteExportFiles, GetAlreadyExistingFilenames(existingFilesnames));
			PromptResult promptResult = APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNoCancel, PromptResult.No, "PromptOverwriteExportFiles");
			switch (promptResult)
			{
				case PromptResult.Yes:
					return EProcessingBehaviour.Overwrite;

				case PromptResult.No:
					return EProcessingBehaviour.Skip;

				case PromptResult.Cancel:
					return EProcessingBehaviour.Cancel;

				default:
					return EProcessingBehaviour.Cancel;
			}
		}

		/// <summary>
		/// Display name, underscore, list name and ".csv", e.g. "Lib" and "Params" give
		/// "Lib_Params.csv"; no characters are replaced.
		/// </summary>
		private string GetExportFileName(LibraryParameterExport export)
		{
			return export.VersionFreeDisplayName + "_" + export.ParameterList + ".csv";
		}

		private string GetExportFilePath(LibraryParameterExport export, string stExportFolder)
		{
			string stExportFileName = GetExportFileName(export);
			// Joined with a single backslash, e.g. folder "Out" gives "Out\Lib_Params.csv".
			return stExportFolder + "\\" + stExportFileName;
		}

		private void Export(LibraryParameterExport export, string stExportFolder, EProcessingBehaviour eProcessingBehaviour)
		{
			string stExportFilePath = GetExportFilePath(export, stExportFolder);
			string[] stLines = export.CsvData.ToArray();

			if (LongPathFile.Exists(stExportFilePath))
			{
				if (EProcessingBehaviour.Skip == eProcessingBehaviour)
				{
					return;
				}

				if (EProcessingBehaviour.Overwrite == eProcessingBehaviour)
				{
					LongPathFile.Delete(stExportFilePath, false, false);
				}
			}

			// Catches a file that the Overwrite delete did not remove; the IOException ends the
			// whole write loop in Export.
			if (LongPathFile.Exists(stExportFilePath))
			{
				throw new IOException($"file still exists: {stExportFilePath}");
			}

			WriteAllLines(stExportFilePath, stLines);
		}

		/// <summary>
		/// FileMode.Create creates or truncates the file, FileShare.None blocks other access while
		/// writing, and StreamWriter uses its default UTF-8 encoding.
		/// </summary>
		private static void WriteAllLines(string path, string[] lines)
		{
			using (AuthFileStream fileStream = LongPathFile.Open(path, FileMode.Create, FileAccess.Write, FileShare.None, 1024, FileOptions.None))
			using (StreamWriter sw = new StreamWriter(fileStream))
			{
				foreach (string line in lines)
				{
					sw.WriteLine(line);
				}
			}
		}

		#endregion
	}
}
