using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command for opening breakpoint view
	/// </summary>
	[TypeGuid("{8008CD5A-234D-49f6-B2FC-9F6C5D6C87A7}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_breakpoint_properties.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.View.chm::/breakpoints_dialog.htm")]
	public class ViewBreakpointsCommand : IStandardCommand
	{
		/// <summary>
		/// This command belongs to the view category rather than the breakpoint category.
		/// </summary>
		private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		private static readonly string[] BATCH_COMMAND = {"view", "breakpoints"};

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
			// Always enabled and shown in menus, but never in context menus; it needs no
			// controller feature.
			return !bContextMenu;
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
			get { return Strings.ViewBreakpointsCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.ViewBreakpointsCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get { return true; }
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
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);

			// OpenView may return null; only an opened view is brought to the front.
			IView view = APEnvironment.Engine.Frame.OpenView(BreakpointViewFactory.TypeGuid, null);
			if (view != null)
			{
				APEnvironment.Engine.Frame.ActiveView = view;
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointViewSmall.ico"); }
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
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		#endregion

		#region BatchHelpMembers

		/// <summary>
		/// Gets the Batch text for the command
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion //BatchHelpMembers
	}
}
