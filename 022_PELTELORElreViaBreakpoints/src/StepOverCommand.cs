using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resource;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command for stepping over lines.
	/// </summary>
	[TypeGuid("{0e79e9b0-7516-456f-b201-c056a02c4876}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_step_over.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Step_Over.htm")]
	public class StepOverCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = {"breakpoints", "stepover"};

		/// <summary>
		/// Shared by step into, over and out; it is static, not per instance, so all three see one
		/// flag.
		/// </summary>
		public static bool SteppingActive { get; private set; }

		/// <summary>
		/// Reentrancy guard: a nested call while the flag is set does nothing. The finally block
		/// clears the flag even when the action throws, or stepping would stay disabled for good.
		/// </summary>
		public static void StepSaveWrapper(Action action)
		{
			if (SteppingActive)
				return;
			try
			{
				SteppingActive = true;
				action();
			}
			finally
			{
				SteppingActive = false;
			}
		}

		#region IStandardCommand methods

		/// <summary>
		/// Setups the command arguments for the Batch
		/// </summary>
		/// <returns>Empty string array</returns>
		public string[] CreateBatchArguments()
		{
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
			return !bContextMenu && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints);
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
			get { return Strings.StepOverCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.StepOverCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				if (!SteppingActive)
				{
					// Enabled only when no step is running and the breakpoint manager allows
					// stepping over.
					IOnlineApplication app = ObjectIdApplication.TryGetOnlineApplication(ObjectId.ActiveApplication);
					if (app != null && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints))
						return APEnvironment.BPMgr.CanStepOver(app.ApplicationGuid);
				}
				return false;
			}
		} //Enabled;

		/// <summary>
		/// Executes the command
		/// </summary>
		/// <param name="arguments">Command arguments(not used here)</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// Executed through the guard so overlapping step requests are dropped.
			StepSaveWrapper(() => APEnvironment.BPMgr.StepOver(Common.ActiveApplicationGuid));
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.StepOverSmall.ico"); }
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
		}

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
	} //StepOverCommand;
} // namespace PELTELOR.ElreVia.Breakpoints;
