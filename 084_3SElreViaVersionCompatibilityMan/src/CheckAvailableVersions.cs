/*
 * Registers a file-category command that opens the version compatibility dialog, usable from the
 * menu and as the batch command "project checkavailableversions". The command is enabled only
 * while the engine has a primary project, and it is hidden in context menus. As a batch it takes
 * no arguments and requires a frame. The modal dialog's saved state and position are restored
 * before it is shown and stored after it closes.
 */
namespace _3S.ElreVia.VersionCompatibilityManager {
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Common;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.LibManObject;
using ELREVIA.ProjectUpdateConfigurator;

#region command CheckAvailableVersions
[TypeGuid("{A19FDA3A-9040-47ba-A191-9F80A46388A6}")]
[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_environment.htm")]
[AssociatedOnlineHelpTopic("core.filecommands.file.chm::/open_project.htm")]
public class CheckAvailableVersions : IStandardCommand {
	private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");
	/// <summary>
	/// Keyword path that BatchCommand exposes for batch invocation; CreateBatchArguments returns an
	/// empty array to match the zero-argument rule in ExecuteBatch.
	/// </summary>
	private static readonly string[] BATCH_COMMAND = new string[] { "project", "checkavailableversions" };

	#region ICommand Members

	public string[] CreateBatchArguments() {
		return new string[0];
	}

	public void AddedToUI() {
		// empty
	}

	public void RemovedFromUI() {
		// empty
	}

	public Guid Category {
		get { return GUID_FILECOMMANDCATEGORY; }
	}

	#endregion

	#region IStandardCommand Members

	public string Name {
		get { return Strings.CheckAvailableVersionsCommand_Name; }
	}

	public string Description {
		get { return Strings.CheckAvailableVersionsCommand_Description; }
	}

	public string ToolTipText {
		get { return Strings.CheckAvailableVersionsCommand_Description; }
	}

	public Icon SmallIcon {
		get { return null; }
	}

	public Icon LargeIcon {
		get { return null; }
	}

	public bool Enabled {
		get {
			// Enabled exactly when the engine reports a primary project.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)  {
				return true;
			}
			return false;
		}
	}

	public bool IsVisible(bool bContextMenu)  {
		// Hidden in context menus and visible everywhere else.
		if (bContextMenu) {
			return false;
		}
		return true;
	}

	#endregion

	#region editor batch commands
	public string[] BatchCommand { get { return BATCH_COMMAND; } }

	public void ExecuteBatch(string[] arguments) {
		if (arguments == null) {
			throw new ArgumentNullException("arguments");
		}
		// Only zero arguments are accepted. Any other count is reported against the allowed 0; for
		// example, 2 arguments raise the exception with (BatchCommand, 2, 0).
		if (arguments.Length != 0) {
			throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
		}
		// Without a frame there is no UI to host the modal dialog, so batch runs without one are
		// rejected here.
		if (APEnvironment.Engine.Frame == null) {
			throw new BatchInteractiveException(BatchCommand);
		}

		VersionCompatibilityDialog dlg = new VersionCompatibilityDialog();
		// The manager is cast with as, so it arrives as null when the registered implementation is
		// not VersionCompatibilityManager.
		dlg.Initialize(false, APEnvironment.VersionCompatibilityManager4OrNull as VersionCompatibilityManager);
		// State is restored before showing and stored after closing, both keyed by the dialog's
		// STATE_GUID, so state and position carry over between runs.
		DialogHelper.RestoreStateWithPosition(dlg, VersionCompatibilityDialog.STATE_GUID);
		dlg.ShowDialog(APEnvironment.FrameForm);
		DialogHelper.StoreState(dlg, VersionCompatibilityDialog.STATE_GUID);
	}
	#endregion
}
#endregion
}  // namespace _3S.ElreVia.VersionCompatibilityManager
