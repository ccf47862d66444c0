using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyEditor.Commands
{
	/// <summary>
	/// Command overriding a platform command OriginalCmd. Checks if the class InjectedCmd has to take precedence, due to the current context of a safety object being in the project or an IEC object in that safety application. Can take precedence if IsSafetyCommand (overridable) returns true, or in case that the active view is showing a safety object. The priority and visibility is basically closed against the original command, else there are state spot leakages between commands.
	/// ReflectionAccess is a means to access platform commands internal command classes by reflection.
	/// </summary>
	internal abstract class AbstractSafetyOverriddenCommand : ICustomizedStandardCommand, ICustomizedCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Subclasses must set CmdGuidOriginal and InjectedCmd, since every member below reads
		/// them.
		/// </summary>
		protected AbstractSafetyOverriddenCommand()
		{

		}

		#region Abstract implementation details

		/// <summary>
		/// Decides if InjectedCmd takes precedence
		/// </summary>
		protected abstract bool UseInjectedCmd();

		#endregion Abstract implementation details

		protected Guid CmdGuidOriginal { get; set; }
		protected IStandardCommand InjectedCmd { get; set; }
		/// <summary>
		/// Marker appended as the last batch argument by CreateBatchArguments and stripped again by
		/// ExecuteBatch, so a batch recorded in safety context replays on the injected command.
		/// </summary>
		protected static readonly string CMD_USEINTERNALBASE = "useinternalbase";

		#region Internal implementation

		/// <summary>
		/// Object which decides to take precedence to the original command, in case one of the object which can be intercated with is a safety object or a safety object shows in the active view.
		/// </summary>
		/// <param name="originalCommand">
		/// The original platform command.
		/// </param>
		protected virtual ICommand GetActiveCmd(ICommand originalCommand)
		{
			// Evaluated on every call, so name, icon, enabled state and visibility follow the
			// current view; each query may therefore answer for a different command.
			return UseInjectedCmd() ? InjectedCmd : originalCommand;
		}

		/// <summary>
		/// If arguments contains the last entry CMD_USEINTERNALBASE, the arguments are overwritten so that this argument is removed and it is indicated the command should forward itself to the injected command.
		/// </summary>
		/// <param name="arguments">Arguments.</param>
		/// <returns>True if the last argument of arguments is equal to CMD_USEINTERNALBASE.</returns>
		protected bool ArgumentsForInternalCommand(ref string[] arguments)
		{
			// Only the final argument is checked, case-insensitively; a marker elsewhere in the
			// array is passed through unchanged.
			if(arguments != null && arguments.Length != 0 && String.Compare(arguments.Last(), CMD_USEINTERNALBASE, StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				// Shrinking by one drops the marker, so the injected command never sees it; an
				// array holding only the marker becomes empty.
				Array.Resize(ref arguments, arguments.Length - 1);
				return true;
			}
			return false;
		}

		#endregion Internal implementation

		#region ICustomizedCommand Members

		public Guid OriginalCommandGuid { get { return CmdGuidOriginal; } }

		public virtual void AddedToUI(ICommand originalCommand)
		{
			GetActiveCmd(originalCommand).AddedToUI();
		}

		public virtual void RemovedFromUI(ICommand originalCommand)
		{
			GetActiveCmd(originalCommand).RemovedFromUI();
		}

		public virtual Guid GetCategory(ICommand originalCommand)
		{
			// The category always stays the original's so the command keeps its place in menus
			// regardless of context.
			return originalCommand.Category;
		}

		public virtual string GetName(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).Name;
		}

		public virtual string GetDescription(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).Description;
		}

		public virtual string GetToolTipText(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).ToolTipText;
		}

		public virtual Icon GetSmallIcon(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).SmallIcon;
		}

		public virtual Icon GetLargeIcon(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).LargeIcon;
		}

		public virtual bool GetEnabled(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).Enabled;
		}

		/// <summary>
		/// If the internal active command is not the originalCommand, the visibility is based on enabling or disabling the command in the safety app. If the command is not visible in a safety app, originalCommand.IsVisible is called and shown if original command logic applies.
		/// </summary>
		/// <param name="bContextMenu">True if command should be shown in context menu.</param>
		/// <returns>True of the command is in any case visible.</returns>
		public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			ICommand activeCmd = GetActiveCmd(originalCommand);
			// Reference comparison: any result other than the original object is treated as the
			// injected command.
			if(activeCmd == originalCommand)
			{
				return originalCommand.IsVisible(bContextMenu);
			}
			return InjectedOrExtendedIsVisible(bContextMenu, originalCommand);
		}

		public virtual string[] GetBatchCommand(ICommand originalCommand)
		{
			return GetActiveCmd(originalCommand).BatchCommand;
		}

		/// <summary>
		/// If arguments end with CMD_USEINTERNALBASE, this argument is removed and the injected command is executed; otherwise the original command is executed.
		/// You can overwrite this method to customize your own batches of the command.
		/// </summary>
		/// <param name="arguments">Batch arguments.</param>
		public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			ICommand toExecute = originalCommand;
			// The decision comes only from the marker, not from UseInjectedCmd, so a batch runs as
			// it was created even if the view has since changed.
			if(ArgumentsForInternalCommand(ref arguments))
			{
				toExecute = InjectedCmd;
			}
			if(toExecute == originalCommand)
			{
				originalCommand.ExecuteBatch(arguments);
			}
			else
			{
				InjectedOrExtendedExecuteBatch(arguments);
			}
		}

		internal virtual bool InjectedOrExtendedIsVisible(bool bContextMenu, ICommand originalCommand)
		{
			IEditorService editorSvc = APEnvironment.EditorService;
			try
			{
				// Visibility of the injected command is asked through the editor service rather
				// than on the command itself.
				return editorSvc.CommandIsVisible(bContextMenu, InjectedCmd);
			}
			catch(Exception)
			{
				throw;
			}
		}

		internal virtual void InjectedOrExtendedExecuteBatch(string[] arguments)
		{
			IEditorService editorSvc = APEnvironment.EditorService;
			try
			{
				editorSvc.CommandExecuteBatch(arguments, InjectedCmd);
			}
			catch(Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Appends the argument CMD_USEINTERNALBASE signalling that the command should execute the injected command, in case the injected command takes precedence.
		/// </summary>
		/// <param name="bInvokedByContextMenu">
		///	If the batch is for the context menu invocation.
		/// </param>
		public virtual string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			string[] args;
			// Without a primary project no safety object can exist, so the original arguments are
			// returned without asking UseInjectedCmd.
			if(APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return originalCommand.CreateBatchArguments();
			}

			// Computed first and then replaced when the injected command wins; the original's
			// arguments are never merged with the injected ones.
			args = originalCommand.CreateBatchArguments();
			if(UseInjectedCmd())
			{
				args = InjectedCmd.CreateBatchArguments();

				// Example: injected arguments {"a","b"} become {"a","b","useinternalbase"}.
				Array.Resize(ref args, args.Length + 1);
				args[args.Length - 1] = AbstractSafetyOverriddenCommand.CMD_USEINTERNALBASE;
			}
			return args;
		}

		#endregion ICustomizedCommand Members

		#region IHasAssociatedOnlineHelpTopic2 Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// Empty string and the null keyword here leave GetOnlineHelpUrls as the only source of
			// help topics.
			return String.Empty;
		}

		public virtual IEnumerable<string> GetOnlineHelpUrls()
		{
			return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrls(OriginalCommandGuid);
		}

		#endregion IHasAssociatedOnlineHelpTopic2 Members
	}
}
