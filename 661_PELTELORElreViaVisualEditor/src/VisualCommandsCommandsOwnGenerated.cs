/*
 * Defines eleven commands that rearrange the current selection in the visual editor: four align it
 * (horizontal center, top, bottom, vertical center) and seven change its spacing (make equal,
 * increase, decrease or remove). Each class implements IStandardCommand on its own and reports
 * localized text from the Strings resources, an embedded icon, a shared category GUID and a
 * two-token batch command. VisualCommandHelper answers IsVisible and Enabled and supplies the
 * editor to act on. ExecuteBatch accepts no arguments, then calls AlignSelection or MakeSpacing on
 * the current editor, or does nothing if no editor is found.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Components;

	using PELTELOR.ElreVia.VisualEditor;

	#region Align

	#region VisualAlignHorizontalCenter

	/// <summary>
	/// Visual align horizontal center command.
	/// </summary>
	[TypeGuidAttribute("{66BCA50B-1C93-4879-9832-B975E60D7742}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/Align_horizontal_center.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.VisualCommands.VisualCommands.chm::/Align_horizontal_center.htm")]
	public class VisualAlignHorizontalCenter : IStandardCommand
	{
		/// <summary>
		/// Returns an empty array because ExecuteBatch rejects any argument. Arguments produced
		/// here and passed straight to ExecuteBatch therefore get past both of its checks.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		/// <summary>
		/// Reuses the localized Name, so the tooltip and the displayed command text come from one
		/// resource key and change together.
		/// </summary>
		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Visibility does not depend on which command this is: the same helper call is made by
		/// every command in this file, with bContextMenu passed through unchanged.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		/// <summary>
		/// Both icon sizes resolve to the same icon. Nothing is cached in this class, so every read
		/// of either property calls GetIcon again.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			// The key is the class name plus "_Description". ResourceManager.GetString looks it up
			// for the current UI culture and returns null if the key is absent.
			get { return _resourceMgr.GetString("VisualAlignHorizontalCenter_Description"); }
		}
		/// <summary>
		/// Created per instance by the field initializer, which runs before any constructor body,
		/// so Name and Description can be read as soon as the object exists. It reads the resources
		/// that belong to the Strings type.
		/// </summary>
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualAlignHorizontalCenter_Name"); }
		}

		public bool Enabled
		{
			// All four alignment commands read this one AlignmentHelper.Enabled flag, so they are
			// enabled and disabled together. The spacing commands instead each pass their own
			// VisualCommandType.
			get { return VisualCommandHelper.AlignmentHelper.Enabled; }
		}

		/// <summary>
		/// The first token places the command under "visual" and the second names the action, so
		/// the batch form is "visual alignhorizontalcenter". Being static, the array is shared by
		/// all instances.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "alignhorizontalcenter" };

		/// <summary>
		/// The checks run in a fixed order. A null array throws ArgumentNullException before Length
		/// is read, and then any element at all is refused. For example, two arguments raise
		/// BatchTooManyArgumentsException with this command's tokens, 2 given and 0 allowed.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// The editor is looked up on every call, not stored. If the helper returns null, the
			// method ends without an error, so a batch run with no editor open completes without
			// doing anything.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (ve != null)
				ve.AlignSelection(VisualEditor.AlignAction.CenterHor);
		}

		/// <summary>
		/// Nothing needs to be set up here, because the command holds no UI state apart from its
		/// resource manager.
		/// </summary>
		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// The icon is requested on each read, using this command's type and the full name of
			// the embedded resource.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AlignHorizontal.ico"); }
		}

		/// <summary>
		/// Nothing to release when the command leaves the UI, matching the empty AddedToUI.
		/// </summary>
		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			// Every command in this file returns the same category GUID, which groups them under
			// one category.
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			// Returns the static array itself, not a copy, so every instance and every caller sees
			// the same two tokens.
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualAlignHorizontalCenter

	#region VisualAlignTop

	/// <summary>
	/// Visual Align Top command.
	/// </summary>
	[TypeGuidAttribute("{BD93DA1C-7D70-46c1-BE3C-D48071D3D6A2}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/Align_top.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.VisualCommands.VisualCommands.chm::/Align_top.htm")]
	public class VisualAlignTop : IStandardCommand
	{
		/// <summary>
		/// Same contract as the other commands here: no batch argument is ever produced or
		/// accepted.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Shares the visibility rule of the other visual editor commands, so it appears and
			// disappears with them.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			// GetString returns null unless "VisualAlignTop_Description" exists in the Strings
			// resources.
			get { return _resourceMgr.GetString("VisualAlignTop_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualAlignTop_Name"); }
		}

		public bool Enabled
		{
			// Reads the same alignment flag as the center and bottom commands, so Top cannot be
			// enabled while they are disabled.
			get { return VisualCommandHelper.AlignmentHelper.Enabled; }
		}

		/// <summary>
		/// Batch form: "visual aligntop".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "aligntop" };

		/// <summary>
		/// Validation is identical to the horizontal-center command: null throws, any element
		/// throws, and only an empty array gets through.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// Read at call time, so the command acts on whichever editor is current when it runs.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// Passing AlignAction.Top is the only difference from the other alignment commands'
			// execute path.
			if (ve != null)
				ve.AlignSelection(VisualEditor.AlignAction.Top);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AlignTop.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualAlignTop

	#region VisualAlignBottom

	/// <summary>
	/// Visual align bottom.
	/// </summary>
	[TypeGuidAttribute("{BDE710DE-7A41-45a7-B4D5-082472669F11}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/Align_bottom.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.VisualCommands.VisualCommands.chm::/Align_bottom.htm")]
	public class VisualAlignBottom : IStandardCommand
	{
		/// <summary>
		/// Returns a fresh empty array on each call, which fits the zero-argument check in
		/// ExecuteBatch.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			// Returns the same embedded icon as SmallIcon.
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualAlignBottom_Description"); }
		}
		/// <summary>
		/// Each command class creates its own ResourceManager over the same Strings resources. No
		/// instance is shared between the classes.
		/// </summary>
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualAlignBottom_Name"); }
		}

		public bool Enabled
		{
			// Shares the single alignment flag with the other three alignment commands.
			get { return VisualCommandHelper.AlignmentHelper.Enabled; }
		}

		/// <summary>
		/// Batch form: "visual alignbottom". Its tokens appear in the exception raised for extra
		/// arguments.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "alignbottom" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// With no current editor, AlignSelection is skipped. Otherwise AlignAction.Bottom is
			// passed as the alignment action.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (ve != null)
				ve.AlignSelection(VisualEditor.AlignAction.Bottom);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AlignBottom.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualAlignBottom

	#region VisualAlignVerticalCenter

	/// <summary>
	/// Visual align vertical center command.
	/// </summary>
	[TypeGuidAttribute("{C5F3A3E1-0CB7-4410-ACC2-B823D593F198}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/Align_vertical_center.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.VisualCommands.VisualCommands.chm::/Align_vertical_center.htm")]
	public class VisualAlignVerticalCenter : IStandardCommand
	{
		/// <summary>
		/// No options are passed for the vertical-center action, so the batch argument list stays
		/// empty.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			// The description key follows the class-name pattern
			// "VisualAlignVerticalCenter_Description".
			get { return _resourceMgr.GetString("VisualAlignVerticalCenter_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualAlignVerticalCenter_Name"); }
		}

		public bool Enabled
		{
			// Same AlignmentHelper flag as the other alignment commands.
			get { return VisualCommandHelper.AlignmentHelper.Enabled; }
		}

		/// <summary>
		/// Batch form: "visual alignverticalcenter".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "alignverticalcenter" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// CenterVert is the vertical counterpart of the CenterHor action used by the
			// horizontal-center command. Nothing runs when no editor is current.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if (ve != null)
				ve.AlignSelection(VisualEditor.AlignAction.CenterVert);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// This command uses the AlignVertical icon, matching its AlignAction.CenterVert value.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AlignVertical.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualAlignVerticalCenter

	#region VisualMakeVerticalSpacingEqual

	/// <summary>
	/// Visual make vertical spacing equal.
	/// </summary>
	[TypeGuidAttribute("{55CA4C71-6007-4FAE-AC3D-7FBB8884F9A3}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_MakeVerticalSpacingEqual.htm")]
	public class VisualMakeVerticalSpacingEqual : IStandardCommand
	{
		/// <summary>
		/// Spacing commands take no batch arguments either. Which operation runs is fixed by the
		/// class, not by arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Spacing commands use the same visibility rule as the alignment commands.
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualMakeVerticalSpacingEqual_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualMakeVerticalSpacingEqual_Name"); }
		}

		public bool Enabled
		{
			// Enablement is checked per operation. The helper receives MakeVerticalSpacingEqual,
			// the same value ExecuteBatch passes to MakeSpacing, so the enabled state and the
			// action refer to one operation.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeVerticalSpacingEqual); }
		}

		/// <summary>
		/// Batch form: "visual makeverticalspacingequal".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "makeverticalspacingequal" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// As with alignment, the editor is read at call time, and a null result ends the call
			// quietly.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// MakeSpacing is the one entry point for all seven spacing commands. Its
			// VisualCommandType argument decides which rearrangement takes place.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.MakeVerticalSpacingEqual);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MakeVerticalSpacingEqual.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualMakeVerticalSpacingEqual

	#region VisualMakeHorizontalSpacingEqual

	/// <summary>
	/// Visual make horizontal spacing equal.
	/// </summary>
	[TypeGuidAttribute("{5C240F3D-B7B9-44E8-9C77-B52385D1FC9E}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_MakeHorizontalSpacingEqual.htm")]
	public class VisualMakeHorizontalSpacingEqual : IStandardCommand
	{
		/// <summary>
		/// The operation is fixed by the class, so there are no batch arguments to build.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualMakeHorizontalSpacingEqual_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualMakeHorizontalSpacingEqual_Name"); }
		}

		public bool Enabled
		{
			// Asks about MakeHorizontalSpacingEqual specifically, so this command can be enabled
			// while its vertical counterpart is not.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.MakeHorizontalSpacingEqual); }
		}

		/// <summary>
		/// Batch form: "visual makehorizontalspacingequal".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "makehorizontalspacingequal" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// Arguments are validated before the editor lookup, so a bad call throws even when no
			// editor is open.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// Passes the same VisualCommandType that Enabled checks.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.MakeHorizontalSpacingEqual);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.MakeHorizontalSpacingEqual.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualMakeHorizontalSpacingEqual

	#region VisualIncreaseHorizontalSpacing

	/// <summary>
	/// Visual Increase horizontal spacing.
	/// </summary>
	[TypeGuidAttribute("{0346538F-3106-42FA-B8F0-B0277244A346}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_IncreaseHorizontalSpacing.htm")]
	public class VisualIncreaseHorizontalSpacing : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			// Same value as Name; the block body changes nothing.
			get
			{
				return this.Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualIncreaseHorizontalSpacing_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualIncreaseHorizontalSpacing_Name"); }
		}

		public bool Enabled
		{
			// Its enabled state is separate from the decrease and remove commands, since each
			// passes its own VisualCommandType.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.IncreaseHorizontalSpacing); }
		}

		/// <summary>
		/// Batch form: "visual increasehorizontalspacing".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "increasehorizontalspacing" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// A missing editor means nothing happens and no exception is thrown.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// IncreaseHorizontalSpacing is handed to MakeSpacing; this command only chooses the
			// operation.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.IncreaseHorizontalSpacing);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.IncreaseHorizontalSpacing.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualIncreaseHorizontalSpacing

	#region VisualDecreaseHorizontalSpacing

	/// <summary>
	/// Visual Decrease horizontal spacing.
	/// </summary>
	[TypeGuidAttribute("{6EE794BF-FB33-47EE-A62E-206DD85E5992}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_DecreaseHorizontalSpacing.htm")]
	public class VisualDecreaseHorizontalSpacing : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				// Reading Name without "this." calls the same property, so the tooltip still
				// follows the resource text.
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualDecreaseHorizontalSpacing_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualDecreaseHorizontalSpacing_Name"); }
		}

		public bool Enabled
		{
			// Checked with DecreaseHorizontalSpacing, matching the value passed to MakeSpacing
			// below.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.DecreaseHorizontalSpacing); }
		}

		/// <summary>
		/// Batch form: "visual decreasehorizontalspacing".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "decreasehorizontalspacing" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// BatchCommand yields the shared static array, so the exception reports "visual
			// decreasehorizontalspacing".
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// The operation runs only when an editor is current.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.DecreaseHorizontalSpacing);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.DecreaseHorizontalSpacing.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualDecreaseHorizontalSpacing

	#region VisualRemoveHorizontalSpacing

	/// <summary>
	/// Visual remove horizontal spacing.
	/// </summary>
	[TypeGuidAttribute("{F91BB024-D4C8-49AF-8174-D61DFBB3FC0D}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_RemoveHorizontalSpacing.htm")]
	public class VisualRemoveHorizontalSpacing : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				// The tooltip resolves to the localized name, as in every other command here.
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualRemoveHorizontalSpacing_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualRemoveHorizontalSpacing_Name"); }
		}

		public bool Enabled
		{
			// Checked with RemoveHorizontalSpacing, the same value executed below, so the menu
			// state matches what ExecuteBatch would do.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.RemoveHorizontalSpacing); }
		}

		/// <summary>
		/// Batch form: "visual removehorizontalspacing".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "removehorizontalspacing" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// For example, a single argument raises the exception with count 1 and limit 0.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// RemoveHorizontalSpacing goes through the same MakeSpacing entry point as the other
			// spacing operations.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.RemoveHorizontalSpacing);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// Loaded from the RemoveHorizontalSpacing embedded icon on every access.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.RemoveHorizontalSpacing.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualRemoveHorizontalSpacing

	#region VisualIncreaseVerticalSpacing

	/// <summary>
	/// Visual Increase vertical spacing.
	/// </summary>
	[TypeGuidAttribute("{8D2938FA-9778-4534-BA80-625F5025F330}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_IncreaseVerticalSpacing.htm")]
	public class VisualIncreaseVerticalSpacing : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			// Name is re-read on every access, so a change of UI culture shows up the next time
			// the tooltip is requested.
			get { return Name; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualIncreaseVerticalSpacing_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualIncreaseVerticalSpacing_Name"); }
		}

		public bool Enabled
		{
			// Checked with IncreaseVerticalSpacing, independent of the horizontal increase
			// command.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.IncreaseVerticalSpacing); }
		}

		/// <summary>
		/// Batch form: "visual increaseverticalspacing".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "increaseverticalspacing" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			// The lookup happens after both argument checks, so invalid input never reaches the
			// editor.
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// IncreaseVerticalSpacing is forwarded unchanged to MakeSpacing.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.IncreaseVerticalSpacing);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.IncreaseVerticalSpacing.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualIncreaseVerticalSpacing

	#region VisualDecreaseVerticalSpacing

	/// <summary>
	/// Visual Decrease vertical spacing.
	/// </summary>
	[TypeGuidAttribute("{4D512295-A029-4280-8A6A-631FCB039EC2}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_alignment.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/visu_DecreaseVerticalSpacing.htm")]
	public class VisualDecreaseVerticalSpacing : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				// The tooltip text is the localized name, with no separate tooltip key.
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return _resourceMgr.GetString("VisualDecreaseVerticalSpacing_Description"); }
		}
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public string Name
		{
			get { return _resourceMgr.GetString("VisualDecreaseVerticalSpacing_Name"); }
		}

		public bool Enabled
		{
			// Checked with DecreaseVerticalSpacing, the last of the seven spacing values used in
			// this file.
			get { return VisualCommandHelper.VisualCommandTypeEnabledHelper.Enabled(VisualCommandType.DecreaseVerticalSpacing); }
		}

		/// <summary>
		/// Batch form: "visual decreaseverticalspacing".
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "visual", "decreaseverticalspacing" };

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Only an empty array passes. A null array has already thrown ArgumentNullException
			// above.
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			VisualEditor ve = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// DecreaseVerticalSpacing is passed only when an editor is current; otherwise the call
			// does nothing.
			if (ve != null)
				ve.MakeSpacing(VisualCommandType.DecreaseVerticalSpacing);
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.DecreaseVerticalSpacing.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			// Shares the category GUID used by every other command in this file.
			get { return VisualEditorCommandCategory.Guid; }
		}

		public string[] BatchCommand
		{
			// Returns the shared static array, as every command here does.
			get { return BATCH_COMMAND; }
		}
	}

	#endregion // VisualDecreaseVerticalSpacing

	#endregion // Align

}
