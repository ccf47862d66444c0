/*
 * Lets the user pick one or more exported XML files and pastes their contents into the primary
 * project's structured views. Each file is scanned for StructuredView elements. The inner XML of
 * each one is copied to a temp file and pasted into either the view named by its Guid attribute or
 * the single selected node's view. The compact archive reader is tried first, with the other
 * reader as a fallback. A per-file ProgressReporter receives the paste callbacks, logs progress,
 * errors and skips, and asks the user about name conflicts. After all files, one summary message
 * is chosen from the error and skip flags and from whether the project's last-change time moved.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{97F08523-FF6E-4c15-A0C3-C0084FC5FE55}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_import.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Import.htm")]
	[AssociatedOnlineHelpTopic("core.ObjectCommands.Objects.chm::/Import....htm")]
	public class ImportCommand : IStandardCommand2, IHasContextlessName
	{
		/// <summary>
		/// Creates the batch arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			// Matches a non-context-menu call, so ExecuteBatch pastes into the views named in the
			// file rather than into the selection.
			return new string[] { "false" };
		}

		/// <summary>
		/// Creates the batch arguments.
		/// </summary>
		public string[] CreateBatchArguments(bool bContextMenu)
		{
			// The single argument is the bool's text, which ExecuteBatch reads back with
			// bool.Parse.
			return new string[] { (bContextMenu).ToString() };
		}

		/// <summary>
		/// Returns the ToolTipText for the ICommand.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		#region IStandardCommand Members

		public bool IsVisible(bool bContextMenu)
		{
			// Outside context menus the command is always shown; in a context menu the helper
			// decides.
			if (!bContextMenu)
				return true;
			return ObjectCommandHelper.IsVisibleInContextMenu(false, false);
		}

		/// <summary>
		/// Returns the small icon.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the large icon.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Returns the command name.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.ImportName;
			}
		}

		/// <summary>
		/// Returns the command description.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.ImportDescription;
			}
		}

		/// <summary>
		/// Indicates whether this command is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Every import step resolves views through the primary project's handle, so the
				// command needs one open.
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <summary>
		/// Passed to PasteFromStream; the compact reader is tried first for each element, and this
		/// one only if that paste throws.
		/// </summary>
		private static readonly Guid GUID_XMLARCHIVEREADER = new Guid("{0062BBB3-1CC2-4e64-B515-CAB76C9F7EBB}");
		private static readonly Guid GUID_COMPACTXMLARCHIVEREADER = new Guid("{6F129F88-6420-403f-B776-7752427BD61F}");

		/// <summary>
		/// One instance serves all StructuredView elements of a single file, so its skip flag
		/// covers the whole file.
		/// </summary>
		private class ProgressReporter
		{
			public ProgressReporter(string stFileName)
			{
				_stFileName = stFileName;
			}

			public bool ObjectsWereSkipped
			{
				get
				{
					return _bObjectsWereSkipped;
				}
			}

			public void HandleProgress (object sender, StructuredViewPasteNodeEventArgs e)
			{
				// Every pasted node gets a progress entry tagged with the file name; a node-level
				// exception adds an error entry instead of aborting.
				APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportProgressMessage(e.Name, _stFileName));
                if (e.Exception != null)
                    APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportErrorMessage(e.Name, e.Exception));                
			}

			public void HandleConflict (object sender, StructuredViewPasteConflictEventArgs e)
			{
				// Names are kept in conflict order so the answers in aOverwrite line up by index
				// with e.Conflicts.
				string[] names = new string[e.Conflicts.Length];
				for (int i = 0 ; i < names.Length ; i++)
					names[i] = e.Conflicts[i].Name;

				// Yes applies the per-item choices: for three conflicts answered true, false,
				// true, only the first and third are overwritten. Any other answer cancels the
				// paste for this element.
				if (((IMessageServiceWithKeys)APEnvironment.MessageService).Prompt (APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptImportConflict"), names, PromptChoice.YesNo, PromptResult.Yes, out bool[] aOverwrite, "PromptImportConflict", names) == PromptResult.Yes)
				{
					for (int i = 0 ; i < e.Conflicts.Length ; i++)
						e.SetOverwriteFlag (i, aOverwrite[i]);
				}
				else
					e.Cancel = true;
			}
			public void HandleSkip (object sender, StructuredViewPasteSkipEventArgs e)
			{
				// An empty notification leaves the flag false, so the summary mentions skips only
				// when at least one name was reported.
				if (e.ObjectNames.Length > 0)
				{
					_bObjectsWereSkipped = true;
					foreach (string objectName in e.ObjectNames)
						APEnvironment.MessageStorage.AddMessage(ExportImportMessageCategory.Singleton, new ImportSkipMessage(objectName));
				}
			}

			private string _stFileName;
			private bool _bObjectsWereSkipped = false;
		}

		private static readonly string[] BATCH_COMMAND = { "project", "import" };

		/// <summary>
		/// Expects exactly one bool argument: true pastes into the selected node, false into the
		/// view given by each element's Guid attribute.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			else if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);

			bool bToSelectedElement;
			// The command shows a file dialog, so it refuses to run without a frame window.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			try
			{
				bToSelectedElement = bool.Parse(arguments[0]);
			}
			catch
			{
				// Any parse failure, such as "yes" or "1", becomes a wrong-type error for argument
				// index 0.
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, "bool");
			}

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "export";
			dlg.Filter = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportFilter");
			dlg.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportTitle");
			dlg.Multiselect = true;
			// Fixed key for restoring the dialog's state and storing it after a confirmed
			// selection; a cancel stores nothing.
			Guid guidDialog = new Guid ("{1E6DC251-05B9-4d24-BC25-757F5A12436A}");
			FileDialogHelper.RestoreState (dlg, guidDialog);
			if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return;
			FileDialogHelper.StoreState (dlg, guidDialog);

			// Clearing first makes the category show only this run's results.
			APEnvironment.MessageStorage.ClearMessages(ExportImportMessageCategory.Singleton);

			bool bErrors = false;
			bool bSkippedSomething = false;

			// Compared at the end to tell whether anything was actually imported.
			DateTime lastChange = APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle);

			foreach (string stFileName in dlg.FileNames)
			{
				// Any exception for a file, including a paste that fails with both readers, is
				// logged against that file, and the loop moves on to the next file.
				try
				{
					ProgressReporter reporter = new ProgressReporter (stFileName);
					using (AuthFileStream file = AuthFile.OpenRead(stFileName))
					using (XmlReader reader = new XmlTextReader(new StreamReader(file)) { XmlResolver = null })
					{
						while (reader.Read())
						{
							// Only StructuredView start tags are handled; all other nodes are read
							// past.
							if (
								reader.NodeType == XmlNodeType.Element
								&& !(reader.Name != "StructuredView")
							)
							{
								// We are on a StructuredView element, so the range that we are going
								// to copy over contains the elements that we want to paste down below.

								IStructuredView2 structuredView;
								ISVNode node;
								if (bToSelectedElement)
								{
									ISVNode[] nodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
									Debug.Assert (nodes != null);
									// With no selection, the element's own Guid picks the view;
									// with exactly one selected node, the paste goes below it.
									// With several, an error is shown and the command returns,
									// leaving the remaining files and the summary undone.
									if (nodes.Length == 0)
									{
										structuredView = GetStructuredViewFromElement(reader);
										node = null;
									}
									else if (nodes.Length == 1)
									{
										node = nodes[0];
										structuredView = node.StructuredView as IStructuredView2;
									}
									else
									{
										APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SelectImportTarget"), "SelectImportTarget", System.Array.Empty<object>());
										return;
									}

									// A selected node whose view is not an IStructuredView2 makes
									// this element be skipped silently.
									if (structuredView == null)
										continue;
								}
								else
								{
									node = null;
									structuredView = GetStructuredViewFromElement(reader);
									// A missing or malformed Guid, or an unknown view, yields null
									// and the element is skipped.
									if (structuredView == null)
										continue;
								}

								// The temp file lets the same content be opened once per reader
								// attempt.
								string stTempFile = Path.GetTempFileName();
								// Disposing the writer before the reads below ensures the temp
								// file is complete when it is opened.
								using (XmlTextWriter writer = new XmlTextWriter(AuthFile.OpenWrite(stTempFile), null))
									XmlHelper.DumpInnerXml(writer, reader);
								try
								{
									try
									{
										// First try the PLC file format
										using (AuthFileStream inSrm = AuthFile.OpenRead(stTempFile))
											structuredView.PasteFromStream(node, inSrm, GUID_COMPACTXMLARCHIVEREADER, reporter.HandleProgress, reporter.HandleConflict, reporter.HandleSkip);
									}
									catch
									{
										// ... then try original import format
										using (AuthFileStream inSrm = AuthFile.OpenRead(stTempFile))
											structuredView.PasteFromStream(node, inSrm, GUID_XMLARCHIVEREADER, reporter.HandleProgress, reporter.HandleConflict, reporter.HandleSkip);
									}
								}
								finally
								{
									// The temp file is deleted whether or not either paste
									// succeeded.
									if (stTempFile != null)
										AuthFile.Delete(stTempFile);
								}
							}
						}

						// This is reached only when the file was read to its end; a failed file
						// sets bErrors instead, which takes precedence in the summary.
						bSkippedSomething |= reporter.ObjectsWereSkipped;							
					}
				}
				catch(Exception exc)
				{
					APEnvironment.MessageStorage.AddMessage (ExportImportMessageCategory.Singleton, new ImportErrorMessage(stFileName, exc));
					bErrors = true;
				}
			}

			// Only one summary is shown. Errors win over skips, and the success note appears only
			// if the change time moved, so an import that changed nothing stays silent.
			if (bErrors)
				APEnvironment.MessageService.Warning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorsDuringImport"), "ErrorsDuringImport", System.Array.Empty<object>());
			else if (bSkippedSomething)
				APEnvironment.MessageService.Warning(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringImportButSomeObjectsWereSkipped"), "NoErrorsDuringImportButSomeObjectsWereSkipped", System.Array.Empty<object>());
			else if (APEnvironment.ObjectMgr.GetLastChange(APEnvironment.Engine.Projects.PrimaryProject.Handle) != lastChange)
				APEnvironment.MessageService.Information(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoErrorsDuringImport"), "NoErrorsDuringImport", System.Array.Empty<object>()); // Don't print this, when nothing should be imported, because echange == export
		}
		#endregion

		#region IStandardCommand2 Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get
			{
				return ObjectCommandCategory.Guid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				// Used as the batch command path and as the command name in the argument errors
				// thrown by ExecuteBatch.
				return BATCH_COMMAND;
			}
		}

		#endregion

		private static IStructuredView2 GetStructuredViewFromElement (XmlReader reader)
		{
			// If the attribute is absent, the Guid constructor throws; that exception, a malformed
			// value or a failed lookup all become null.
			string attribute = reader.GetAttribute("Guid");
			try
			{
				Guid viewGuid = new Guid (attribute);
				return APEnvironment.ObjectMgr.GetStructuredView(APEnvironment.Engine.Projects.PrimaryProject.Handle, viewGuid) as IStructuredView2;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#region IHasContextlessName Members

		public string ContextlessName
		{
			get
			{
				// The name plus a fixed suffix, for places that show the command without context.
				return Name + " [Obsolete]";
			}
		}

		#endregion
	}
}
