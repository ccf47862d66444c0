/*
 * Defines the UI and batch commands that act on a merge conflict through the viewer found by
 * Common.FindConflictViewer. Six command classes share AbstractMergeCommand. Each one passes its
 * own GUID string, equal to its TypeGuid, to IsEnabled for its enabled state and returns it from
 * CreateBatchArguments. ExecuteBatch then reads that GUID back from arguments[0] to choose the
 * viewer operation. FindConflictViewer returns the viewer and, through an out parameter, the
 * DiffView to refresh. Two further commands toggle the three-way merge view and the oppose-changes
 * setting of that DiffView directly.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.OnlineHelp;

	using PELTELOR.ElreVia.ProjectCompare.Properties;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Holds the IStandardCommand members that are the same for every merge command, while each
	/// subclass supplies its name, icons and the GUID that selects its operation.
	/// </summary>
	public abstract class AbstractMergeCommand
	{
		public Guid Category { get { return Common.GUID_FILECOMMANDCATEGORY; } }

		public void AddedToUI() { }

		/// <summary>
		/// Merge commands appear only in context menus, and only while a focused control is the
		/// merge editor; for any other menu this returns false whatever has focus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return bContextMenu && IsSynEdMergeControl();
		}

		public void RemovedFromUI() { }

		/// <summary>
		/// Applies the conflict operation named by arguments[0], in the form a subclass's
		/// CreateBatchArguments produces. Null or empty arguments, or text that is not a GUID,
		/// throw before any viewer lookup.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null || arguments.Length == 0)
				throw new ArgumentNullException("arguments", "The first argument needs to contain the guid of the executing command.");
			Guid g;
			// TryParse checks only the format, while the switch below compares the exact text. A
			// valid GUID written in lowercase or without braces therefore passes here, falls to
			// the default case and throws. The parsed g is not used after this check.
			if (!Guid.TryParse(arguments[0], out g))
				throw new ArgumentException("The first argument needs to contain the guid of the executing command.", "arguments");

			DiffView viewToUpdate;
			// Unlike IsEnabled, this method carries on when no DiffView is found: the viewer is
			// still changed and only the refresh at the end is skipped.
			IEmbeddedDiffViewerWithConflictResolution viewer = Common.FindConflictViewer(out viewToUpdate);
			if (viewer == null)
				throw new InvalidOperationException(Resources.Error_NoSuitableDifferForConflictResolutionFound);

			// Each case string equals the TypeGuid of one subclass, so a new merge command needs a
			// case here and a matching case in IsEnabled.
			switch (arguments[0])
			{
			case "{87C1E27E-E098-470A-A100-8DD8FC28A3F3}":
				viewer.UseLeft();
				break;
			case "{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}":
				viewer.UseLeftBlock();
				break;
			case "{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}":
				viewer.UseRight();
				break;
			case "{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}":
				viewer.UseRightBlock();
				break;
			case "{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}":
				viewer.UseLeftBeforeRightBlock();
				break;
			case "{7904315E-1408-4411-A230-1924D3222CFE}":
				viewer.UseRightBeforeLeftBlock();
				break;
			default:
				throw new ArgumentException("The first argument needs to contain the guid of the executing command.", "arguments");
			}

			// Asks the DiffViewManager singleton to handle the changed view; this step is skipped
			// when FindConflictViewer returned a viewer but no DiffView.
			if (viewToUpdate != null)
			{
				DiffViewManager.Instance.RequestModification(viewToUpdate);
			}
		}

		/// <summary>
		/// Scans every focused element that UIHelper returns and matches on the control's Name
		/// string, so renaming that control hides all merge commands.
		/// </summary>
		private static bool IsSynEdMergeControl()
		{
			IEnumerable<Control> uiElements = UIHelper.GetFocusedUiElements<Control>();
			foreach (Control c in uiElements)
			{
				if (c.Name == "_synEdControlMerge")
					return true;
			}
			return false;
		}

		/// <summary>
		/// Backs each subclass's Enabled property. It returns false when no viewer or no DiffView
		/// is found, or when the GUID is unknown; otherwise it returns the viewer's matching CanUse
		/// flag, which pairs with the call ExecuteBatch makes for the same GUID.
		/// </summary>
		protected static bool IsEnabled(string commandGuid)
		{
			DiffView viewToUpdate;
			IEmbeddedDiffViewerWithConflictResolution viewer = Common.FindConflictViewer(out viewToUpdate);
			if (viewer == null || viewToUpdate == null)
				return false;

			switch (commandGuid)
			{
			case "{87C1E27E-E098-470A-A100-8DD8FC28A3F3}":
				return viewer.CanUseLeft;
			case "{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}":
				return viewer.CanUseLeftBlock;
			case "{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}":
				return viewer.CanUseRight;
			case "{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}":
				return viewer.CanUseRightBlock;
			case "{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}":
				return viewer.CanUseLeftBeforeRightBlock;
			case "{7904315E-1408-4411-A230-1924D3222CFE}":
				return viewer.CanUseRightBeforeLeftBlock;
			default:
				return false;
			}
		}
	}

	[TypeGuid("{87C1E27E-E098-470A-A100-8DD8FC28A3F3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseLeftMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		/// <summary>
		/// Batch command path returned by BatchCommand. This one static array is shared by every
		/// instance and handed out without copying, so callers must not modify it.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_left" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseLeft; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseLeft; } }

		public Icon SmallIcon { get { return Common.ICON_USE_LEFT; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		/// <summary>
		/// This string must match the TypeGuid attribute and the CreateBatchArguments value,
		/// because both ExecuteBatch and IsEnabled compare the exact text.
		/// </summary>
		public bool Enabled { get { return IsEnabled("{87C1E27E-E098-470A-A100-8DD8FC28A3F3}"); } }

		/// <summary>
		/// Builds the one-element argument list that ExecuteBatch expects, with the GUID naming the
		/// operation at index 0.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { "{87C1E27E-E098-470A-A100-8DD8FC28A3F3}" };
		}
	}

	/// <summary>
	/// Maps to viewer.UseLeftBlock in ExecuteBatch and to CanUseLeftBlock in IsEnabled.
	/// </summary>
	[TypeGuid("{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseLeftBlockMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_left_block" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseLeftBlock; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseLeftBlock; } }

		public Icon SmallIcon { get { return Common.ICON_USE_LEFT_BLOCK; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		public bool Enabled { get { return IsEnabled("{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}"); } }

		public string[] CreateBatchArguments()
		{
			return new string[] { "{EF9C68AD-C6BE-462F-AE43-8D4F42A601B6}" };
		}
	}

	/// <summary>
	/// Maps to viewer.UseRight in ExecuteBatch and to CanUseRight in IsEnabled.
	/// </summary>
	[TypeGuid("{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseRightMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_right" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseRight; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseRight; } }

		public Icon SmallIcon { get { return Common.ICON_USE_RIGHT; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		public bool Enabled { get { return IsEnabled("{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}"); } }

		public string[] CreateBatchArguments()
		{
			return new string[] { "{E6EBE2F4-2A33-4FF8-8FB8-278B081AD5C1}" };
		}
	}

	/// <summary>
	/// Maps to viewer.UseRightBlock in ExecuteBatch and to CanUseRightBlock in IsEnabled.
	/// </summary>
	[TypeGuid("{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseRightBlockMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_right_block" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseRightBlock; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseRightBlock; } }

		public Icon SmallIcon { get { return Common.ICON_USE_RIGHT_BLOCK; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		public bool Enabled { get { return IsEnabled("{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}"); } }

		public string[] CreateBatchArguments()
		{
			return new string[] { "{0B271DE3-7B2F-4B95-BF51-9D3371BF18AE}" };
		}
	}

	/// <summary>
	/// Maps to viewer.UseLeftBeforeRightBlock in ExecuteBatch and to CanUseLeftBeforeRightBlock in
	/// IsEnabled.
	/// </summary>
	[TypeGuid("{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseLeftBeforeRightBlockMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_left_before_right_block" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseLeftBeforeRight; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseLeftBeforeRight; } }

		public Icon SmallIcon { get { return Common.ICON_USE_LEFT_BEFORE_RIGHT; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		public bool Enabled { get { return IsEnabled("{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}"); } }

		public string[] CreateBatchArguments()
		{
			return new string[] { "{FD775E4D-84B2-4CBA-B84D-5410FB85A70D}" };
		}
	}

	/// <summary>
	/// Maps to viewer.UseRightBeforeLeftBlock in ExecuteBatch and to CanUseRightBeforeLeftBlock in
	/// IsEnabled.
	/// </summary>
	[TypeGuid("{7904315E-1408-4411-A230-1924D3222CFE}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class UseRightBeforeLeftBlockMergeCommand : AbstractMergeCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "project_diff", "merge_use_right_before_left_block" };

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		public string Name { get { return Resources.ThreeWayMerge_UseRightBeforeLeft; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_UseRightBeforeLeft; } }

		public Icon SmallIcon { get { return Common.ICON_USE_RIGHT_BEFORE_LEFT; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		public string Description { get { return ToolTipText; } }

		public bool Enabled { get { return IsEnabled("{7904315E-1408-4411-A230-1924D3222CFE}"); } }

		public string[] CreateBatchArguments()
		{
			return new string[] { "{7904315E-1408-4411-A230-1924D3222CFE}" };
		}
	}

	/// <summary>
	/// Toggles the DiffView's three-way merge display. It does not derive from
	/// AbstractMergeCommand, so it takes no GUID argument, and its IsVisible returns false for both
	/// menu kinds.
	/// </summary>
	[TypeGuid("{BC552C28-D901-4099-8DA0-85986B92F6EC}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class ToggleThreeWayMergeViewCommand : IStandardCommand
	{
		public Guid Category { get { return Common.GUID_FILECOMMANDCATEGORY; } }

		public string Name { get { return Resources.ThreeWayMerge_Toggle_Name; } }

		public string Description { get { return Resources.ThreeWayMerge_Toggle_ToolTipText; } }

		public string ToolTipText { get { return Resources.ThreeWayMerge_Toggle_ToolTipText; } }

		public Icon SmallIcon { get { return Common.ICON_TOGGLE_DIFF_VIEW; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		/// <summary>
		/// Enabled only when FindConflictViewer returns both a viewer and a DiffView, the same test
		/// IsEnabled makes before its switch.
		/// </summary>
		public bool Enabled
		{
			get
			{
				DiffView dv;
				if (Common.FindConflictViewer(out dv) == null || dv == null)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Unlike the merge commands, this property builds a new array on every read.
		/// </summary>
		public string[] BatchCommand { get { return new string[] { "project_diff", "toggle_three_way_merge_view" }; } }

		public void AddedToUI() { }

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Ignores arguments, since CreateBatchArguments supplies none. Only the DiffView out value
		/// is checked; the returned viewer is discarded.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			DiffView viewToUpdate;
			Common.FindConflictViewer(out viewToUpdate);
			if (viewToUpdate == null)
				throw new InvalidOperationException(Resources.Error_NoSuitableDifferForConflictResolutionFound);

			// Calls the view's click handler directly, passing this command as the sender and null
			// as the event arguments.
			viewToUpdate.ThreeWayMergeToggleView_Clicked(this, null);

		}

		public bool IsVisible(bool bContextMenu) { return false; }

		public void RemovedFromUI() { }
	}

	/// <summary>
	/// Flips the oppose-changes setting of the DiffView found by FindConflictViewer. It has no
	/// icon, and like the view toggle its IsVisible returns false for both menu kinds.
	/// </summary>
	[TypeGuid("{CCA37F67-1D64-473F-B86C-A13F0419688C}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_project_compare.htm")]
	public class ToggleOpposeChangesCommand : IStandardCommand
	{
		public Guid Category { get { return Common.GUID_FILECOMMANDCATEGORY; } }

		public string Name { get { return Resources.OpposeChanges; } }

		public string Description { get { return Name; } }

		public string ToolTipText { get { return Name; } }

		public Icon SmallIcon { get { return null; } }

		public Icon LargeIcon { get { return SmallIcon; } }

		/// <summary>
		/// Always reports enabled, so a batch run with no conflict DiffView passes this check and
		/// then throws InvalidOperationException in ExecuteBatch.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public string[] BatchCommand { get { return new string[] { "project_diff", "toggle_oppose_changes" }; } }

		public void AddedToUI() { }

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void ExecuteBatch(string[] arguments)
		{
			// Only the out DiffView matters here; the viewer that FindConflictViewer returns is
			// not used.
			DiffView viewToUpdate;
			Common.FindConflictViewer(out viewToUpdate);
			if (viewToUpdate == null)
				throw new InvalidOperationException(Resources.Error_NoSuitableDifferForConflictResolutionFound);

			viewToUpdate.ToggleOpposeChanges();
		}

		public bool IsVisible(bool bContextMenu) { return false; }

		public void RemovedFromUI() { }
	}
}
