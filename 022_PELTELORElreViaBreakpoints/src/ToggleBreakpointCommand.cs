using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Implements the menu command Toggle Breakpoint
	/// </summary>
	[TypeGuid("{16992649-CE8C-42ab-8650-1FC941F95AFE}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_toggle_breakpoint.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Toggle_Breakpoint.htm")]
	public class ToggleBreakpointCommand : IStandardCommand
	{
		#region data

		/// <summary>
		/// Guards against reentrant toggling while a toggle is still being processed.
		/// </summary>
		bool _bIsCommandoExecuting;

		#endregion //data

		private static readonly string[] BATCH_COMMAND = {"breakpoints", "toggle"};

		#region IStandardCommand methods

		/// <summary>
		/// Setups the command arguments for the Batch
		/// </summary>
		/// <returns>Empty string array</returns>
		public string[] CreateBatchArguments()
		{
			// A non empty string signals cancellation
			var onlineApp12 = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid) as IOnlineApplication12;
			// While flow control is active the user is prompted: Yes switches it off and the toggle
			// goes on, No gives a one-element argument array that tells ExecuteBatch to cancel.
			if (onlineApp12 != null && onlineApp12.FlowControlActive())
			{
				if (APEnvironment.MessageService.Prompt(Strings.SwitchOffFlowControlPrompt, PromptChoice.YesNo, PromptResult.Yes,
					"SwitchOffFlowControlQuery") != PromptResult.Yes)
					return new[] {"!"};
				onlineApp12.FlowControlEnabled = false;
			}

			return Array.Empty<string>();
		}

		/// <summary>
		/// Gets the ToolTipText of the command
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		} //ToolTipText;

		/// <summary>
		/// Gets the state of the command is visible or not
		/// </summary>
		/// <param name="bContextMenu">True, if requested in context menu</param>
		/// <returns>True, if command is visible</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// In the context menu the command only appears when it can actually be used.
			if (bContextMenu)
				return Enabled;
			return OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints);
		}

		/// <summary>
		/// Gets the large icon of the command
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		} //LargeIcon;

		/// <summary>
		/// Gets the description of the command
		/// </summary>
		public string Description
		{
			get { return Strings.ToggleBreakpointCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.ToggleBreakpointCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				// The editor in front must be online for exactly the active application; device
				// editors are excluded even if they support online mode.
				return APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Frame != null &&
					   OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints) &&
					   APEnvironment.Engine.Frame.EditorViewInFront != null &&
					   APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode &&
					   !(APEnvironment.Engine.Frame.EditorViewInFront is IDeviceEditorFrame) &&
					   (APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode).OnlineState.OnlineApplication != Guid.Empty &&
					   Common.ActiveApplicationGuid != Guid.Empty &&
					   Common.ActiveApplicationGuid == (APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode).OnlineState.OnlineApplication;
			}
		} //Enabled;

		/// <summary>
		/// Executes the command
		/// </summary>
		/// <param name="arguments">Command arguments(not used here)</param>
		public void ExecuteBatch(string[] arguments)
		{
			// A reentrant call returns before argument checks, so it never throws.
			if (_bIsCommandoExecuting)
				return;

			if (arguments == null)
				throw new ArgumentNullException("arguments");

			// Exactly one argument is the cancel marker from CreateBatchArguments; more than one
			// is an error, and none runs the toggle.
			if (arguments.Length == 1) // Cancelled
				return;

			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			try
			{
				// The flag is set only around the toggle and cleared in finally, so an exception
				// cannot leave the command blocked.
				_bIsCommandoExecuting = true;
				BreakpointToggler.ToggleBreakpoint();
			}
			finally
			{
				_bIsCommandoExecuting = false;
			}
		}

		/// <summary>
		/// Called on insert command into User Interface. 
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Gets the small icon of the command
		/// </summary>
		public Icon SmallIcon
		{
			// No icon is provided, so LargeIcon is null as well.
			get { return null; }
		} //SmallIcon;

		/// <summary>
		/// Called on remove command from User Interface. 
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Gets the Guid of the categroy of the command.
		/// </summary>
		public Guid Category
		{
			get { return BreakpointCommandCategory.TypeGuid; }
		} // ICommand Members

		#endregion // ICommand Members

		#region BatchHelpMembers

		/// <summary>
		/// Gets the Batch text for the command
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion //Batch
	} //ToggleBreakpointCommand;
} // namespace PELTELOR.ElreVia.Breakpoints;
