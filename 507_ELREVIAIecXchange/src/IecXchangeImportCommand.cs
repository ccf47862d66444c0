/*
 * Implements the import command, which reads an XML exchange file into the primary project through
 * the import service. ExecuteBatch takes the file name from the command-line option or an
 * open-file dialog. It opens the file with a new reporter and builds an ImportServiceConfiguration
 * whose parent is the single selected project node. From the command line it marks every object,
 * calls OnDialogFinished directly, then saves the project. Interactively it shows an ImportDialog
 * whose finish event calls OnDialogFinished. There the import runs inside one undo compound action
 * and a progress operation, and errors are added to the message storage.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.IecXchange
{
	/// <summary>
	/// The fixed type Guid identifies this command to the platform.
	/// </summary>
	[TypeGuid("{EB1E1CAD-288F-4F19-8AD1-9E006F0154E8}")]
	public class IecXchangeImportCommand : IStandardCommand
	{
		// --------------------------------------------------------------------
		private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");
		// --------------------------------------------------------------------

		// --------------------------------------------------------------------
		public void OnDialogFinished(ImportDialog dialog, ImportServiceConfiguration config, DialogResult result)
		{
			// --------------------------------------------------------------------

			// close GUI
			dialog?.Close();
			// ignore if not 'ok'
			if (result != DialogResult.OK)
			{ return; }

			// get the current UndoManager
			IUndoManager umanager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			// get the current progress service
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			// All changes made by the import form one compound undo action. The finally block ends
			// that action and finishes the progress operation, even after a cancel or an error.
			try
			{
				// create single AE that will cover all actions during import
				umanager?.BeginCompoundAction("IecXchange");
				// lengthy operation is abortable
				progress.Abortable = true;
				// set levels
				progress.NextTask(Resources.ImportingObjects_Task, 1, Resources.ImportingObjects_Unit);
				// Aborting through the abortable progress shows up as OperationCanceledException,
				// which is logged as a warning. Any other exception is logged as an error.
				APEnvironment.IecXchangeImportService.Import(config);
			}
			catch (OperationCanceledException e)
			{
				IecXchangeMessage message = new IecXchangeMessage(Resources.ImportWarning_Canceled + ": " + e.Message, Severity.Warning);
				APEnvironment.MessageStorage.AddMessage(new IecXchangeMessageCategory(), message);
			}
			catch (Exception e)
			{
				IecXchangeMessage message = new IecXchangeMessage(e.Message, Severity.Error);
				APEnvironment.MessageStorage.AddMessage(new IecXchangeMessageCategory(), message);
			}
			finally
			{
				// clear tasks
				progress.Finish();
				// close compound action
				umanager?.EndCompoundAction();
			}
		}
		// --------------------------------------------------------------------

		// --------------------------------------------------------------------
		#region IStandardCommand Members
		// --------------------------------------------------------------------
		public Guid Category => GUID_OBJECTCOMMANDCATEGORY;
		// --------------------------------------------------------------------
		public string Name => Resources.ImportIecXchangeCommand_Name;
		// --------------------------------------------------------------------
		public string Description => Resources.ImportIecXchangeCommand_Description;
		// --------------------------------------------------------------------
		public string ToolTipText => Resources.ImportIecXchangeCommand_ToolTip;
		// --------------------------------------------------------------------
		public Icon SmallIcon => (Icon)Resources.IecXchange;
		// --------------------------------------------------------------------
		public Icon LargeIcon => (Icon)Resources.IecXchange_Large;
		// --------------------------------------------------------------------
		public bool Enabled => APEnvironment.Engine?.Projects?.PrimaryProject != null;
		// --------------------------------------------------------------------
		public string[] BatchCommand => new[] { "iec6113110", "import" };
		// --------------------------------------------------------------------
		public string[] CreateBatchArguments()
		{ return new string[0]; }
		// --------------------------------------------------------------------
		public void ExecuteBatch(string[] arguments)
		{
			// The stream starts as null so that the finally block closes it only if it was opened.
			AuthFileStream file = null;

			try
			{
				// ----------------------------------------------------------
				// check cmdline
				bool useFileFromCmdLine = CommandLineOptionActive(arguments, out string fileName);

				// get stream
				if (!useFileFromCmdLine)
				{
					OpenFileDialog openFileDialog = new OpenFileDialog
					{
						Filter = Resources.FileDialogFilter
					};
					// Cancelling returns at once, and the finally block then sees file as null.
					if (openFileDialog.ShowDialog() != DialogResult.OK)
					{ return; }
					fileName = openFileDialog.FileName;

				}
				// FileMode.Open needs an existing file. Otherwise the exception is caught below
				// and stored as an error message.
				file = new AuthFileStream(fileName, FileMode.Open);

				// validate project
				int projectHandle;
				// The selected node becomes the parent object for the import, or Guid.Empty if the
				// selection is not exactly one node.
				Guid groupObject = IecXchangeImportCommand.GetSelectedObjectGuid(out projectHandle);
				// The import continues only when the handle belongs to the current primary
				// project.
				if (projectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				{ return; }

				// ----------------------------------------------------------
				// open file
				IecXchangeReporter reporter = new IecXchangeReporter();
				// The reporter collects messages while the file is opened and imported. Schema
				// errors are caught below and stored with their line and position.
				IIecXchangeFile iXFile = APEnvironment.IecXchangeImportService.Open(file, reporter);
				ImportServiceConfiguration config = new ImportServiceConfiguration
				{
					File = iXFile,
					ParentObjectGuid = groupObject,
					ProjectHandle = projectHandle,
					Reporter = reporter
				};

				// ----------------------------------------------------------
				// interactive/cmdline
				if (useFileFromCmdLine)
				{
					// select all data to be imported
					SelectAllObjects(config.File.Objects);
					// Passing a null dialog is allowed, because OnDialogFinished closes the dialog
					// with a null-conditional call.
					OnDialogFinished(null, config, DialogResult.OK);
					// explicit save project
					APEnvironment.Engine.Projects.PrimaryProject.Save();
				}
				else
				{
					// The import itself runs later, when the dialog raises OnDialogFinish with its
					// result.
					ImportDialog dialog = new ImportDialog();
					dialog.Initialize(config);
					dialog.Show(APEnvironment.FrameForm);
					dialog.OnDialogFinish += OnDialogFinished;
				}
			}
			catch (XmlSchemaValidationException e)
			{
				IecXchangeMessage message = new IecXchangeMessage($"{Resources.ImportError_FileSchemaError}: {e.Message} Line:{e.LineNumber} Position:{e.LinePosition}", Severity.Error);
				APEnvironment.MessageStorage.AddMessage(new IecXchangeMessageCategory(), message);
			}
			catch (Exception e)
			{
				IecXchangeMessage message = new IecXchangeMessage(e.Message, Severity.Error);
				APEnvironment.MessageStorage.AddMessage(new IecXchangeMessageCategory(), message);
			}
			finally
			{
				// The stream is closed on every path out of the try, including the early returns.
				file?.Close();
			}
		}
		// --------------------------------------------------------------------
		public bool IsVisible(bool bContextMenu)
		{ return !bContextMenu; } // do not show this for context menus
								  // --------------------------------------------------------------------
		public void AddedToUI()
		{ }
		// --------------------------------------------------------------------
		public void RemovedFromUI()
		{ }
		// --------------------------------------------------------------------
		#endregion
		// --------------------------------------------------------------------

		// --------------------------------------------------------------------
		private bool CommandLineOptionActive(string[] arguments, out string fileName)
		{
			// get (maybe) given options
			fileName = APEnvironment.Engine.CommandLineManager.GetOption(IecXchangeImportCommandLineOption.CMDLINE_NAME);
			// option not valid or empty
			if (string.IsNullOrEmpty(fileName))
			{ return false; }

			// primary project active?
			if (APEnvironment.Engine.Projects?.PrimaryProject == null)
			{
				// no arguments given
				if (arguments == null || arguments.Length == 0)
				{
					// This message is printed when no project path argument exists. The method
					// still returns true, because it returns false only when the option is absent
					// or empty.
					Console.WriteLine(string.Format("Invalid or missing argument for command {0}.", string.Join(" ", BatchCommand)));
					return true;
				}

				// With no primary project open, arguments[0] is the path of a new project to
				// create.
				string project = arguments[0];
				if (string.IsNullOrEmpty(project))
				{
					Console.WriteLine(string.Format("Invalid or missing argument for command {0}.", string.Join(" ", BatchCommand)));
					return true;
				}


				// if no file name is given use a default name
				string projectFileName = Path.GetFileName(project);
				// A path ending in a separator has an empty file name. In that case a name is
				// built from the path's hash code and the path is used as the folder, so
				// "projects\" becomes "projects\imported_project_<hash>.project".
				if (string.IsNullOrEmpty(Path.GetFileName(project)))
				{
					projectFileName = "imported_project_" + project.GetHashCode() + ".project";
					project = Path.Combine(project, projectFileName);
				}

				try
				{
					// The new project is created with only the Primary attribute, so the later
					// PrimaryProject accesses refer to it.
					APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(project), projectFileName, new Guid[] { ProjectAttributes.Primary });
				}
				catch
				{
					// Every creation failure ends up here. The message says so when a file already
					// exists at that path.
					string sError = "Failed to create the project " + project + ".";
					if (AuthFile.Exists(project))
					{ sError += " File already exists."; }
					Console.WriteLine(sError);
					return true;
				}
			}

			// ignore other arguments
			return true;
		}
		// --------------------------------------------------------------------
		// select ALL stuff in the file (of top level data)
		private static void SelectAllObjects(List<IIecXchangeImportObject> objects)
		{
			// iterate...
			foreach (IIecXchangeImportObject obj in objects)
			{
				// Each object at every depth is marked, because the method recurses into the
				// children.
				obj.MarkedForImport = true;
				// ToList copies the children into a list, and a null or empty child set stops the
				// recursion.
				List<IIecXchangeImportObject> children = obj.Children?.ToList();
				if (children != null && children.Count > 0)
				{ SelectAllObjects(children); }
			}
		}
		// --------------------------------------------------------------------
		internal static Guid GetSelectedObjectGuid(out int projectHandle)
		{
			// The handle is -1 when no project is open, and the method then returns Guid.Empty.
			projectHandle = -1;
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null) { return Guid.Empty; }
			projectHandle = project.Handle;
			// Only a selection of exactly one node gives a parent. No selection, or several
			// selected nodes, give Guid.Empty.
			if (project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1)
			{ return project.SelectedSVNodes[0].ObjectGuid; }
			return Guid.Empty;
		}
		// --------------------------------------------------------------------
	}
}
