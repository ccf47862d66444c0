/*
 * Implements the "file save" command together with a timer-driven auto-save. AddedToUI records the
 * current time and the auto-save options, then hooks Application.Idle. RemovedFromUI unhooks it.
 * OnIdle checks at most every five seconds, restarts the countdown when the options change, skips
 * while a lengthy operation or compound login is active, and calls AutoSaveProject once the
 * interval has passed. ExecuteBatch compacts the shared data tables and handles the
 * released-for-installation flag. It hands a write-protected project to the Save As command;
 * otherwise it saves the project and marks it explicitly saved.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Command for <see cref="FileCommandHelper.GUID_FILESAVECOMMAND"/>.
	/// </summary>
	[TypeGuid("{0E1415D3-E28C-46ec-93B1-10A1D470F9DF}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_project.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/save_project.htm")]
	public class FileSaveCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = { "file", "save" };

		internal static Guid TypeGuid
		{
			get
			{
				// Reads the Guid from this class's own TypeGuid attribute. Index 0 exists because
				// the class declares exactly one such attribute.
				return ((TypeGuidAttribute)typeof(FileSaveCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#region IIntegrationCommand Members

		#region IStandardCommand Members
		/// <inheritdoc/>
		public void AddedToUI()
		{
			// Starting the countdown here means the first auto-save comes a full interval after
			// the command is added.
			_nLastAutoSave = DateTime.Now.Ticks;
			_bAutoSave = OptionsHelper.AutoSave;
			_nAutoSaveInterval = OptionsHelper.AutoSaveInterval;
			// Application.Idle is a static event, so the handler must be removed in RemovedFromUI,
			// or it keeps running for this instance.
			Application.Idle += OnIdle;
		}

		/// <inheritdoc/>
		public void RemovedFromUI()
		{
			Application.Idle -= OnIdle;
		}
		#endregion

		#region IIntegrationBatchCommand Members
		/// <inheritdoc/>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		#endregion

		#region IIntegrationDocumentableCommand Members
		/// <inheritdoc/>
		public Guid Category
		{
			get
			{
				return FileCommandCategory.Guid;
			}
		}

		/// <inheritdoc/>
		public string Description
		{
			get
			{
				return Properties.Resources.FileSaveDescription;
			}
		}

		/// <inheritdoc/>
		public bool Enabled
		{
			get
			{
				// Only check for a primary project, otherwise this command
				// will always be disabled initially if "auto load last
				// project at start" is deactivated (i.e. every time IDE is
				// started up unless auto load has been activated).
				return APEnvironment.Engine.Projects.PrimaryProject != null;
			}
		}

		/// <inheritdoc/>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			ISharedDataStorage2 sharedDataStorage = APEnvironment.ObjectMgr.GetSharedDataStorage(project.Handle) as ISharedDataStorage2;

			// Compaction happens only when the storage implements ISharedDataStorage2.
			if (sharedDataStorage != null)
				sharedDataStorage.CompactTables();

			IProject6 project6 = project as IProject6;
			if (project6 != null)
			{
				ProjectWriteProtectionMode wpm = project6.GetWriteProtectionMode();
				// ReleasedForInstallation is a flag bit, tested with &. The prompt defaults to No.
				// Declining, or a failed removal, ends the command without saving.
				if ((wpm & ProjectWriteProtectionMode.ReleasedForInstallation) != 0)
				{
					if (APEnvironment.MessageService.Prompt(Properties.Resources.PromptRemoveReleasedFlag,
						PromptChoice.YesNo, PromptResult.No, "PromptRemoveReleasedFlag") == PromptResult.Yes)
					{
						try
						{
							project6.MakeWriteable(ProjectWriteProtectionMode.ReleasedForInstallation);
							// The mode is read again so the check below sees whatever protection
							// remains after the flag is removed.
							wpm = project6.GetWriteProtectionMode();
						}
						catch (Exception e)
						{
							APEnvironment.MessageService.Error(
								string.Format(Properties.Resources.RemoveReleasedFlagFailed, e.Message),
								"RemoveReleasedFlagFailed", e);
							return;
						}
					}
					else
						return;
				}

				// Any protection that remains is handed to the Save As command, and the method
				// returns, so the file is not overwritten in place.
				if (wpm != ProjectWriteProtectionMode.Unprotected)
				{
					ICommandManager2 cm = APEnvironment.Engine.CommandManager as ICommandManager2;
					if (cm != null)
					{
						cm.ExecuteStandardCommand(FileCommandHelper.GUID_FILESAVEASCOMMAND, false);
						return;
					}
				}
			}

			// ExplicitlySaved is set only when the save succeeds and the project implements
			// IProject5.
			if (FileCommandHelper.SaveProject())
			{
				IProject5 project5 = project as IProject5;
				if (project5 != null)
					project5.ExplicitlySaved = true;
			}
		}

		/// <inheritdoc/>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <inheritdoc/>
		public string Name
		{
			get
			{
				return Properties.Resources.FileSaveName;
			}
		}

		/// <inheritdoc/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
					GetType(), "PELTELOR.ElreVia.FileCommands.Resources.FileSave.ico");
			}
		}

		/// <inheritdoc/>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <inheritdoc/>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		/// <inheritdoc/>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}
		#endregion
		#endregion

		#region Auto-save Code

		private void OnIdle(object sender, EventArgs e)
		{
			// Ticks are 100 ns units, so 5 * TicksPerSecond is 50,000,000 ticks.
			if (DateTime.Now.Ticks - _nLastAutoSaveCheck < 5 * TimeSpan.TicksPerSecond)
				return; // only check once per 5s

			_nLastAutoSaveCheck = DateTime.Now.Ticks;
			// A changed option restarts the countdown, so a new interval is counted from the
			// moment of the change.
			if (_bAutoSave != OptionsHelper.AutoSave ||
				_nAutoSaveInterval != OptionsHelper.AutoSaveInterval)
			{
				_nLastAutoSave = DateTime.Now.Ticks;
				_bAutoSave = OptionsHelper.AutoSave;
				_nAutoSaveInterval = OptionsHelper.AutoSaveInterval;
			}
            // detect long operation
            if (APEnvironment.Engine.LengthyOperationIsActive)
                return;
			
			if (FileCommandHelper.InCompoundLogin)
				return;

			if (OptionsHelper.AutoSave)
			{
				// The interval is in minutes. Example: an interval of 10 gives 600,000,000 * 10 =
				// 6,000,000,000 ticks. The product is computed as long.
				if (DateTime.Now.Ticks - _nLastAutoSave > TimeSpan.TicksPerMinute * OptionsHelper.AutoSaveInterval)
				{
					// The timestamp is reset before saving, so the next interval counts from the
					// start of this save.
					_nLastAutoSave = DateTime.Now.Ticks;
                    FileCommandHelper.AutoSaveProject();					
				}
			}
		}

		/// <summary>
		/// Ticks of the last auto-save or countdown restart.
		/// </summary>
		private long _nLastAutoSave;
		/// <summary>
		/// Ticks of the last idle check. It starts at 0, so the first idle event always runs the
		/// check.
		/// </summary>
		private long _nLastAutoSaveCheck;
		/// <summary>
		/// Snapshot of the auto-save option, compared in OnIdle to detect changes.
		/// </summary>
		private bool _bAutoSave;
		private int _nAutoSaveInterval;

		#endregion
	}
}
