/*
 * Exports the nodes selected in the primary project's structured views into export files: either
 * one file for the whole selection or, in a chosen folder, one file for each selected subtree.
 * ExecuteBatch takes the nodes from the current selection or from ExportDialog, asks for the
 * destination, settles which profile to write with (possibly extending it through the
 * profile-extension dialog) and then calls PerformExport. PerformExport filters and completes the
 * node list and hands it to ExportToFolder or ExportToFile, both of which end in DoExport.
 * DoExport groups nodes by structured view and wraps each view's CopyToStream output in an
 * ExportFile element. Progress goes through a lengthy-operation callback, and per-node progress
 * and errors go to the export/import message category, which each PerformExport clears first.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.FdtIntegration;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// This command will export the selected objects into a file or a folder.
	/// </summary>
	[TypeGuid("{2B5CA59B-BA1D-457d-8F49-0016A3F0E4D7}"), AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_export.htm"), AssociatedOnlineHelpTopic("elrevia.chm::/Export_as_XML.htm"), AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Export_as_XML....htm")]
	public class ExportCommand : IStandardCommand2
	{
		/// <summary>
		/// Command path of this batch command; it is also passed to the batch argument exceptions
		/// so they can name the command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "project", "export" };
		/// <summary>
		/// Archive writer identifier handed to every CopyToStream call in DoExport.
		/// </summary>
		private static readonly Guid GUID_COMPACTXMLARCHIVEWRITER = new Guid("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}");

		#region Implementation of IBatchCommand
		public string[] CreateBatchArguments()
		{
			// The one batch argument is "false", so a replayed command goes through ExportDialog
			// rather than straight to the current selection.
			return new string[] { "false" };
		}
		public string[] CreateBatchArguments(bool bContextMenu)
		{
			return new string[] { "false" };
		}
		#endregion

		public bool IsVisible(bool bContextMenu)
		{
			// Hidden in context menus and offered everywhere else.
			return !bContextMenu;
		}

		#region Implementation of IStandardCommand
		public string Name
		{
			get { return Strings.ExportName; }
		}
		public string Description
		{
			get { return Strings.ExportDescription; }
		}
		public string ToolTipText
		{
			get { return this.Name; }
		}
		public Icon SmallIcon
		{
			get { return null; }
		}
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}
		public Guid Category
		{
			get { return ObjectCommandCategory.Guid; }
		}
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		public bool Enabled
		{
			get
			{
				// Without a primary project there is nothing to export.
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return false;

				IFdtIntegration3 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
				if (fdtIntegration != null)
				{
					IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
					// With FDT integration present, any selected node whose export check answers
					// the string "False" disables the command; any other answer leaves it enabled.
					foreach (ISVNode svNode in APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes)
					{
						if (fdtIntegration.CheckFdtFeatureSupport(FdtFeature.Export, svNode.ObjectGuid) == false.ToString())
							return false;
					}
				}

				return true;
			}
		}
		public void ExecuteBatch(string[] arguments)
		{
			// Exactly one argument is required, and a frame must exist because both paths below
			// show dialogs (the folder browser is used even in batch mode).
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(this.BatchCommand);

			Profile profile = APEnvironment.Profile;
			string stProfileName = APEnvironment.ProfileName;
			// Starts from the environment's profile and replaces it with the primary project's
			// profile when there is one.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				APEnvironment.ObjectMgr.GetProfile(APEnvironment.Engine.Projects.PrimaryProject.Handle, out profile, out stProfileName);

			bool bBatch;
			try
			{
				// bool.Parse accepts "true" or "false" in any letter case; any other text becomes
				// a wrong-type error for argument 0.
				bBatch = bool.Parse(arguments[0]);
			}
			catch
			{
				throw new BatchWrongArgumentTypeException(this.BatchCommand, 0, "bool");
			}

			bool bOneFilePerSubtree;
			ICollection<ISVNode> svNodes;

			// With true, the current selection is exported and one file per subtree is forced, so
			// the folder browser is used for the destination.
			if (bBatch)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(primaryProject != null);
				svNodes = primaryProject.SelectedSVNodes;
				bOneFilePerSubtree = true;
			}
			else
			{
				// The dialog supplies the nodes, the file mode and the profile; cancelling ends
				// the command without any message.
				ExportDialog dlg = new ExportDialog();
				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					svNodes = dlg.SelectedSVNodes;
					bOneFilePerSubtree = dlg.OneFilePerSubtree;
					profile = dlg.Profile;
					stProfileName = dlg.ProfileName;
				}
				else
				{
					return;
				}
			}

			// An empty selection ends here, before any destination is asked for.
			if (svNodes.Count == 0)
				return;

			string stDestination;
			bool bOverwriteFileAlreadyPermitted = false;

			if (bOneFilePerSubtree)
			{
				FolderBrowserDialog saveFileDialog = new FolderBrowserDialog();
				saveFileDialog.Description = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportFolderBrowserDialogDescription");
				saveFileDialog.ShowNewFolderButton = true;
				if (saveFileDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					stDestination = saveFileDialog.SelectedPath;
				}
				else
				{
					return;
				}
			}
			else
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.DefaultExt = "export";
				saveFileDialog.Filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportFilter");
				saveFileDialog.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportTitle");
				// Suggests the project's path with its extension swapped, so a project file
				// Plant.project proposes Plant.export in the project's folder.
				string initialFileName = Path.ChangeExtension(APEnvironment.Engine.Projects.PrimaryProject.Path, ".export");
				saveFileDialog.FileName = Path.GetFileName(initialFileName);
				saveFileDialog.InitialDirectory = Path.GetDirectoryName(initialFileName);
				saveFileDialog.OverwritePrompt = true;
				if (saveFileDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					stDestination = saveFileDialog.FileName;
					// The save dialog has already confirmed the overwrite (OverwritePrompt), so
					// DoExport is told not to ask again.
					if (AuthFile.Exists(stDestination))
						bOverwriteFileAlreadyPermitted = true;
				}
				else
				{
					return;
				}
			}


			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			Profile _profile;
			string profileName;

			APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out _profile, out profileName);

			// A profile equal to the project's own is cleared to null, which also skips the
			// informational-profile lookup and the extension check below; stProfileName keeps its
			// value and is still passed on.
			if (object.Equals(_profile, profile))
			{
				profile = null;
				profileName = null;
			}

			Profile readOnlyExportProfile = null;
			try
			{
				// Looks the chosen profile up by name in the informational profile list; any
				// exception leaves it null, which skips the extension step.
				if (profile != null)
					readOnlyExportProfile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
			}
			catch
			{
				//nothing
			}

			string tempFileForExtendedProfile = String.Empty;

			if (readOnlyExportProfile != null)
			{
				// Only the selected nodes' own types are compared with the types the profile
				// cannot serialize; their descendants are not checked here.
				IEnumerable<Guid> unserializableObjectTypes = APEnvironment.ObjectMgr.GetUnserializableTypes(APEnvironment.Engine.Projects.PrimaryProject.Handle, readOnlyExportProfile);

				LList<Guid> selectedNodesTypeGuids = new LList<Guid>();

				foreach (ISVNode svNode in svNodes)
				{
					selectedNodesTypeGuids.Add(TypeGuidAttribute.FromType(svNode.ObjectType).Guid);
				}

				List<Guid> intersection = unserializableObjectTypes
					.Where(x => selectedNodesTypeGuids.Exists(x.Equals)).ToList();

				IProfileExtensionService2 profileExtensionService = APEnvironment.CreateProfileExtensionService();

				if (intersection != null && intersection.Any() && profileExtensionService != null)
				{
					IEnumerable<MissingTypeInformation2> missingInformation = profileExtensionService.GetMissingTypeInformation(intersection);

					if (missingInformation != null && missingInformation.Any())
					{
						IProfileExtensionDialog2 dialog = APEnvironment.CreateProfileExtensionDialog();
						dialog.Initalize(readOnlyExportProfile, stProfileName, missingInformation);
						dialog.Execute();

						// ExtendProfile loads the profile from the file the dialog wrote and keeps
						// that path for deletion after the export; DoNotExtend reloads the
						// informational profile named by that file; Cancel ends the command; any
						// other result keeps the current profile.
						if (dialog.Result == ProfileExtensionResult.ExtendProfile)
						{
							profile = Profile.FromFile(dialog.ProfileToUse);
							tempFileForExtendedProfile = dialog.ProfileToUse;
							stProfileName = Path.GetFileName(dialog.ProfileToUse);
						}
						else if (dialog.Result == ProfileExtensionResult.DoNotExtend)
						{
							stProfileName = Path.GetFileName(dialog.ProfileToUse);
							profile = ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName);
						}
						else if (dialog.Result == ProfileExtensionResult.Cancel)
						{
							return;
						}
					}
				}
			}

			// Passed through to IStructuredView4 views in DoExport.
			IArchiveReporter archiveReporter = new ArchiveReporter();

			// Errors are logged as messages and summed up in one final message box instead of
			// being thrown.
			PerformExport(svNodes, bOneFilePerSubtree, stDestination, profile, stProfileName, archiveReporter,
				ErrorHandling.ReportErrors | ErrorHandling.ReportAtEnd, bOverwriteFileAlreadyPermitted);
			
			// The extended profile file is only needed for this export; a failed delete is
			// ignored.
			if (!string.IsNullOrEmpty(tempFileForExtendedProfile) && AuthFile.Exists(tempFileForExtendedProfile))
			{
				try
				{
					AuthFile.Delete(tempFileForExtendedProfile);
				}
				catch { }
			}
		}
		public void AddedToUI()
		{
		}
		public void RemovedFromUI()
		{
		}
		#endregion

		/// <summary>
		/// Callers choose the ErrorHandling flags; RemoveDTMs runs before the lengthy operation
		/// starts, so an empty result ends without showing progress. The progress total is the
		/// count after DTM removal, before transient nodes are dropped and hidden nodes added.
		/// </summary>
		internal static void PerformExport(ICollection<ISVNode> svNodes, bool bOneFilePerSubtree, string stDestination, Profile profile, string stProfileName, IArchiveReporter archiveReporter, ErrorHandling errorHandling, bool bOverwriteFileAlreadyPermitted = false)
		{
			svNodes = RemoveDTMs(svNodes);

			if (svNodes == null || svNodes.Count == 0) { return; }

			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			Debug.Assert(callback != null);
			callback.Abortable = true;
			callback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportTask"), svNodes.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportUnit"));
			// Clears the category so it shows only this run's messages.
			APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);
			svNodes = RemoveTransientNodes(svNodes);
			// Runs after transient removal, so the hidden descendants it adds are not checked for
			// transience.
			svNodes = AddHiddenNodes(svNodes);
			try
			{
				if (bOneFilePerSubtree)
					ExportToFolder(svNodes, stDestination, profile, stProfileName, callback, archiveReporter, errorHandling);
				else
					ExportToFile(svNodes, stDestination, profile, stProfileName, callback, archiveReporter, errorHandling, bOverwriteFileAlreadyPermitted);
			}
			finally
			{
				// Runs on every exit, including a rethrow from HandleErrors under ThrowErrors.
				if (callback != null)
					callback.Finish();
			}
		}

		/// <summary>
		/// Keeps only the nodes whose FDT export check (with the third argument true) answers
		/// "True", a stricter test than Enabled uses; without FDT integration the input is returned
		/// unchanged.
		/// </summary>
		private static ICollection<ISVNode> RemoveDTMs(ICollection<ISVNode> svNodes)
		{
			IFdtIntegration3 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
			if (fdtIntegration != null)
			{
				LList<ISVNode> normalNodes = new LList<ISVNode>();
				foreach (ISVNode svNode in svNodes)
				{
					if (fdtIntegration.CheckFdtFeatureSupport(FdtFeature.Export, svNode.ObjectGuid, true) == bool.TrueString)
						normalNodes.Add(svNode);
				}

				svNodes = normalNodes.ToArray();
			}

			return svNodes;
		}

		/// <summary>
		/// Deduplicates by ObjectGuid and adds, for each direct child of a given node that is
		/// hidden (IHiddenObject or flagged by any adorner), that child's whole subtree, including
		/// descendants that are not hidden themselves.
		/// </summary>
		private static ICollection<ISVNode> AddHiddenNodes(ICollection<ISVNode> svNodes)
		{
			LDictionary<Guid, ISVNode> allSvNodes = new LDictionary<Guid, ISVNode>();
			foreach (ISVNode svNode in svNodes)
			{
				allSvNodes[svNode.ObjectGuid] = svNode;
				if (svNode.Children != null)
				{
					foreach (ISVNode childSVNode in svNode.Children)
					{
						if (typeof(IHiddenObject).IsAssignableFrom(childSVNode.ObjectType) || APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(childSVNode.ProjectHandle, childSVNode.ObjectGuid)))
						{
							CollectAllNodes(childSVNode, allSvNodes);
						}
					}
				}
			}

			return allSvNodes.Values;
		}

		/// <summary>
		/// Recursive, with no depth limit; a node already in the dictionary is overwritten.
		/// </summary>
		private static void CollectAllNodes(ISVNode svNode, IDictionary<Guid, ISVNode> dict)
		{
			dict[svNode.ObjectGuid] = svNode;
			if (svNode.Children != null)
			{
				foreach (ISVNode childSVNode in svNode.Children)
				{
					CollectAllNodes(childSVNode, dict);
				}
			}
		}

		/// <summary>
		/// Copies the nodes that ObjectCommandHelper does not mark as transient.
		/// </summary>
		private static ICollection<ISVNode> RemoveTransientNodes(ICollection<ISVNode> svNodes)
		{
			Debug.Assert(svNodes != null);

			LList<ISVNode> normalNodes = new LList<ISVNode>();
			foreach (ISVNode svNode in svNodes)
			{
				if (ObjectCommandHelper.IsTransientNode(svNode) == false)
					normalNodes.Add(svNode);
			}

			return normalNodes;
		}

		#region Class Subtree
		/// <summary>
		/// Holds the nodes that share one topmost selected ancestor, together with the file they
		/// are written to.
		/// </summary>
		private class Subtree
		{
			private LList<ISVNode> _svNodes = new LList<ISVNode>();
			private Guid _rootObjectGuid;
			private string _stFileName;
			public Subtree(Guid rootObjectGuid, string stFileName)
			{
				_rootObjectGuid = rootObjectGuid;
				_stFileName = stFileName;
			}
			public void AddSVNode(ISVNode svNode)
			{
				_svNodes.Add(svNode);
			}
			public IList<ISVNode> SVNodes
			{
				get { return _svNodes; }
			}
			public string FileName
			{
				get { return _stFileName; }
			}
		}
		#endregion

		#region Class ProgressReporter
		/// <summary>
		/// Per-node copy handler: it advances the progress bar, logs which file the node went into
		/// and, once the user aborts, throws CancelledByUserException out of CopyToStream.
		/// </summary>
		private class ProgressReporter
		{
			private IProgressCallback _callback;
			private string _stFileName;

			public ProgressReporter(IProgressCallback callback, string stFileName)
			{
				this._callback = callback;
				this._stFileName = stFileName;
			}

			public void HandleProgress(object sender, StructuredViewCopyNodeEventArgs e)
			{
				_callback.TaskProgress(e.SVNode.Name);
				APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ExportProgressMessage(e.SVNode.ProjectHandle, e.SVNode.ObjectGuid, _stFileName));
				if (_callback.Aborting)
					throw new CancelledByUserException();
			}
		}
		#endregion

		/// <summary>
		/// A node climbs its parents while each parent is also exported. With A, A/B, A/B/C and D
		/// selected, A/B/C climbs to A, so A, B and C share A's file and D gets its own; with A/X/C
		/// and X not selected, C stops below X and gets a separate file.
		/// </summary>
		private static void ExportToFolder(IEnumerable<ISVNode> svNodes, string stFolder, Profile profile, string stProfileName, IProgressCallback callback, IArchiveReporter archiveReporter, ErrorHandling errorHandling)
		{
			Debug.Assert(svNodes != null);
			
			LDictionary<Guid, Subtree> subtrees = new LDictionary<Guid, Subtree>();
			LHashSet<Guid> svNodeGuids = new LHashSet<Guid>();
			LQueue<ISVNode> workList = new LQueue<ISVNode>(svNodes);
			Exception lastException = null;
			foreach (ISVNode svNode in svNodes)
			{
				svNodeGuids.Add(svNode.ObjectGuid);
			}
			while (workList.Count > 0)
			{
				ISVNode currentSVNode = workList.Dequeue();
				ISVNode rootNode = currentSVNode;
				while (rootNode.Parent != null && svNodeGuids.Contains(rootNode.Parent.ObjectGuid))
				{
					rootNode = rootNode.Parent;
				}
				Subtree subtree;
				subtrees.TryGetValue(rootNode.ObjectGuid, out subtree);
				if (subtree == null)
				{
					// The file name is the root's dotted full name plus ".export", placed in the
					// chosen folder; roots with the same dotted name would share one path.
					string rootName = APEnvironment.ObjectMgr.GetDottedFullName(rootNode.ProjectHandle, rootNode.ObjectGuid) + ".export";
					string fileName = Path.Combine(stFolder, rootName);
					subtree = new Subtree(rootNode.ObjectGuid, fileName);
					subtrees[rootNode.ObjectGuid] = subtree;
				}
				Debug.Assert(subtree != null);
				subtree.AddSVNode(currentSVNode);
			}
			foreach (Subtree subtree in subtrees.Values)
			{
				try
				{
					// true lets the overwrite prompt offer Cancel, which stops the remaining
					// subtrees.
					DoExport(subtree.SVNodes, subtree.FileName, profile, stProfileName, callback, true, archiveReporter);
				}
				catch (CancelledByUserException cue)
				{
					// A cancel is logged against the subtree's first node and ends the loop; any
					// other exception is logged and the next subtree is still written.
					// lastException keeps only the latest failure.
					if (((errorHandling & ErrorHandling.ReportErrors) == ErrorHandling.ReportErrors))
					{
						APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ExportErrorMessage(subtree.SVNodes[0].ProjectHandle, subtree.SVNodes[0].ObjectGuid, cue, stProfileName));
					}
					lastException = cue;
					break;
				}
				catch (Exception e)
				{
					if (((errorHandling & ErrorHandling.ReportErrors) == ErrorHandling.ReportErrors))
					{
						APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ExportErrorMessage(subtree.SVNodes[0].ProjectHandle, subtree.SVNodes[0].ObjectGuid, e, stProfileName));
					}
					lastException = e;
				}
			}
			HandleErrors(errorHandling, lastException);
		}

		private static void HandleErrors(ErrorHandling errorHandling, Exception exception)
		{
			// With ReportAtEnd, shows a warning when something failed and an information message
			// otherwise; with ThrowErrors, the failure is also rethrown.
			if (((errorHandling & ErrorHandling.ReportAtEnd) == ErrorHandling.ReportAtEnd))
			{
				if (exception != null)
				{
					APEnvironment.MessageService.Warning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorsDuringExport"), "ErrorsDuringExport", exception);
				}
				else
				{
					APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringExport"), "NoErrorsDuringExport");
				}
			}
			if (exception != null && ((errorHandling & ErrorHandling.ThrowErrors) == ErrorHandling.ThrowErrors))
				throw exception;
		}

		/// <summary>
		/// Keeps the nodes connected inside one file: for each node it finds the highest selected
		/// ancestor and adds every unselected node in between. With A and A/X/C selected and X not,
		/// X is added and an extension message names it.
		/// </summary>
		private static void ExportToFile(IEnumerable<ISVNode> svNodes, string stFile, Profile profile, string stProfileName, IProgressCallback callback, IArchiveReporter archiveReporter, ErrorHandling errorHandling, bool bOverwriteFileAlreadyPermitted)
		{
			Debug.Assert(svNodes != null);

			LHashSet<Guid> svNodeGuids = new LHashSet<Guid>();

			LDictionary<Guid, ISVNode> parentSVNodes = new LDictionary<Guid, ISVNode>();
			

			foreach (ISVNode svNode in svNodes)
			{
				svNodeGuids.Add(svNode.ObjectGuid);
			}
			foreach (ISVNode svNode in svNodes)
			{
				ISVNode currentNode = svNode;
				if (currentNode.Parent != null)
				{
					ISVNode rootNode = null;
					// Climbs to the real top so rootNode ends as the highest selected ancestor,
					// not the nearest.
					while (currentNode.Parent != null)
					{
						currentNode = currentNode.Parent;
						if (svNodeGuids.Contains(currentNode.ObjectGuid))
							rootNode = currentNode;
					}
					if (rootNode != null)
					{
						currentNode = svNode;
						// Ends because rootNode is an ancestor of svNode; stopping before it skips
						// the root, which is already selected.
						while (currentNode.Parent != rootNode)
						{
							currentNode = currentNode.Parent;
							if (!svNodeGuids.Contains(currentNode.ObjectGuid))
								parentSVNodes[currentNode.ObjectGuid] = currentNode;
						}
					}
				}
			}
			foreach (ISVNode svNode in parentSVNodes.Values)
			{
				IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
				Debug.Assert(metaObjStub != null);
				APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ExportExtensionMessage(metaObjStub));
			}
			LList<ISVNode> svNodesToExport = new LList<ISVNode>();
			svNodesToExport.AddRange(svNodes);
			svNodesToExport.AddRange(parentSVNodes.Values);
			Exception lastException = null;
			try
			{
				// false gives the overwrite prompt only Yes and No; bOverwriteFileAlreadyPermitted
				// carries the save dialog's confirmation.
				DoExport(svNodesToExport, stFile, profile, stProfileName, callback, false, archiveReporter, bOverwriteFileAlreadyPermitted);
			}
			catch (Exception e)
			{
				if (((errorHandling & ErrorHandling.ReportErrors) == ErrorHandling.ReportErrors))
				{
					// The failure belongs to the whole file, so no node is given: handle -1 and an
					// empty GUID.
					APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ExportErrorMessage(-1, Guid.Empty, e, stProfileName));
				}
				lastException = e;
			}
			HandleErrors(errorHandling, lastException);
		}

		private static void DoExport(IList<ISVNode> svNodes, string stFileName, Profile profile, string stProfileName, IProgressCallback callback, bool bAllowCancellationIfFileAlreadyExisting, IArchiveReporter archiveReporter, bool bOverwriteFileAlreadyPermitted = false)
		{
			// The prompt defaults to No. Yes overwrites, No skips this file without an error, and
			// Cancel or any other result throws CancelledByUserException.
			if (!bOverwriteFileAlreadyPermitted && AuthFile.Exists(stFileName))
			{
				PromptChoice choice;
				if (bAllowCancellationIfFileAlreadyExisting)
					choice = PromptChoice.YesNoCancel;
				else
					choice = PromptChoice.YesNo;
				switch (APEnvironment.MessageService.Prompt(string.Format(Strings.ExportFileAlreadyExisting, stFileName), choice, PromptResult.No, "ExportFileAlreadyExisting", stFileName))
				{
					case PromptResult.Yes: break;
					case PromptResult.No: return;
					case PromptResult.Cancel:
					default: throw new CancelledByUserException();
				}
			}

			Debug.Assert(svNodes != null);
			
			// An empty list returns after the prompt and creates no file.
			if (svNodes.Count == 0)
				return;

			LList<ISVNode> restNodes = new LList<ISVNode>(svNodes);
			LDictionary<Guid, ISVNode[]> structuredViewArraysByStructuredViewGuid = new LDictionary<Guid, ISVNode[]>();
			// Groups nodes by view instance in order of first appearance; the i-- after RemoveAt
			// keeps the index on the element that shifted into place. Views not implementing
			// IStructuredView2 are not written, and views sharing a StructuredViewGuid keep only
			// the last group.
			while (restNodes.Count > 0)
			{
				IStructuredView sv = restNodes[0].StructuredView;
				LList<ISVNode> sameStructuredViewNodes = new LList<ISVNode>();
				for (int i = 0; i < restNodes.Count; i++)
				{
					if (restNodes[i].StructuredView == sv)
					{
						sameStructuredViewNodes.Add(restNodes[i]);
						restNodes.RemoveAt(i);
						i--;
					}
				}
				if (sv is IStructuredView2)
					structuredViewArraysByStructuredViewGuid[sv.StructuredViewGuid] = sameStructuredViewNodes.ToArray();
			}
			// Writes an ExportFile root with one StructuredView element per view, and each view's
			// own output placed between its tags.
			using (Stream stream = AuthFile.Create(stFileName))
			{
				ProgressReporter progressReporter = new ProgressReporter(callback, stFileName);
				WriteUTF8("<ExportFile>" + Environment.NewLine, stream);
				foreach (Guid structuredViewGuid in structuredViewArraysByStructuredViewGuid.Keys)
				{
					ISVNode[] svNodes2 = structuredViewArraysByStructuredViewGuid[structuredViewGuid];
					IStructuredView2 sv = svNodes2[0].StructuredView as IStructuredView2;
					if (sv != null)
					{
						WriteUTF8(string.Format("  <StructuredView Guid=\"{0}\">" + Environment.NewLine, structuredViewGuid.ToString("B")), stream);
						// Only IStructuredView4 views receive the profile and the archive
						// reporter; older views are copied without them.
						if (sv is IStructuredView4)
						{
							((IStructuredView4)sv).CopyToStream(svNodes2, stream, GUID_COMPACTXMLARCHIVEWRITER, profile, stProfileName, false, new StructuredViewCopyNodeEventHandler(progressReporter.HandleProgress), archiveReporter);
						}
						else
						{
							sv.CopyToStream(svNodes2, stream, GUID_COMPACTXMLARCHIVEWRITER, false, new StructuredViewCopyNodeEventHandler(progressReporter.HandleProgress));
						}
						WriteUTF8("  </StructuredView>" + Environment.NewLine, stream);
					}
				}
				WriteUTF8("</ExportFile>" + Environment.NewLine, stream);
			}
		}

		/// <summary>
		/// Encoding.UTF8.GetBytes adds no byte order mark, so the wrapper tags can be written
		/// between the views' output without stray marks.
		/// </summary>
		private static void WriteUTF8(string text, Stream stream)
		{
			byte[] textBytes = Encoding.UTF8.GetBytes(text);
			stream.Write(textBytes, 0, textBytes.Length);
		}
	}
}
