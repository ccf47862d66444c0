using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.BatchDescriptions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
	/// <summary>
	/// Command for jumping to next statement 
	/// </summary>
	[TypeGuid("{d7690922-1594-4dfa-8260-8a14213cf7f2}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_set_next_statement.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.Breakpoints.chm::/Set_Next_Statement.htm")]
	public class SetNextStatementCommand : IStandardCommand
	{
		#region IStandardCommand methods

		private static readonly string[] BATCH_COMMAND = {"breakpoints", "setnextstatement"};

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
		/// <param name="bContextMenu">True, if reqested in context menu</param>
		/// <returns>True, if command is visible</returns>
		public bool IsVisible(bool bContextMenu)
		{
			return OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints) &&
				(!bContextMenu || (APEnvironment.Engine.Projects.PrimaryProject != null &&
							  APEnvironment.Engine.Frame != null &&
							  APEnvironment.Engine.Frame.ActiveView == APEnvironment.Engine.Frame.EditorViewInFront &&
							  APEnvironment.Engine.Frame.EditorViewInFront != null &&
							  !(APEnvironment.Engine.Frame.EditorViewInFront is IDeviceEditorFrame) &&
							   APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode &&
							  (APEnvironment.Engine.Frame.EditorViewInFront as IHasOnlineMode).OnlineState.OnlineApplication !=
								  Guid.Empty));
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
			get { return Strings.SetNextStatementCommandDescription; }
		} //Description;

		/// <summary>
		/// Gets the name of the command
		/// </summary>
		public string Name
		{
			get { return Strings.SetNextStatementCommandName; }
		} //Name;

		/// <summary>
		/// Gets the state of the command is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Reject before any lookup: with no active application there is nothing to query
				// the online manager for.
				if (Common.ActiveApplicationGuid == Guid.Empty)
					return false;

				if (!OnlineDeviceFeatureHelper.CheckFeatureSupport(OnlineFeatureEnum.Breakpoints))
					return false;

				IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
				// Only a stopped application with a known current position can have its next
				// statement moved; the editor in front must also be in online mode for some
				// application.
				if (app == null || app.CurrentPosition == null || app.ApplicationState != ApplicationState.Stopped ||
					app.CurrentPosition == null || APEnvironment.Engine.Projects.PrimaryProject == null ||
					APEnvironment.Engine.Frame == null || APEnvironment.Engine.Frame.EditorViewInFront == null ||
					!(APEnvironment.Engine.Frame.EditorViewInFront is IHasOnlineMode) ||
					(APEnvironment.Engine.Frame.EditorViewInFront as
						IHasOnlineMode).OnlineState.OnlineApplication == Guid.Empty) //no break mode or no active application
					return false;

				// Maps the application's current code position back to a breakpoint-capable
				// statement; if none matches, the position is not on a statement.
				ICompileContext cpc = LMHelper.GetCompileContext(Common.ActiveApplicationGuid);
				ICompiledPOU currentcpou;
				IBreakpoint breakpoint = cpc.GetBreakpointByCodePosition(app.CurrentPosition.Area, (uint)app.CurrentPosition.Offset,
					out currentcpou);
				if (breakpoint == null)
					return false;

				// The code generator must expose set-next-statement support; older generators that
				// lack this interface disable the command.
				var codegen = cpc.Codegenerator as ICodegenerator2;
				if (codegen == null || !codegen.SupportSetNextStatement)
					return false;

				// The breakpoint offset is relative to the POU's code, so the absolute position is
				// reduced by the POU start. Example: POU at 0x1000, current position 0x1040,
				// breakpoint offset must be 0x40, otherwise execution sits mid-statement.
				if (breakpoint.Offset != app.CurrentPosition.Offset - currentcpou.CompiledCode.Location.Offset)
					return false; //don't allow new statement if the application is not inside statement of the current cursor position

				ICompiledPOU cpou;
				IBP bp;
				IBreakpoint editorBreakpoint = APEnvironment.BPMgr.GetBreakpointByCurrentEditorPosition(out cpou, out bp);

				// The target statement, taken from the editor cursor, must lie in the same
				// compiled POU and the same try/catch scope as the current position.
				if (currentcpou != cpou || TryCatchScopeChanged(breakpoint as IBreakpoint4, editorBreakpoint as IBreakpoint4))
					return false;

				return true;
			}
		} //Enabled;

		/// <summary>
		/// Returns false when either breakpoint lacks scope information, so missing data never
		/// blocks the command.
		/// </summary>
		private bool TryCatchScopeChanged(IBreakpoint4 breakpoint1, IBreakpoint4 breakpoint2)
		{
			if (breakpoint1 == null || breakpoint2 == null)
				return false;
			return (breakpoint1.TryCatchId != breakpoint2.TryCatchId);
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
				throw new BatchInteractiveException(BatchCommand);

			ICompiledPOU cpou;
			IBP bp;
			IBreakpoint editorbreakpoint = APEnvironment.BPMgr.GetBreakpointByCurrentEditorPosition(out cpou, out bp);
			// All three outputs must be present; a cursor outside any statement yields nothing to
			// jump to and the call is a silent no-op.
			if (editorbreakpoint != null && cpou != null && bp != null)
			{
				var app = APEnvironment.OnlineMgr.GetApplication(Common.ActiveApplicationGuid);
				if (app != null)
					app.SetNextStatement(editorbreakpoint, cpou);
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
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.SetNextStatementSmall.ico"); }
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
	} //SetNextStatementCommand;
} // namespace PELTELOR.ElreVia.Breakpoints;
