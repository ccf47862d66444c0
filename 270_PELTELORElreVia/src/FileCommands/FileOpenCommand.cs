/*
 * Implements the "file open" batch command. ExecuteBatch takes a path, an optional project-origin
 * GUID and an optional interactive flag. It refuses paths inside the library repository and
 * compiled-library paths with an error message, and hands any other path to
 * FileCommandHelper.OpenProject. CreateBatchArguments turns the standard open-file dialog's result
 * into those three strings. On the engine's UIReady event it first tries the "project"
 * command-line option, then "projectarchive", then the startup open dialog, and reports failures
 * through the message service.
 */
using System;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.FileCommands.Properties;
using PELTELOR.ElreVia.MessageService;

namespace PELTELOR.ElreVia.FileCommands
{
	[TypeGuid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_open_project.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/open_project.htm")]
	public class FileOpenCommand : IStandardCommand, ICommand
	{
		private static readonly string[] BATCH_COMMAND = new string[2] { "file", "open" };

		public void AddedToUI()
		{
			APEnvironment.Engine.UIReady += OnEngineUIReady;
		}

		public void RemovedFromUI()
		{
			APEnvironment.Engine.UIReady -= OnEngineUIReady;
		}

		public string[] BatchCommand => BATCH_COMMAND;

		public Guid Category => FileCommandCategory.Guid;

		public string Description => Resources.FileOpenDescription;

		public bool Enabled => true;

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			}
			if (arguments.Length > 3)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
			}
			string arg = arguments[0];
			// Defaults used when the optional arguments are missing.
			Guid projectOriginId = Guid.Empty;
			bool interactive = false;
			try
			{
				if (arguments.Length > 1)
				{
					projectOriginId = new Guid(arguments[1]);
				}
			}
			catch
			{
				// Any failure while building the GUID is reported as a wrong type for argument
				// index 1.
				throw new BatchWrongArgumentTypeException(BatchCommand, 1, "GUID");
			}
			try
			{
				if (arguments.Length > 2)
				{
					// bool.Parse ignores case, so it accepts the "True" or "False" text that
					// CreateBatchArguments produces with bool.ToString.
					interactive = bool.Parse(arguments[2]);
				}
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(BatchCommand, 2, "bool");
			}
			// The repository check runs before the compiled-library check. A path matching either
			// one is reported and not opened.
			if (FileCommandHelper.IsPathInLibraryRepository(arg))
			{
				string format = Resources.ProjectIsInLibraryRepository;
				string text = string.Format(format, arg);
				APEnvironment.MessageService.Error(text, "FileOpenPathIsInLibraryRepository", arg);
			}
			else if (APEnvironment.CompiledLibraryCreator.IsCompiledLibraryPath(arg))
			{
				string format2 = Resources.ProjectIsACompiledLibrary;
				string text2 = string.Format(format2, arg);
				APEnvironment.MessageService.Error(text2, "FileOpenPathIsACompiledLibrary", arg);
			}
			else
			{
				FileCommandHelper.OpenProject(arg, interactive, projectOriginId);
			}
		}

		public Icon LargeIcon => SmallIcon;

		public string Name => Resources.FileOpenName;

		public Icon SmallIcon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileOpen.ico");

		public string ToolTipText => Name;

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string[] CreateBatchArguments()
		{
			string title = Resources.FileOpenTitle;
			if (FileCommandHelper.DisplayStandardOpenFileDialog(title, out var stFileName, out var projectOriginId, out var interactive))
			{
				return new string[3]
				{
					stFileName,
					projectOriginId.ToString(),
					interactive.ToString()
				};
			}
			return null;
		}

		private void OnEngineUIReady()
		{
			try
			{
				// If the engine is not an IEngine9, this cast throws, and the general catch below
				// turns it into an error message.
				string option = ((IEngine9)APEnvironment.Engine).CommandLineManager.GetOption("project");
                if (option != null)
                {
                    // Only the path is passed, so the project opens with Guid.Empty and
                    // non-interactive.
                    ExecuteBatch(new string[] { option });
                    return;
                }
                {
				    string option2 = ((IEngine9)APEnvironment.Engine).CommandLineManager.GetOption("projectarchive");
                    if (option2 != null)
                    {
                        // If the command manager is not an ICommandManager2, the archive option is
                        // ignored and control falls through to the startup-dialog check.
                        if (APEnvironment.Engine.CommandManager is ICommandManager2 iCommandManager)
                        {
                            string text = option2;
                            try
                            {
                                // Returns only when extraction succeeds. Any exception is
                                // swallowed, and the startup-dialog check still runs.
                                iCommandManager.ExecuteCommand(FileCommandHelper.GUID_EXTRACTARCHIVECOMMAND, new string[] { text });
                                return;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
				if (APEnvironment.Engine.Frame != null && FileCommandHelper.GetEffectiveAtStartup() == AtStartup2.ShowOpenProjectDialogBox)
				{
					// Null means the dialog was cancelled, so nothing is opened.
					string[] args = CreateBatchArguments();
                    if (args != null)
                    {
                        ExecuteBatch(args);
					}
				}
			}
			catch (DirectoryNotFoundException ex)
			{
				// Missing files and missing directories both produce the CmdlineProjectNotFound
				// message, formatted with the exception's message.
				string format = Resources.CmdlineProjectNotFound;
				string text2 = string.Format(format, ex.Message);
				APEnvironment.MessageService.Error(text2, "FileOpenDirectoryNotFound", ex);
			}
			catch (FileNotFoundException ex2)
			{
				string format2 = Resources.CmdlineProjectNotFound;
				string text3 = string.Format(format2, ex2.Message);
				APEnvironment.MessageService.Error(text3, "FileOpenFileNotFound", ex2);
			}
			catch (SilentOperationCancelledException)
			{
			}
			catch (Exception ex3)
			{
				// Any other failure, including a failed cast, is shown using the exception's own
				// message.
				APEnvironment.MessageService.Error(ex3.Message, "FileOpenException", ex3);
			}
		}
	}
}
