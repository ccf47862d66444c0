/*
 * Implements the export command, which writes project objects to an XML file through the
 * platform's export service. ExecuteBatch picks its objects in one of three ways. If the
 * command-line option is set and no arguments are passed, it opens the project if needed and
 * builds the tree from the TTV model. If the option is absent and there are no arguments, it shows
 * a selection dialog and a save dialog. If arguments are passed, it resolves them by name through
 * GetObjectGuid. Each way ends in an ExportServiceConfiguration with plain-text declarations and
 * no folder structure. The export then runs, and a warning is raised for each marked object that
 * was not written.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace ELREVIA.IecXchange
{
	/// <summary>
	/// The fixed type Guid identifies this command to the platform. Its category Guid is the same
	/// one the import command uses.
	/// </summary>
	[TypeGuid("{3D32BD12-9EBB-4153-94C6-415C4537DFB4}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "<Pending>")]
	public class IecXchangeExportCommand : IStandardCommand
	{
		// --------------------------------------------------------------------
		private static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");
		// --------------------------------------------------------------------

		// --------------------------------------------------------------------
		#region IStandardCommand Members
		// --------------------------------------------------------------------
		public Guid Category => GUID_OBJECTCOMMANDCATEGORY;
		// --------------------------------------------------------------------
		public string Name => Resources.ExportIecXchangeCommand_Name;
		// --------------------------------------------------------------------
		public string Description => Resources.ExportIecXchangeCommand_Description;
		// --------------------------------------------------------------------
		public string ToolTipText => Resources.ExportIecXchangeCommand_ToolTip;
		// --------------------------------------------------------------------
		public Icon SmallIcon => (Icon)Resources.IecXchange;
		// --------------------------------------------------------------------
		public Icon LargeIcon => (Icon)Resources.IecXchange_Large;
		// --------------------------------------------------------------------
		public bool Enabled => APEnvironment.Engine?.Projects?.PrimaryProject != null;
		// --------------------------------------------------------------------
		public string[] BatchCommand => new[] { "iec6113110", "export" };
		// --------------------------------------------------------------------
		public string[] CreateBatchArguments()
		{ return new string[0]; }
		// --------------------------------------------------------------------
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "can be this way")]
		public void ExecuteBatch(string[] arguments)
		{
			// --------------------------------------------------------------------
			bool fromCmdLine = false;
			// The file name comes either from the command-line option or from the save dialog. It
			// is only used when no arguments are passed.
			string globalFileName = string.Empty;
			// is the plugin active from command line?
			// iec6113110export <file name>
			string fileName = APEnvironment.Engine.CommandLineManager.GetOption(IecXchangeExportCommandLineOption.CMDLINE_NAME);
			// A null value skips this block, and the dialog or argument path follows. A value that
			// is present but empty prints an invalid-parameter message and ends the command.
			if (fileName != null) //given
			{
				// and is valid?
				if (!string.IsNullOrEmpty(fileName))
				{
					// fromCmdLine later selects the TTV-model path instead of the two dialogs.
					fromCmdLine = true;
					globalFileName = fileName;

					// project given?
					if (APEnvironment.Engine.Projects?.PrimaryProject == null)
					{
						// try to open
						string projectFile = APEnvironment.Engine.CommandLineManager.GetOption("project");
						bool error = false;
						IProject project = null;
						// The finally block runs on every exit from the try. A missing "project"
						// option returns early, and because project is still null, the open-failed
						// message is printed after the invalid-parameter message. An exception
						// from OpenProject also prints that message before it propagates.
						try
						{
							if (string.IsNullOrEmpty(projectFile))
							{ Console.WriteLine(string.Format(Resources.ExportError_InvalidParameter, "project")); return; }
							// The project is opened as the primary, read-only project that
							// provides the language model, so the PrimaryProject checks below find
							// it.
							project = APEnvironment.Engine.Projects.OpenProject(projectFile, new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
						}
						finally
						{
							if (project == null)
							{
								Console.WriteLine(string.Format(Resources.ExportError_ProjectOpenFailed, projectFile));
								error = true;
							}
						}
						if (error)
						{ return; }
					}
				}
				else
				{
					Console.WriteLine(string.Format(Resources.ExportError_InvalidParameter, IecXchangeExportCommandLineOption.CMDLINE_NAME));
					return;
				}
			}

			// prepare error reporting
			IIecXchangeReporter reporter = APEnvironment.IecXchangeReporter;
			// The reporter may be null. Every report call below checks for that before using it.
			if (reporter != null)
			{ reporter.ClearMessages(); }

			// get project
			if (APEnvironment.Engine.Projects?.PrimaryProject == null)
			{ throw new ArgumentNullException("arguments", Resources.ExportError_NoOpenProject); }
			// The handle ties the structure tree, export objects and reported messages to the
			// primary project.
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IProjectStructure tree = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);

			// prepare export objs
			LList<IIecXchangeExportObject> exportObjs = new LList<IIecXchangeExportObject>();
			// Each branch of the following if assigns config before the export runs.
			ExportServiceConfiguration config;
			if (arguments == null || arguments.Length == 0)
			{
				// ----- interactively -----
				if (fromCmdLine)
				{
					// create an object tree based on the TTV-Model
					exportObjs = ExportTTModel.CreateObjectTreeFromTTVModel(new ExportTTModel(APEnvironment.Engine.Projects.PrimaryProject.Handle), reporter);
				}
				else
				{
					try
					{
						IecXchangeExportDialog dlg = new IecXchangeExportDialog();
						// Cancelling the selection dialog ends the command before any file is
						// created.
						if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
						{ return; }
						// This cast is inside the try, so a failure here is reported like any
						// other dialog error.
						exportObjs = (LList<IIecXchangeExportObject>)dlg.Model.ExportObjects;
					}
					catch (Exception e)
					{
						string msg = Resources.ExportError_Dialog + ": " + e.Message + "'";
						Console.WriteLine(msg);
						// Line breaks in the stack trace are rewritten with Environment.NewLine
						// for console output.
						Console.WriteLine(e.StackTrace.Replace("\r\n", Environment.NewLine));
						if (reporter != null)
						{ reporter.ReportError(msg); }
						return;
					}

					SaveFileDialog save = new SaveFileDialog
					{
						Title = Resources.SaveFileDialogTitle,
						DefaultExt = "xml",
						Filter = Resources.FileDialogFilter
					};
					// This fixed Guid keys the remembered dialog state, which RestoreState reads
					// and StoreState writes.
					Guid sfdGuid = new Guid("{2EA22D11-E38F-4055-9E8A-7487B6EF6861}");
					FileDialogHelper.RestoreState(save, sfdGuid);
					// The suggested name is the project file name with an .xml extension. For
					// example, a project "Plant.project" suggests "Plant.xml".
					save.FileName = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path) + ".xml";
					if (save.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
					{ return; }
					// The dialog state is stored only after the user confirms with OK.
					FileDialogHelper.StoreState(save, sfdGuid);
					globalFileName = save.FileName;
				}

				// debug output
				DebugHelper.ConsoleOutputObjectTree(exportObjs.ToArray(), 0);

				// ----- interactively/cmdline -----
				// export
				IIecXchangeExportSettings settings = APEnvironment.IecXchangeExportService.CreateExportSettings();
				// Both branches use the same settings: declarations as plain text and no folder
				// structure.
				settings.ExportDeclarationsAsPlainText = true;
				settings.ExportFolderStructure = false;
				// FileMode.Create makes a new file or overwrites an existing one at that path.
				config = new ExportServiceConfiguration
				{
					Stream = new AuthFileStream(globalFileName, System.IO.FileMode.Create),
					Reporter = reporter,
					ProjectHandle = projectHandle,
					Objects = exportObjs,
					Settings = settings
				};
			}
			else
			{
				// ----- from command line -----
				if (arguments.Length < 2)
				{ throw new ArgumentException("Invalid number of arguments", nameof(arguments)); }
				// The first argument is the output file, and each further argument is an object
				// name. For example, {"out.xml", "PLC_PRG", "GVL"} exports two objects into
				// out.xml.
				string file = arguments[0];
				for (int iArg = 1; iArg < arguments.Length; iArg++)
				{
					string objName = arguments[iArg];
					// GetObjectGuid returns Guid.Empty when no object has this name, which leaves
					// node null.
					Guid objectGuid = this.GetObjectGuid(projectHandle, objName);
					IPSNode node = null;
					if (objectGuid != Guid.Empty)
					{
						node = tree.FindNode(objectGuid, true);
					}
					if (node != null)
					{
						IIecXchangeExportObject exportObj = APEnvironment.IecXchangeExportService.CreateExportObject(node);
						if (exportObj != null)
						{
							exportObjs.Add(exportObj);
							// An object that was added skips the warning below. An unknown name, a
							// missing node, or a null export object each fall through to that
							// warning.
							continue;
						}
					}
					// the object could not be exported => generate a warning
					if (reporter != null)
					{ reporter.ReportWarning(projectHandle, objectGuid, string.Format(Resources.ExportWarning_ObjectNotFound, objName)); }
				}
				// export
				IIecXchangeExportSettings settings = APEnvironment.IecXchangeExportService.CreateExportSettings();
				settings.ExportDeclarationsAsPlainText = true;
				settings.ExportFolderStructure = false;
				config = new ExportServiceConfiguration
				{
					Stream = new AuthFileStream(file, System.IO.FileMode.Create),
					Reporter = reporter,
					ProjectHandle = projectHandle,
					Objects = exportObjs,
					Settings = settings
				};
			}

			// Any exception from the export, or from the check after it, is printed and reported
			// as an error rather than rethrown.
			try
			{
				APEnvironment.IecXchangeExportService.Export(config);

				// report every object that was marked for export but has not been exported,
				// and mark it as exported.
				foreach (IIecXchangeExportObject rootObj in exportObjs)
				{
					// Only descendants that were marked but not flagged as exported are reported.
					// Export objects such as the union type set the flag themselves, even when
					// they only warn.
					foreach (IIecXchangeExportObject obj in rootObj.Descendents.Where(d => !d.HasBeenExported && d.MarkedForExport))
					{
						if (reporter != null)
						{ reporter.ReportWarning(obj.ProjectHandle, obj.ObjectGuid, string.Format(Resources.ExportWarning_CouldNotBeExported, obj.Type, obj.Name)); }
						// Setting the flag after warning means a later pass over the same tree
						// would not report this object again.
						obj.HasBeenExported = true;
					}
				}
			}
			catch (Exception e)
			{
				string msg = Resources.ExportError_Exception + ": '" + e.Message + "'";
				Console.WriteLine(msg);
				Console.WriteLine(e.StackTrace.Replace("\r\n", Environment.NewLine));
				if (reporter != null)
				{ reporter.ReportError(msg); }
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
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "temporary, until dialog exists")]
		private Guid GetObjectGuid(int iProjHandle, string stObjName)
		{
			// The method walks every object with the given name. It returns the first POU, task
			// configuration or GVL it finds. If none of those match, it returns the last object of
			// any other type, and Guid.Empty when nothing matches. For example, matches [unhandled
			// A, GVL B] give B, and [unhandled A, unhandled C] give C.
			Guid ret = Guid.Empty;

			foreach (Guid sGuid in APEnvironment.ObjectMgr.GetAllObjects(iProjHandle, stObjName))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, sGuid);
				// These type checks use IsAssignableFrom, so derived interfaces and
				// implementations also match.
				if (typeof(IPOUObject3).IsAssignableFrom(stub.ObjectType))
				{
					Console.WriteLine(string.Format("POUObject: Name={0}, ObjectType={1}, Guid={2}", stub.Name, stub.ObjectType, sGuid));
					foreach (Type subType in stub.EmbeddedObjectTypes)
					{
						if (typeof(IVarDeclObject).IsAssignableFrom(subType))
						{ Console.WriteLine("- has IVarDeclObject"); }
						else if (typeof(ISTImplementationObject).IsAssignableFrom(subType))
						{ Console.WriteLine("- has ISTImplementationObject"); }
						else
						{ Console.WriteLine(string.Format("- has EmbeddedType '{0}'", subType)); }
					}
					ret = sGuid;
					break;
				}
				else if (typeof(ITaskConfigObject).IsAssignableFrom(stub.ObjectType))
				{
					Console.WriteLine(string.Format("TaskConfigObject: Name={0}, ObjectType={1}, Guid={2}", stub.Name, stub.ObjectType, sGuid));
					// The tasks are read from the loaded object, and each task's POUs are listed
					// on the console.
					foreach (ITaskObject task in ((ITaskConfigObject)(stub as IMetaObject).Object).Tasks)
					{
						Console.WriteLine("- has Task '" + task.Name + "'");
						foreach (IPouObject pou in task.POUs)
						{
							Console.WriteLine("- references POU '" + pou.Name + "'");
						}
					}
					ret = sGuid;
					break;
				}
				else if (typeof(IGVLObject).IsAssignableFrom(stub.ObjectType))
				{
					Console.WriteLine(string.Format("GVLObject: Name={0}, ObjectType={1}, Guid={2}", stub.Name, stub.ObjectType, sGuid));
					foreach (Type subType in stub.EmbeddedObjectTypes)
					{
						if (typeof(IVarDeclObject).IsAssignableFrom(subType))
						{ Console.WriteLine("- has IVarDeclObject"); }
						else
						{ Console.WriteLine(string.Format("- has EmbeddedType '{0}'", subType)); }
					}
					ret = sGuid;
					break;
				}
				else
				{
					Console.WriteLine(string.Format(
						"UNHANDLED TYPE -- Name={0}, ObjectType={1}, Guid={2}, hasEmbeddedTypes={3}",
						stub.Name, stub.ObjectType, sGuid, stub.EmbeddedObjectTypes != null && stub.EmbeddedObjectTypes.Length > 0));
					// There is no break here, so the search continues. A later POU, task
					// configuration or GVL with the same name still takes precedence.
					ret = sGuid;
				}
			}
			return ret;
		}
		// --------------------------------------------------------------------
	}
}
