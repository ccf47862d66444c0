using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command for showing the current position of a running application
	/// </summary>
	/// <exclude/>
	[TypeGuid("{0D232328-C966-41a2-9869-B86ED063B225}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_show_next_statement.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Show_Current_Statement.htm")]
	public class ShowCurrentStatementCommand : IStandardCommand
	{
		/// <summary>
		/// Batch path is also used as the key for error reporting in the batch exceptions.
		/// </summary>
		static readonly string[] BATCH_COMMAND = { "breakpoints", "showcurrentstatement" };
		/// <summary>
		/// Must match the TypeGuid attribute; it is used to look up a customized replacement of
		/// this command.
		/// </summary>
		public static readonly Guid CommandGuid = Guid.Parse("{0D232328-C966-41a2-9869-B86ED063B225}");

		public ShowCurrentStatementCommand()
		{
			// Subscribes for the life of the process; every instance follows the current position
			// automatically, with no matching unsubscribe.
			APEnvironment.OnlineMgr.CurrentPositionChanged += OnCurrentPositionChanged;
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
			get { return Strings.ShowCurrentStatementCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.ShowCurrentStatementCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				if (Common.ActiveApplicationGuid == Guid.Empty)
					return false;

				if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints))
					return false;

				IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
				// Unlike stepping, this only needs a logged-in, stopped application and no editor
				// state.
				return app != null && app.IsLoggedIn && app.ApplicationState == ApplicationState.Stopped;
			}
		}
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

			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BATCH_COMMAND);

			try
			{
				ShowCurrentStatement();
			}
			catch (Exception ex)
			{
				// Errors are shown to the user instead of propagating out of the batch command.
				APEnvironment.MessageService.Error(ex.ToString(), "ShowCurrentStatementCommandError");
			}
		}

		private void ShowCurrentStatement()
		{
			IOnlineApplication10 app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid) as IOnlineApplication10;
			if (app == null)
				return;

			// A code or data id mismatch means the project no longer matches the download, so
			// positions would point to the wrong source; a customized command or a resetting
			// application also suppresses navigation.
			if (CheckForDownloadIdMismatch(app) || CheckForCustomizedCommand(app))
				return;

			int projectHandle;
			Guid objectGuid;
			long position;
			string stInstancePath;
			int nNetworkRow, nIECCheckerRow;
			string entry;

			// The call stack is tried first; the breakpoint manager's current statement is the
			// fallback, and both fill the same out variables.
			if (TryFindCallstackEntry(app, out projectHandle, out objectGuid, out position, out stInstancePath) ||
			    APEnvironment.BPMgr.GetCurrentStatement(app.ApplicationGuid, out projectHandle, out objectGuid, out position, out nNetworkRow,
				    out stInstancePath, out entry, out nIECCheckerRow))
				Common.OpenOnlineEditorView(projectHandle, objectGuid, position, stInstancePath);
		}

		/// <summary>
		/// Outputs are preset to invalid values (-1, empty) so callers see defined values when
		/// false is returned.
		/// </summary>
		private static bool TryFindCallstackEntry(IOnlineApplication10 onlineApp, out int nProjectHandle, out Guid objectGuid, out long nPosition,
			out string stInstancePath)
		{
			nProjectHandle = -1;
			objectGuid = Guid.Empty;
			nPosition = -1;
			stInstancePath = string.Empty;

			if (onlineApp.CurrentPosition != null && onlineApp.CallStack.Length > 0)
				foreach (var ce in onlineApp.CallStack)
				{
					IDataLocationInformation dli = null;

					var ce2 = ce as ICallStackEntry2;
					if (ce2 != null)
						dli = ce2.LocationInformation;

					// Only taken while the application is stopped; the first entry with source
					// information wins, so stack order sets priority.
					if (dli != null && dli.SourcePosition != null && onlineApp.ApplicationState == ApplicationState.Stopped)
					{
						nProjectHandle = dli.SourcePosition.ProjectHandle;
						objectGuid = dli.SourcePosition.ObjectGuid;
						// Position and offset are packed into a single long by the helper; the
						// editor expects this combined form.
						nPosition = PositionHelper.CombinePosition(dli.SourcePosition.Position, dli.SourcePosition.PositionOffset);
						stInstancePath = dli.EditorInstancePath;
						return true;
					}
				}
			return false;
		}

		private static bool CheckForDownloadIdMismatch(IOnlineApplication10 onlineApp)
		{
			Guid codeId, dataId;
			APEnvironment.LanguageModelMgr.GetDownloadIds(onlineApp.ApplicationGuid, out codeId, out dataId);

			if (!dataId.Equals(onlineApp.DataId) || !codeId.Equals(onlineApp.CodeId))
			{
				return true;
			}

			return false;
		}

		private bool CheckForCustomizedCommand(IOnlineApplication10 onlineApp)
		{
			var cmdMgr9 = APEnvironment.Engine.CommandManager as ICommandManager9;
			if (cmdMgr9 != null)
			{
				// A customized command overrides the default rule: navigation is skipped when it
				// reports itself disabled, and the resetting check is then not applied.
				var customizedCommand = cmdMgr9.GetCustomizedCommand(CommandGuid);
				if (customizedCommand != null)
					return !customizedCommand.GetEnabled(this);
			}
			return onlineApp.ApplicationState == ApplicationState.Resetting;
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.ShowCurrentStatementSmall.ico"); }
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

		/// <summary>
		/// Reacts only to position changes of the active application and only with a UI frame. All
		/// exceptions are swallowed so an event handler never breaks the online manager's
		/// notification.
		/// </summary>
		private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
		{
			try
			{
				if (APEnvironment.Engine.Frame != null)
					if (e.GuidObject == Common.ActiveApplicationGuid)
						ShowCurrentStatement();
			}
			catch
			{
			}
		}
	}
}
