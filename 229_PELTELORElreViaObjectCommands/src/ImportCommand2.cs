/*
 * Imports objects from one or more export files chosen by the user into the primary project.
 * ExecuteBatch reads every StructuredView section of the files into object stream entries and
 * makes sure the add-ons for their types are available. It then shows a modeless import dialog,
 * widens the user's selection with dependent entries and pastes them through DoImport. DoImport
 * passes paste, conflict and skip events to a progress reporter; the nested default reporter
 * settles conflicts from each entry's preset resolution and asks the user about the rest. While
 * the dialog is open, _bDialogOpen keeps the command disabled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.OnlineHelp;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	#region Class ImportCommand2
	/// <summary>
	/// Standard object command, also reachable as the batch command "project import2". It needs the
	/// interactive frame because it shows file, import and progress dialogs.
	/// </summary>
	[TypeGuid("{10D76368-2418-4935-B52E-4EEA72CEDBE8}")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_import.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Import.htm")]
	[AssociatedOnlineHelpTopic(@"core.ObjectCommands.Objects.chm::/Import....htm")]
	public class ImportCommand2 : IStandardCommand
	{
		/// <summary>
		/// Identifies the standard command that CheckForMissingAddOns runs through ICommandManager3
		/// once the missing types have been resolved.
		/// </summary>
		private readonly Guid _guidInstallRequiredAddOnsCommand = new Guid("{4A7684A8-E0F8-4B99-92A5-0CDEA133BC87}");
		/// <summary>
		/// Default reporter that DoImport creates when its caller passes none. It writes paste
		/// events as messages into the export/import category and answers name conflicts.
		/// </summary>
		private class ProgressReporter : INativeImportProgressReporter
		{
			/// <summary>
			/// Object GUIDs whose entries preset Overwrite; a conflict on one of them is
			/// overwritten without asking.
			/// </summary>
			private readonly List<Guid> _objectsToReplace = new List<Guid>();
			/// <summary>
			/// Object GUIDs whose entries preset Rename; a conflict on one of them is pasted
			/// without overwriting and without asking.
			/// </summary>
			private readonly List<Guid> _objectsToRename = new List<Guid>();

			/// <summary>
			/// Sorts entries by their preset conflict resolution. Entries with no resolution, or
			/// with any value other than Rename or Overwrite, are recorded nowhere, so their
			/// conflicts reach the user prompt. A GUID is stored once even if several entries carry
			/// it.
			/// </summary>
			internal ProgressReporter(IEnumerable<IPSObjectStreamEntry> entries)
			{
				foreach (IPSObjectStreamEntry entry in entries)
				{
					if (entry is IHasConflictResolution objectWithConflictResolution)
					{
						if (objectWithConflictResolution.ConflictResolution.HasValue)
						{
							Guid guid = entry.MetaObject.ObjectGuid;
							if (objectWithConflictResolution.ConflictResolution.HasValue)
							{
								switch (objectWithConflictResolution.ConflictResolution.GetValueOrDefault())
								{
									case ConflictResolve.Rename:
										if (!_objectsToRename.Contains(guid))
											_objectsToRename.Add(guid);
										continue;
									case ConflictResolve.Overwrite:
										if (!_objectsToReplace.Contains(guid))
											_objectsToReplace.Add(guid);
										break;
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Every pasted node gets a progress message; a node whose paste raised an exception
			/// also gets an error message with that exception.
			/// </summary>
			public void HandleProgress(object sender, StructuredViewPasteNodeEventArgs e)
			{
				APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportProgressMessage(e.Name));
				if (e.Exception != null)
				{
					APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportErrorMessage(e.Name, e.Exception));
				}
			}

			/// <summary>
			/// Sets overwrite flags for preset conflicts first and prompts only for the remaining
			/// names. If nothing is left to ask, the paste continues without a dialog.
			/// </summary>
			public void HandleConflict(object sender, StructuredViewPasteConflictEventArgs e)
			{
				List<string> conflicts = new List<string>(e.Conflicts.Length);
				for (int i = 0; i < e.Conflicts.Length; ++i)
				{
					Guid guid = e.Conflicts[i].NewObjectGuid;
					if (_objectsToReplace.Contains(guid))
						e.SetOverwriteFlag(i, true);
					else if (_objectsToRename.Contains(guid))
						e.SetOverwriteFlag(i, false);
					else
						conflicts.Add(e.Conflicts[i].Name);
				}

				if (conflicts.Count == 0)
					return;

				string[] conflictNames = conflicts.ToArray();
				// The prompt returns one bool per name in conflictNames, in the same order. Any
				// answer other than OK cancels the whole paste.
				if (APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptImportConflict"), conflictNames, PromptChoice.OKCancel, PromptResult.OK, out bool[] overwrite, "PromptImportConflict", conflictNames) == PromptResult.OK)
				{
					// j advances only for conflicts that were not preset, so answers stay aligned
					// with the prompted names. Example: conflicts [A(overwrite), B, C(rename), D]
					// prompt for B and D; overwrite[0] goes to index 1 and overwrite[1] to index
					// 3.
					for (int i = 0, j = 0; i < e.Conflicts.Length; ++i)
					{
						Guid guid = e.Conflicts[i].NewObjectGuid;
						if (!_objectsToReplace.Contains(guid) && !_objectsToRename.Contains(guid))
							e.SetOverwriteFlag(i, overwrite[j++]);
					}
				}
				else
					e.Cancel = true;
			}

			/// <summary>
			/// Each skipped object name becomes its own skip message.
			/// </summary>
			public void HandleSkip(object sender, StructuredViewPasteSkipEventArgs e)
			{
				if (e.ObjectNames.Length > 0)
				{
					foreach (string name in e.ObjectNames)
						APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportSkipMessage(name));
				}
			}
		}

		public ImportCommand2() { }
		/// <summary>
		/// True from the moment the import dialog is shown until it is closed. Enabled reads it so
		/// the command cannot start a second dialog.
		/// </summary>
		private bool _bDialogOpen;

		static readonly string[] BATCH_COMMAND = new string[] { "project", "import2" };

		private static readonly Guid GUID_DUMMYSTRUCTUREDVIEW = new Guid("{7FFAC5A5-01DA-42c4-96F5-5ADE0CF8E158}");
		/// <summary>
		/// Archive reader tried first when parsing a StructuredView. GUID_XMLARCHIVEREADER is the
		/// fallback if it throws.
		/// </summary>
		private static readonly Guid GUID_COMPACTXMLARCHIVEREADER = new Guid("{6F129F88-6420-403f-B776-7752427BD61F}");
		private static readonly Guid GUID_XMLARCHIVEREADER = new Guid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}");
		private static readonly Guid GUID_COMPACTXMLARCHIVEWRITER = new Guid("{47B44770-18B8-4F47-92CC-AD8DD6B5B1B9}");

		/// <summary>
		/// Blocks the UI thread until a message is queued. Paired with Application.DoEvents, it
		/// lets the polling loops below wait without spinning.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool WaitMessage();

		/// <summary>
		/// Shows one message box for the outcome of DoImport. CouldNotImport, and any value not
		/// listed, shows nothing.
		/// </summary>
		public static void ReportFinish(NativeXmlImportResult result)
		{
			switch (result)
			{
				case NativeXmlImportResult.ExceptionDuringImport:
					APEnvironment.MessageService.Warning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorsDuringImport"), "ErrorsDuringImport");
					break;
				case NativeXmlImportResult.OKButSkippedObjects:
					APEnvironment.MessageService.Warning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringImportButSomeObjectsWereSkipped"), "NoErrorsDuringImportButSomeObjectsWereSkipped");
					break;
				case NativeXmlImportResult.Ok:
					APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringImport"), "NoErrorsDuringImport");
					break;
			}
		}

		#region IStandardCommand Members

		/// <summary>
		/// No arguments are produced, matching ExecuteBatch, which rejects any.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}

		public string Name
		{
			get { return Strings.ImportName; }
		}

		public string Description
		{
			get { return Strings.ImportDescription; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			// The command needs a primary project and no open import dialog.
			get { return (APEnvironment.Engine.Projects.PrimaryProject != null) && (!_bDialogOpen); }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Offered only in menus and toolbars, never in context menus.
			return !bContextMenu;
		}

		public String[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Throws if arguments is null or not empty, or if there is no frame to host the dialogs.
		/// Returns quietly when there is no primary project or the user cancels a step.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj == null)
				return;

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "export";
			dlg.Filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportFilter");
			dlg.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportTitle");
			// Several export files can be picked; ReadEntries merges their entries into one array.
			dlg.Multiselect = true;

			// Key under which the dialog's last folder is remembered. It is restored before
			// showing and stored only after OK.
			Guid userFolderContext = new Guid("{1E6DC251-05B9-4d24-BC25-757F5A12436A}");
			FileDialogHelper.RestoreState(dlg, userFolderContext);

			if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return;

			FileDialogHelper.StoreState(dlg, userFolderContext);

			// Null means no usable project structure, an aborted read or a read error already
			// shown to the user. The profile outputs are not used further here.
			var entriesToImport = ReadEntries(prj.Handle, dlg.FileNames, out Profile profile, out string profileName);
			if (entriesToImport == null)
				return;

			if (!CheckForMissingAddOns(entriesToImport, prj))
				return;

			INavigatorControl navigatorControl = FindNagivator();
			if (navigatorControl != null)
			{
				// The navigator's grandparent control is re-enabled before the dialog appears.
				// Nothing is done if the navigator or either parent is missing.
				if (navigatorControl.Control.Parent?.Parent != null)
				{
					navigatorControl.Control.Parent.Parent.Enabled = true;

				}
			}

			// The dialog is modeless; the loop below pumps messages and checks DialogResult after
			// each one. It ends only on OK or Cancel, and any other result keeps it waiting.
			ImportDialog importDialog = new ImportDialog();
			importDialog.Initialize(entriesToImport);
			importDialog.Show(APEnvironment.FrameForm);

			_bDialogOpen = true;
			while (true)
			{
				WaitMessage();
				Application.DoEvents();

				if (importDialog.DialogResult == DialogResult.OK)
				{
					importDialog.Close();
					_bDialogOpen = false;

					IPSNode targetNode = importDialog.SelectedTargetNode;
					var selectedEntriesToImport = importDialog.GetSelectedEntries();

					// If the selected entries has possible more entries to import, this will be added
					var allEntriesToImport = GetEntriesToImport(entriesToImport, selectedEntriesToImport);
					// A null reporter makes DoImport build a ProgressReporter from
					// allEntriesToImport, so conflict resolutions set in the dialog are honoured.
					ReportFinish(DoImport(prj.Handle, targetNode, allEntriesToImport, null, ErrorHandling.Default));
					break;
				}

				if (importDialog.DialogResult == DialogResult.Cancel)
				{
					importDialog.Close();
					_bDialogOpen = false;
					break;
				}
			}
		}

		/// <summary>
		/// Returns the first frame view that is an INavigatorControl. Returns null when there is no
		/// frame, no views, or no such view.
		/// </summary>
		private INavigatorControl FindNagivator()
		{
			var views = APEnvironment.Engine.Frame?.GetViews();
			if (views != null)
			{
				foreach (IView view in views)
				{
					if (view is INavigatorControl control)
					{
						return control;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false only when the user aborts the wait or no install arguments are created; in
		/// both cases the queued types are withdrawn under operationGuid. If the service is absent
		/// or disabled by OEM customization, or the command manager is not ICommandManager3, the
		/// import goes on without installing.
		/// </summary>
		private bool CheckForMissingAddOns(IPSObjectStreamEntry[] entries, IProject project)
		{
			bool addonServiceDisabled = APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "DisableAddonService")
				&& APEnvironment.Engine.OEMCustomization.GetBoolValue("InstallerIntegration", "DisableAddonService");
			if (APEnvironment.RequiredAddOnsServiceOrNull == null || addonServiceDisabled)
				return true;

			Guid operationGuid = Guid.NewGuid();
			var missingTypes = CollectMissingTypes(entries);
			(APEnvironment.RequiredAddOnsServiceOrNull as IRequiredAddOnsService2)?.EnqueueExternalTypes(missingTypes, project.Handle, operationGuid);

			if (missingTypes.Any())
			{
				if (APEnvironment.Engine.CommandManager is ICommandManager3 commandManager3)
				{
					IProgressCallback progressCallback = null;
					try
					{
						progressCallback = APEnvironment.Engine.StartLengthyOperation();
						progressCallback.Abortable = true;
						string task = Strings.ResolvingMissingAddons;
						string unit = Strings.AddOns;
						progressCallback.NextTask(task, 1, unit);

						// Pumps messages until the service has finished its queued work. The
						// abortable progress dialog is the user's only way out.
						while (APEnvironment.RequiredAddOnsServiceOrNull.HasWork)
						{
							WaitMessage();
							Application.DoEvents();

							if (progressCallback.Aborting)
							{
								(APEnvironment.RequiredAddOnsServiceOrNull as IRequiredAddOnsService2).DequeueExternalTypes(project.Handle, operationGuid);
								return false;
							}
						}

						progressCallback.TaskProgress("", 1);
						progressCallback.Finish();
					}
					finally
					{
						progressCallback?.Finish();
					}
					var args = commandManager3.CreateStandardCommandBatchArguments(_guidInstallRequiredAddOnsCommand, false);
					if (args == null)
					{
						(APEnvironment.RequiredAddOnsServiceOrNull as IRequiredAddOnsService2).DequeueExternalTypes(project.Handle, operationGuid);
						return false;
					}
					commandManager3.ExecuteCommand(_guidInstallRequiredAddOnsCommand, args);
				}
			}

			return true;
		}

		/// <summary>
		/// Collects type GUIDs that the entries need but the environment cannot resolve, reading
		/// only entries whose MetaObject is IMetaObject7. The HashSet keeps each GUID once.
		/// </summary>
		private IEnumerable<Guid> CollectMissingTypes(IPSObjectStreamEntry[] entries)
		{
			HashSet<Guid> missingTypes = new HashSet<Guid>();
			foreach (IPSObjectStreamEntry entry in entries)
			{
				if (entry.MetaObject is IMetaObject7 mo)
				{
					if (mo.IncompleteDeserializationInfo != null && mo.IncompleteDeserializationInfo.Type != null)
					{
						// We might know what we need here
						missingTypes.Add(TypeGuidAttribute.FromType(mo.IncompleteDeserializationInfo.Type).Guid);
					}
					else
					{
						AddObjectTypesToList(missingTypes, mo);
					}

					// Registered providers can name further types an object depends on. Only those
					// without type information are added.
					var additionalRequiredObjectTypeGuids = APEnvironment.RequiredTypeGuidProviders.SelectMany(p => p.GetRequiredTypeGuids(entry.Object))
						.Where(typeGuid => APEnvironment.TryGetTypeInformation(typeGuid) == null);

					missingTypes.AddRange(additionalRequiredObjectTypeGuids);
				}
			}

			return missingTypes;
		}

		/// <summary>
		/// Checks the object type, embedded types and property types. An empty object type GUID and
		/// null lists are skipped, and only GUIDs without type information are added.
		/// </summary>
		private static void AddObjectTypesToList(HashSet<Guid> missingTypes, IMetaObject7 mo)
		{
			LList<Guid> allGuids = new LList<Guid>();
			if (mo.ObjectTypeGuid != Guid.Empty)
				allGuids.Add(mo.ObjectTypeGuid);
			if (mo.EmbeddedObjectTypeGuids != null)
				allGuids.AddRange(mo.EmbeddedObjectTypeGuids);
			if (mo.PropertyTypeGuids != null)
				allGuids.AddRange(mo.PropertyTypeGuids);

			foreach (Guid guid in allGuids)
				if (APEnvironment.TryGetTypeInformation(guid) == null)
					missingTypes.Add(guid);
		}
		/// <summary>
		/// Each selected object with import dependencies may pull more entries out of the full
		/// entry set. Union removes duplicates. The result is a deferred LINQ query, so every
		/// enumeration recomputes it.
		/// </summary>
		private static IEnumerable<IPSObjectStreamEntry> GetEntriesToImport(IEnumerable<IPSObjectStreamEntry> entries, IEnumerable<IPSObjectStreamEntry> selectedEntries)
		{
			IEnumerable<IPSObjectStreamEntry> furtherEntries = new List<IPSObjectStreamEntry>();
			foreach (IPSObjectStreamEntry entry in selectedEntries)
			{
				if (entry.Object is IObjectWithImportDependencies obj)
				{
					furtherEntries = furtherEntries.Union(obj.GetAdditionalEntriesToImport(entries));
				}
			}

			return selectedEntries.Union(furtherEntries);
		}

		internal static IPSObjectStreamEntry[] ReadEntries(int nProjectHandle, IEnumerable<string> fileNames)
		{
			// ICollection is needed for the file count on the progress bar, so other sequences are
			// copied into an LList.
			return ReadEntries(nProjectHandle, fileNames as ICollection<string> ?? new LList<string>(fileNames), out Profile profile, out string profileName);
		}

		/// <summary>
		/// Opens each file in turn and copies the inner XML of every StructuredView element into
		/// one reused temp stream. That stream is parsed into entries, and all of them are appended
		/// to result in file order. Profile and profileName hold the values from the last
		/// StructuredView read. Cancellation, abort or any exception returns null, and the progress
		/// operation is finished in every case.
		/// </summary>
		internal static IPSObjectStreamEntry[] ReadEntries(int nProjectHandle, ICollection<string> fileNames, out Profile profile, out string profileName)
		{
			IProjectStructure6 projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure6;
			profile = null;
			profileName = null;
			if (projectStructure == null)
				return null;

			LList<IPSObjectStreamEntry> result = new LList<IPSObjectStreamEntry>();
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			progressCallback.Abortable = true;
			string task = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportReadingImportFilesTask");
			string unit = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportReadingImportFilesUnit");
			progressCallback.NextTask(task, fileNames.Count, unit);
			try
			{
				foreach (string fileName in fileNames)
				{
					try
					{
						// show progress
						progressCallback.TaskProgress(fileName);
						if (progressCallback.Aborting)
							return null;

						using (AuthFileStream importFile = AuthFile.OpenRead(fileName))
						{
							using (XmlTextReader inXmlReader = new XmlTextReader(new StreamReader(importFile, Encoding.UTF8, false, 65536)))
							{
								// With no resolver, external references in the file such as DTDs
								// are not loaded.
								inXmlReader.XmlResolver = null;
								using (AuthFileStream tempStream = LongPathFile.OpenTempFile(Path.GetTempFileName(), 65536))
								{
									// iterate over all StructuredViews in the export-file
									while (inXmlReader.Read())
									{
										if (inXmlReader.NodeType == XmlNodeType.Element &&
											inXmlReader.Name == "StructuredView")
										{
											// Truncates the temp stream so the previous view's XML
											// cannot trail after a shorter new one.
											tempStream.Position = 0;
											tempStream.SetLength(0);
											// The writer is disposed before parsing, which flushes
											// the copied XML into tempStream.
											using (XmlTextWriter outXmlWriter = new XmlTextWriter(new NonDisposingStreamWrapper(tempStream), null))
											{
												XmlHelper.DumpInnerXml(outXmlWriter, inXmlReader);
											}

											FillEntries(ReadFromObjectStream(tempStream, projectStructure, out profile, out profileName), result);
										}
									}
								}
							}
						}
					}
					catch (SilentOperationCancelledException)
					{
						// ignore, the user knows that he cancelled the operation, so no need to tell him this.
						return null;
					}
					catch (Exception ex)
					{
						APEnvironment.MessageService.Error(ex.Message, "ReadEntriesError", ex);
						return null;
					}
				}
				return result.ToArray();
			}
			finally
			{
				progressCallback.Finish();
			}
		}

		/// <summary>
		/// A null stream adds nothing; otherwise entries are appended in stream order.
		/// </summary>
		private static void FillEntries(IPSObjectStream objectStream, LList<IPSObjectStreamEntry> entries)
		{
			if (objectStream != null)
			{
				for (int i = 0; i < objectStream.EntryCount; ++i)
				{
					entries.Add(objectStream.GetEntry(i));
				}
			}
		}

		/// <summary>
		/// Tries the compact reader and, on any exception, parses the same data again with the
		/// plain XML reader. If the fallback also fails, its exception reaches ReadEntries, which
		/// shows it and returns null.
		/// </summary>
		private static IPSObjectStream ReadFromObjectStream(AuthFileStream tempStream, IProjectStructure6 projectStructure, out Profile profile, out string profileName)
		{
			IPSObjectStream objectStream;
			try
			{
				objectStream = ReadFromObjectStream(tempStream, projectStructure, GUID_COMPACTXMLARCHIVEREADER);
				objectStream.GetProfile(out profile, out profileName);
			}
			catch
			{
				objectStream = ReadFromObjectStream(tempStream, projectStructure, GUID_XMLARCHIVEREADER);
				objectStream.GetProfile(out profile, out profileName);
			}
			return objectStream;
		}

		private static IPSObjectStream ReadFromObjectStream(AuthFileStream tempStream, IProjectStructure6 projectStructure, Guid archiveReader)
		{
			// Rewinds before every read, so the fallback sees the data from the start.
			tempStream.Position = 0;

			IPSObjectStream objectStream = projectStructure.CreateObjectStream();
			if (objectStream is IPSObjectStream2 objectStream2)
			{
				objectStream2.Read(tempStream, archiveReader, false);
			}
			else
			{
				objectStream.Read(tempStream, archiveReader);
			}

			return objectStream;
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Historical code")]
		internal static NativeXmlImportResult DoImport(int projectHandle, IPSNode rootNode, IEnumerable<IPSObjectStreamEntry> entries, INativeImportProgressReporter reporter, ErrorHandling errorHandling)
		{
			if (reporter == null)
				reporter = new ProgressReporter(entries);

			if (!(APEnvironment.ObjectMgr.GetProjectStructure(projectHandle) is IProjectStructure6 projectStructure))
				return NativeXmlImportResult.CouldNotImport;

			// Clears earlier messages so the category holds only this import's progress, errors
			// and skips.
			APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);

			bool bExceptionDuringPaste = false;
			bool bObjectsWereSkipped = false;
			// Snapshot taken before pasting; an unchanged stamp afterwards means nothing was
			// imported.
			DateTime lastChange = APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle);

			IPSObjectStream objectStream = projectStructure.CreateObjectStream();
			foreach (IPSObjectStreamEntry entry in entries)
			{
				if (entry is IHasConflictResolution objectWithConflictResolution)
				{
					if (objectWithConflictResolution.ConflictResolution == ConflictResolve.Ignore)
						continue;
				}
				objectStream.AddEntry(entry);
			}

			// paste entries
			string m_tempFile = Path.GetRandomFileName();
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			progressCallback.Abortable = false;
			string task = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportImportingTask");
			progressCallback.NextTask(task, 2, string.Empty);
			try
			{
				progressCallback.TaskProgress(string.Empty);
				// Each handler turns the paste event into the StructuredView argument type the
				// reporter expects.
				EventHandler<PSPasteEventArgs> pasteHandler = new EventHandler<PSPasteEventArgs>(
					delegate (object sender, PSPasteEventArgs e)
					{
						StructuredViewPasteNodeEventArgs eArgs = new StructuredViewPasteNodeEventArgs(e.Name, e.ParentNode != null ? e.ParentNode.ObjectGuid : Guid.Empty, e.ObjectGuid, e.Object, e.Properties, e.Exception);
						reporter.HandleProgress(sender, eArgs);
					});
				EventHandler<PSPasteConflictEventArgs> conflictHandler = new EventHandler<PSPasteConflictEventArgs>(
					delegate (object sender, PSPasteConflictEventArgs e)
					{
						// Missing nodes become Guid.Empty. After the reporter answers, Cancel and
						// each overwrite flag are copied back by index to the original event.
						StructuredViewPasteConflictEventArgs eArgs = new StructuredViewPasteConflictEventArgs(Array.ConvertAll(e.Conflicts, new Converter<PSPasteConflict, PasteConflict>(
							delegate (PSPasteConflict conflict)
							{
								return new PasteConflict(conflict.Name, conflict.ExistingNode != null ? conflict.ExistingNode.ObjectGuid : Guid.Empty, conflict.NewParentNode != null ? conflict.NewParentNode.ObjectGuid : Guid.Empty, conflict.NewObjectGuid, conflict.NewObject, conflict.NewProperties, conflict.InternalData);
							})));
						reporter.HandleConflict(sender, eArgs);
						e.Cancel = eArgs.Cancel;
						for (int i = 0; i < eArgs.Conflicts.Length; i++)
						{
							e.SetOverwriteFlag(i, eArgs.GetOverwriteFlag(i));
						}
					});
				EventHandler<PSPasteSkipEventArgs> skipHandler = new EventHandler<PSPasteSkipEventArgs>(
					delegate (object sender, PSPasteSkipEventArgs e)
					{
						// An empty or null name list does not count as a skip.
						if (e.ObjectNames != null && e.ObjectNames.Length > 0)
							bObjectsWereSkipped = true;
						StructuredViewPasteSkipEventArgs eArgs = new StructuredViewPasteSkipEventArgs(e.ObjectNames);
						reporter.HandleSkip(sender, eArgs);
					});

				// An IPSNode2 root receives the paste, while a null root pastes at project level.
				// A non-null root of another type pastes nothing, which normally ends as
				// CouldNotImport.
				if (rootNode is IPSNode2 rootNode2)
				{
					rootNode2.PasteFromStream(objectStream, pasteHandler, conflictHandler, skipHandler);
				}
				else if (rootNode == null)
				{
					projectStructure.PasteFromStream(objectStream, pasteHandler, conflictHandler, skipHandler);
				}
			}
			catch (Exception exp)
			{
				// Silent records the exception as a message. Throw rethrows it after the finally
				// block runs. Otherwise it only marks the result as ExceptionDuringImport.
				if ((errorHandling & ErrorHandling.Silent) == ErrorHandling.Silent)
					APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportErrorMessage(exp));

				if ((errorHandling & ErrorHandling.Throw) == ErrorHandling.Throw)
					throw;

				bExceptionDuringPaste = true;
			}
			finally
			{
				try
				{
					AuthFile.Delete(m_tempFile);
				}
				catch { }
				progressCallback.Finish();
			}
			if (bExceptionDuringPaste)
				return NativeXmlImportResult.ExceptionDuringImport;

			if (bObjectsWereSkipped)
				return NativeXmlImportResult.OKButSkippedObjects;

			// evaluate return
			if (lastChange != APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle))
				return NativeXmlImportResult.Ok;
			else
				return NativeXmlImportResult.CouldNotImport;
		}
		#endregion
	}
	#endregion
}
