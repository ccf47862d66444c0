/*
 * Extracts a project archive as a file command. CreateBatchArguments asks for an archive path, and
 * ExecuteBatch takes that single path through a fixed sequence. It optionally inspects the
 * archive, loads its contents, and lets the user choose what to extract. It then closes the
 * current primary project, extracts with a notify handler and opens the extracted project. The
 * nested notify handler remembers which part of the archive is being extracted, so its prompts can
 * offer an "apply to all" answer for each category.
 */
#region Using Directives
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Collections.Generic;

using ELREVIA.ProjectUpdateConfigurator;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.ProjectArchive.Properties;

using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.ProjectArchive {

	//
	//=== FILE COMMAND EXTRACT PROJECT ARCHIVE ======================================
	//

	[TypeGuid("{82CFEC92-88B8-4c43-803D-839D2905E589}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_extract_archive.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Extract_Archive.htm")]
	public class ExtractArchiveCommand : IStandardCommand {

		/// <summary>
		/// The command words under which this command is reached in batch mode.
		/// </summary>
		static readonly string[] BATCH_COMMAND = { "file", "archive", "extract" };

		static readonly Guid GUID_FILEOPENCOMMAND = new Guid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}");
		static readonly Guid GUID_FILECLOSECOMMAND = new Guid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}");

		#region ICommand

		/// <summary>
		/// Returns the chosen file as the only argument, or null when the dialog is cancelled; the
		/// dialog's state is restored and stored under a fixed GUID.
		/// </summary>
		public string[] CreateBatchArguments() {
			var dialog = new OpenFileDialog();
			dialog.DefaultExt = "projectarchive";
			dialog.Filter = Resources.OpenFileDialogFilter;
			dialog.Title = Resources.OpenFileDialogTitle;
			var state_guid = new Guid("{A189C50A-382B-4890-AA45-84D6C19623FF}");
			FileDialogHelper.RestoreState(dialog, state_guid);
			if(dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
				FileDialogHelper.StoreState(dialog, state_guid);
				return new string[] { dialog.FileName };
			}
			return null;
		}

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
			Justification = "")]
		public void ExecuteBatch(string[] arguments) {

			#region check arguments

			if(arguments == null) {
				throw new ArgumentNullException(nameof(arguments));
			}
			if(arguments.Length < 1) {
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			}
			if(arguments.Length > 1) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			}
			// The extraction shows dialogs, so it refuses to run without a main frame.
			if(APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			#endregion

			var pas = new ProjectArchiveService();
			AuthFileStream input = null;
			try {

				#region inspect archive

				// False from the inspection ends the command without extracting.
				if(!InspectArchive(arguments[0], pas)) {
					return;
				}

				#endregion

				#region load archive items

				input = AuthFile.OpenRead(arguments[0]);

				string archiveComment = string.Empty;
				IEnumerable<IProjectArchiveItem> archiveItems = new LList<IProjectArchiveItem>();
				IEnumerable<string> additionalFiles = new LList<string>();
				string remoteAccessInfo = string.Empty;

				// Keeps the load error so that the same message is not shown a second time if
				// extraction fails with it.
				var archiveExtractionException = default(ArchiveExtractionException);
				try {
					pas.LoadArchiveFile(input, out archiveComment, out archiveItems, out additionalFiles, out remoteAccessInfo);
				} catch(ArchiveExtractionException e) {
					// Yes continues with whatever was loaded; No ends the command.
					if(APEnvironment.MessageService.Prompt(e.Message, PromptChoice.YesNo, PromptResult.Cancel, "ExtractArchiveError") == PromptResult.No) {
						return;
					}
					archiveExtractionException = e;
				}

				// The stream is released before the selection dialog and opened again for
				// extraction; the finally block closes it on any early return.
				input.Close();
				input = null;

				#endregion

				#region prompt user

				string proposedExtractPath, extractDirName, selectedCategoryId;
				IEnumerable<IProjectArchiveItem> selectedItems;
				IDictionary<string, string> connectionMap;
				if(pas.SelectArchiveContentsToExtract(
					APEnvironment.FrameForm, arguments[0],
					archiveComment, archiveItems, additionalFiles, remoteAccessInfo,
					out proposedExtractPath, out extractDirName, out selectedCategoryId, out selectedItems, out connectionMap) != DialogResult.OK) {
					return;
				}
				// Opening the extracted project needs the current primary project closed first; if
				// it is still open afterwards, closing did not happen and the command stops.
				if(null != APEnvironment.Engine.Projects.PrimaryProject && APEnvironment.Engine.CommandManager is ICommandManager2) {
					((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_FILECLOSECOMMAND, new string[0]);
					if(null != APEnvironment.Engine.Projects.PrimaryProject) {
						return;
					}
				}

				#endregion

				#region extract archive

				input = AuthFile.OpenRead(arguments[0]);

				var openProject = false;

				try {

					//=== Extract archive: use a notify handler that wraps the prompt service calls
					//=== in order to resolve per-extraction prompt override settings.
					openProject = pas.ExtractArchiveFile(input, proposedExtractPath, extractDirName, selectedCategoryId,
						selectedItems, connectionMap,
						APEnvironment.CreateExtractProjectArchiveNotifyHandler());

				} catch(ArchiveExtractionException e) {

					//=== Don't prompt again if the same error was caught (and prompted) earlier
					if(archiveExtractionException == null || !archiveExtractionException.Message.Equals(e.Message)) {
						// No ends the command; Yes falls through and treats the extraction as
						// usable.
						if(APEnvironment.MessageService.Prompt(e.Message, PromptChoice.YesNo, PromptResult.Cancel, "ExtractArchiveError") == PromptResult.No) {
							return;
						}
					}
					//=== The user decided to continue anyway
					openProject = true;
				}

				//=== Open the extracted project
				if(openProject && proposedExtractPath != null
					&& APEnvironment.Engine.CommandManager is ICommandManager2) {

					((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(
						GUID_FILEOPENCOMMAND, new string[] { proposedExtractPath });
				}

				#endregion

			} catch(Exception e) {
				// Any other failure, including stream or dialog errors, is reported as an error
				// instead of being thrown out of the command.
				APEnvironment.MessageService.Error(e.Message, "ExtractArchiveError", e);
			} finally {
				if(input != null) {
					input.Close();
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns true when there is no inspection service or the inspection throws, so extraction
		/// goes ahead. Otherwise it extracts only the project, with an empty item list and no
		/// notify handler, to a random temporary path. It then hands that file to the inspection
		/// service and returns the service's answer.
		/// </summary>
		static bool InspectArchive(string archive, ProjectArchiveService pas) {
			var projectInspectionService = APEnvironment.ProjectInspectionServiceOrNull;
			if(projectInspectionService != null) {

				var tempExtractionPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				AuthFileStream input = null;
				try {

					input = new AuthFileStream(archive, FileMode.Open, FileAccess.Read, FileShare.Read, true);

					// The category type GUIDs are read from the same stream before it is passed on
					// to the extraction.
					var requiredCategoryGuids = pas.ExtractMissingArchiveCategoryTypes(input);

					pas.ExtractArchiveFile(input, tempExtractionPath, null, null, Enumerable.Empty<IProjectArchiveItem>(), null, null);

					input.Close();

					// The temporarily extracted project is what the inspection service reads.
					input = AuthFile.OpenRead(tempExtractionPath);

					var temporaryBackupMustNotBeDeleted = projectInspectionService.Inspect(input,
						Path.GetFileNameWithoutExtension(archive), requiredCategoryGuids.Distinct(), new string[1] { "--projectarchive=\\\"" + archive + "\\\" " });

					// When the inspection answers true, the project update configurator is also
					// told not to delete its backup.
					if(temporaryBackupMustNotBeDeleted) {
						var projectUpdateConfigurator = APEnvironment.ProjectUpdateConfiguratorOrNull;
						if(projectUpdateConfigurator != null) {
							projectUpdateConfigurator.SetProjectInspectionOptions(ProjectInspectionOptions.DONT_DELETE_BACKUP);
						}
					}
					return temporaryBackupMustNotBeDeleted;
				} catch {
					// ignore all exceptions thrown during project inspection and allow the user to extract anyway
				} finally {
					// This cleanup also runs after the return above, so the temporary file is
					// removed on success as well as on failure.
					if(input != null) {
						input.Close();
					}
					if(AuthFile.Exists(tempExtractionPath)) {
						AuthFile.Delete(tempExtractionPath);
					}
				}
			}
			return true;
		}

		#region IStandardCommand

		public void AddedToUI() { }

		public void RemovedFromUI() { }

		public Guid Category
		{
			// Places the command in the shared file command category.
			get { return Common.GUID_FILECOMMANDCATEGORY; }
		}

		public string Name
		{
			get { return Resources.ExtractArchiveCommandName; }
		}

		public string Description { get { return Resources.ExtractArchiveCommandDescription; } }

		/// <summary>
		/// The tooltip reuses the command name, and both icon sizes are null.
		/// </summary>
		public string ToolTipText { get { return Name; } }

		public Icon SmallIcon { get { return null; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public bool Enabled { get { return true; } }

		/// <summary>
		/// The command is offered in menus and toolbars but never in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		#endregion

		#region Callbacks for NotifyHandler wrapper

		[TypeGuid("{AC8E64ED-237D-4FAB-9780-34FD89BBDC7E}")]
		public class ExtractProjectArchiveNotifyHandler : IExtractProjectArchiveNotifyHandler3 {

			/// <summary>
			/// A new random base for every handler instance, so stored "apply to all" answers are
			/// keyed per extraction and do not carry over to the next one.
			/// </summary>
			readonly string _storedResultKeyBase = Guid.NewGuid().ToString("B");

			bool _extractingProject;
			bool _extractingAdditionalFiles;
			IProjectArchiveCategory _extractingCategory;

			/// <summary>
			/// Builds the stored-result key from the current state. During project extraction the
			/// key is null, so no "apply to all" is offered. Additional files use the base plus
			/// "Additional files", a category uses the base plus its type's full name, and with no
			/// state set the base alone is used.
			/// </summary>
			void GetCurrent(out string storedResultKey, out string categoryDisplayName) {
				if(_extractingProject) {
					storedResultKey = null;
					categoryDisplayName = string.Empty;
				} else if(_extractingAdditionalFiles) {
					storedResultKey = _storedResultKeyBase + "Additional files";
					categoryDisplayName = Resources.AdditionalFiles;
				} else if(null != _extractingCategory) {
					storedResultKey = _storedResultKeyBase + _extractingCategory.GetType().FullName;
					categoryDisplayName = _extractingCategory.Name;
				} else {
					storedResultKey = _storedResultKeyBase;
					categoryDisplayName = string.Empty;
				}
			}

			#region member of IExtractProjectArchiveNotifyHandler interfaces

			public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText) {
				string key, category;
				GetCurrent(out key, out category);

				// Extra text means this prompt carries new information, so any stored answer for
				// the key is cleared and the user is asked again.
				if(stAdditionalText != null && APEnvironment.Engine.MessageService is IMessageService2) {
					((IMessageService2)APEnvironment.Engine.MessageService).ResetStoredResult(key);
				}
				if(stAdditionalText == null) {
					stAdditionalText = string.Empty;
				}

				PromptResult prompt_result;
				var message_ = string.Format(Resources.PromptOverwrite, stItemOrFile, stAdditionalText);
				// Only with a key is the "apply to all" option for the current category offered.
				if(key != null) {
					var toAll = string.Format(Resources.ApplyToAll2, category);
					prompt_result = APEnvironment.MessageService.Prompt(message_, PromptChoice.YesNoCancel, PromptResult.No, toAll, key, "PromptOverwrite", stItemOrFile);
				} else {
					prompt_result = APEnvironment.MessageService.Prompt(message_, PromptChoice.YesNoCancel, PromptResult.No, "PromptOverwrite", stItemOrFile);
				}

				// No, or any unexpected result, skips the item rather than overwriting it.
				switch(prompt_result) {
					case PromptResult.Yes:
						return PromptOverwriteResult.Yes;
					case PromptResult.Cancel:
						return PromptOverwriteResult.Cancel;
					case PromptResult.No:
					default:
						return PromptOverwriteResult.No;
				}
			}

			public PromptErrorResult PromptError(string stItemOrFile, string stReason) {
				var message = string.Format(Resources.PromptError, stItemOrFile, stReason);
				// Only OK goes on. Cancel, which is the default, or any other result cancels the
				// extraction.
				if(APEnvironment.MessageService.Prompt(message, PromptChoice.OKCancel, PromptResult.Cancel, "PromptError") != PromptResult.OK) {
					return PromptErrorResult.Cancel;
				}
				return PromptErrorResult.OK;
			}

			/// <summary>
			/// The three setters and Finish keep at most one of project, additional files or
			/// category as the current state; Finish clears all of them.
			/// </summary>
			public void SetCurrentCategory(IProjectArchiveCategory pac) {
				_extractingProject = false;
				_extractingAdditionalFiles = false;
				_extractingCategory = pac;
			}

			public void SetProjectAsCurrentCategory() {
				_extractingProject = true;
				_extractingAdditionalFiles = false;
				_extractingCategory = null;
			}

			public void SetAdditionalFilesAsCurrentCategory() {
				_extractingProject = false;
				_extractingAdditionalFiles = true;
				_extractingCategory = null;
			}

			public void Finish() {
				_extractingProject = false;
				_extractingAdditionalFiles = false;
				_extractingCategory = null;
			}

			/// <summary>
			/// Unlike PromptOverwrite, this defaults to Yes, and any result other than No or Cancel
			/// also counts as Yes.
			/// </summary>
			public PromptOverwriteResult PromptAbsolutePath(string stFile) {
				string key, category;
				GetCurrent(out key, out category);

				var message = string.Format(Resources.PromptAbsolutePath, stFile);
				var toAll = string.Format(Resources.ApplyToAll2, category);

				switch(APEnvironment.MessageService.Prompt(message, PromptChoice.YesNoCancel, PromptResult.Yes, toAll, key, "PromptAbsolutePath")) {
					case PromptResult.No:
						return PromptOverwriteResult.No;
					case PromptResult.Cancel:
						return PromptOverwriteResult.Cancel;
					case PromptResult.Yes:
					default:
						return PromptOverwriteResult.Yes;
				}
			}
			#endregion
		}
		#endregion
	}
}
