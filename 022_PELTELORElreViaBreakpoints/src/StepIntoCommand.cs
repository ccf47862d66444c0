using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command for stepping into the source line
	/// </summary>
	[TypeGuid("{12289edb-4f13-400c-9e9d-35aa46946c51}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_step_into.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Step_Into.htm")]
	public class StepIntoCommand : IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = {"breakpoints", "stepinto"};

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
			get { return Strings.StepIntoCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.StepIntoCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Stepping is blocked while any step command is still executing, because
				// SteppingActive is shared by all step commands.
				if (!StepOverCommand.SteppingActive)
				{
					// The breakpoint manager has the final say on whether stepping into is
					// possible from the current position.
					IOnlineApplication app = ObjectIdApplication.TryGetOnlineApplication(ObjectId.ActiveApplication);
					if (app != null && OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints))
						return APEnvironment.BPMgr.CanStepInto(app.ApplicationGuid);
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

			// Runs through the shared wrapper so a second step request is ignored until this one
			// returns.
			StepOverCommand.StepSaveWrapper(() => APEnvironment.BPMgr.StepInto(Common.ActiveApplicationGuid));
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.StepIntoSmall.ico"); }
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
	} //StepIntoCommand;
} // namespace PELTELOR.ElreVia.Breakpoints;
