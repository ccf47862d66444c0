using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	/// <summary>
	/// Interface of the command manager.
	/// </summary>
	[ReleasedInterface]
	public interface ICommandManager
	{
		/// <summary>
		/// Returns the array of all known command categories.
		/// </summary>
		ICommandCategory[] Categories { get; }

		/// <summary>
		/// Returns the command object for the specified category guid. Returns null if the command category 
		/// is unknown.
		/// </summary>
		ICommandCategory GetCategory(Guid categoryGuid);

		/// <summary>
		/// Returns the array of commands.
		/// </summary>
		ICommand[] Commands {get;}

		/// <summary>
		/// Returns the command object for the specified command guid. Returns null if the command 
		/// is unknown.
		/// </summary>
		ICommand GetCommand(Guid commandGuid);

		/// <summary>
		/// Returns the array of all commands that belong to the specified category.
		/// </summary>
		ICommand[] GetCommands(Guid categoryGuid);

		/// <summary>
		/// Returns the command object the specified batch arguments represent. Returns null if
		/// no command is represented by the arguments.
		/// </summary>
		/// <param name="tokens">Arguments.</param>
		ICommand GetBatchCommand(string[] tokens);

		/// <summary>
		/// CommandExecuting handlers may cancel through CommandExecutingEventArgs.Cancel.
		/// CommandExecuted (ICommandManager3) then reports the outcome with the same guid, command and arguments.
		/// </summary>
		event System.EventHandler<CommandExecutingEventArgs> CommandExecuting;

		/// <summary>
		/// Carries a CommandExceptionEventArgs whose DisplayMessage handlers can clear.
		/// </summary>
		event System.EventHandler<CommandExceptionEventArgs> CommandRaisedException;
	}

	/// <summary>
	/// Entry points the UI handlers call per command kind. Batch arguments reach ExecuteCommand
	/// with the command name at index 0.
	/// </summary>
	[ReleasedInterface]
	public interface ICommandManager2 : ICommandManager
	{
		/// <summary>
		/// The standard command handler calls this method to execute a standard command.
		/// </summary>
		/// <param name="commandGuid">Guid of the executed command.</param>
		/// <param name="bInvokedByContextMenu">Whether the command was executed through a context menu.</param>
		void ExecuteStandardCommand(Guid commandGuid, bool bInvokedByContextMenu);

		/// <summary>
		/// The toggle command handler calls this method to execute a toggle command.
		/// </summary>
		/// <param name="commandGuid">Guid of the executed command.</param>
		/// <param name="bInvokedByContextMenu">Whether the command was executed through a context menu.</param>
		void ExecuteToggleCommand(Guid commandGuid, bool bInvokedByContextMenu);

		/// <summary>
		/// The list command handler calls this method to execute a list command.
		/// </summary>
		/// <param name="commandGuid">Guid of the executed command.</param>
		/// <param name="nIndex">Index of the selected item.</param>
		/// <param name="bInvokedByContextMenu">Whether the command was executed through a context menu.</param>
		void ExecuteListCommand(Guid commandGuid, int nIndex, bool bInvokedByContextMenu);

		/// <summary>
		/// The text command handler calls this method to execute a text command.
		/// </summary>
		/// <param name="commandGuid">Guid of the executed command.</param>
		/// <param name="stText">Non null text.</param>
		/// <param name="bInvokedByContextMenu">Whether the executed command was executed through a context menu.</param>
		void ExecuteTextCommand(Guid commandGuid, string stText, bool bInvokedByContextMenu);

		/// <summary>
		/// Executes the command specified by the batch arguments.
		/// </summary>
		/// <param name="batchArguments">Batch arguments.</param>
		void ExecuteCommand(Guid commandGuid, params string[] batchArguments);
	}

	/// <summary>
	/// Each method here takes a guid and gives the customized value of one ICommand member, so
	/// callers need not resolve customizations themselves.
	/// </summary>
	[ReleasedInterface]
	public interface ICommandManager3 : ICommandManager2
	{
		void CommandAddedToUI(Guid commandGuid);
		void CommandRemovedFromUI(Guid commandGuid);

		Guid GetCommandCategory(Guid commandGuid);
		string GetCommandName(Guid commandGuid);
		string GetCommandDescription(Guid commandGuid);
		string GetCommandToolTipText(Guid commandGuid);
		System.Drawing.Icon GetCommandSmallIcon(Guid commandGuid);
		System.Drawing.Icon GetCommandLargeIcon(Guid commandGuid);
		bool GetCommandEnabled(Guid commandGuid);
		bool IsCommandVisible(Guid commandGuid, bool bContextMenu);
		string[] GetCommandBatchCommand(Guid commandGuid);
	
		string[] CreateStandardCommandBatchArguments(Guid commandGuid, bool bInvokedByContextMenu);

		bool GetToggleCommandRadioCheck(Guid commandGuid);
		bool GetToggleCommandChecked(Guid commandGuid);
		string[] CreateToggleCommandBatchArguments(Guid commandGuid, bool bInvokedByContextMenu);

		string[] GetListCommandSubcommands(Guid commandGuid);
		string[] CreateListCommandBatchArguments(Guid commandGuid, int nIndex, bool bInvokedByContextMenu);

		DropDownListStyle GetTextCommandDropDownListStyle(Guid commandGuid);
		string[] GetTextCommandListItems(Guid commandGuid);
		string[] CreateTextCommandBatchArguments(Guid commandGuid, string stText, bool bInvokedByContextMenu);

		/// <summary>
		/// CommandExecuted reports the outcome with the guid, command and arguments of CommandExecuting.
		/// </summary>
		event System.EventHandler<CommandExecutedEventArgs> CommandExecuted;
	}

	/// <summary>
	/// Each numbered interface only adds members to the one before it, so the released earlier
	/// levels stay unchanged for existing implementers.
	/// </summary>
	[ReleasedInterface]
	public interface ICommandManager4 : ICommandManager3
	{
		/// <summary>
		/// bSilent controls whether a failed permission check may be reported to the user, or only
		/// returned as false.
		/// </summary>
		bool CheckPermission(Guid commandGuid, bool bSilent);
	}

	[ReleasedInterface]
	public interface ICommandManager5 : ICommandManager4
	{
		string GetCommandContextlessName(Guid commandGuid);
	}

	[ReleasedInterface()]
	public interface ICommandManager6 : ICommandManager5
	{
		bool GetCommandHidden(System.Guid commandGuid);
	}

	[ReleasedInterface()]
	public interface ICommandManager7 : ICommandManager6
	{
	}

	[ReleasedInterface()]
	public interface ICommandManager8 : ICommandManager7
	{
		System.Drawing.Icon[] GetListCommandSubcommandIcons(System.Guid commandGuid);
	}

	[ReleasedInterface()]
	public interface ICommandManager9 : ICommandManager8
	{
		ICustomizedCommand GetCustomizedCommand(System.Guid commandGuid);
	}

	[ReleasedInterface()]
	public interface ICommandManager10 : ICommandManager9
	{
		/// <summary>
		/// Uses IListCommand4.DefaultIndex, applying a customization if present.
		/// </summary>
		int GetListCommandDefaultIndex(System.Guid commandGuid);
	}

	[ReleasedInterfaceAttribute]
	public interface ICommandManager11 : ICommandManager10
	{
		/// <summary>
		/// Handlers can only disable or hide through these events; they cannot force a command on.
		/// </summary>
		event EventHandler<QueryCommandEnabledEventArgs> QueryCommandEnabled;
		event EventHandler<QueryCommandVisibleEventArgs> QueryCommandVisible;
	}

	[ReleasedInterfaceAttribute]
	public interface ICommandManager12 : ICommandManager11
	{
		string GetTextCommandCurrentText(System.Guid commandGuid);
	}

	namespace Commands
	{
		/// <summary>
		/// The command is excluded while Hidden is true. GetCommandHidden on the manager reports
		/// this value.
		/// </summary>
		[ReleasedInterface()]
		public interface IHasConditionalVisibility
		{
			bool Hidden { get; }
		}

		[ReleasedInterface()]
		public interface ICustomizedHasConditionalVisibility
		{
			bool GetHidden(ICommand originalCommand);
		}

		[ReleasedInterface]
		public interface ICommandCategory
		{
			/// <summary>
			/// Text of the category (displayed in the Tools menu).
			/// </summary>
			string Text {get;}

			/// <summary>
			/// Description of the category (used by customizers).
			/// </summary>
			string Description { get;}
			
			}

		/// <summary>
		/// A command is addressed by its guid in the manager. Batch execution must accept the array
		/// that BatchCommand and CreateBatchArguments produce.
		/// </summary>
		[ReleasedInterface]
		public interface ICommand
		{
			/// <summary>
			/// If the command is to be added to the Tools menu, this method is called before.
			/// </summary>
			void AddedToUI();

			/// <summary>
			/// If the command is no longer to be added to the Tools menu, this method is called 
			/// before.
			/// </summary>
			void RemovedFromUI();

			/// <summary>
			/// The guid of the command category containing the command.
			/// </summary>
			Guid Category {get;}

			/// <summary>
			/// The command name (displayed in the Tools menu).
			/// </summary>
			string Name {get;}

			/// <summary>
			/// A description.
			/// </summary>
			string Description {get;}

			/// <summary>
			/// A tool tip text.
			/// </summary>
			string ToolTipText {get;}

			/// <summary>
			/// A small (16x16 pixels) icon.
			/// </summary>
			System.Drawing.Icon SmallIcon {get;}		

			/// <summary>
			/// A large (32x32 pixels) icon.
			/// </summary>
			System.Drawing.Icon LargeIcon {get;}

			/// <summary>
			/// Indicates whether the command should be enabled.
			/// </summary>
			bool Enabled {get;}

			/// <summary>
			/// Indicates whether the command should be added to the Tools menu.
			/// Context menu actions still can be created and executed.
			/// </summary>
			/// <param name="bContextMenu">Indicates whether a context menu is just about to pop up.</param>
			bool IsVisible(bool bContextMenu);

			/// <summary>
			/// An array of strings representing a command line to execute the command.
			/// </summary>
			string[] BatchCommand {get;}

			/// <summary>
			/// Executes a batch command.
			/// </summary>
			/// <param name="arguments">The entire batch command. At arguments[0] is the
			/// name of the command.</param>
			void ExecuteBatch(params string[] arguments);
		}

		[ReleasedInterface]
		public interface IStandardCommand : ICommand
		{
			/// <summary>
			/// Each numbered variant only adds an overload with the context-menu flag; callers pick
			/// the highest level the command implements.
			/// </summary>
			string[] CreateBatchArguments();
		}
		[ReleasedInterface]
		public interface IStandardCommand2 : IStandardCommand
		{
			string[] CreateBatchArguments(bool bInvokedByContextMenu);
		}
		[ReleasedInterface]
		public interface IListCommand : ICommand
		{
			/// <summary>
			/// List of subcommands
			/// </summary>
			string[] Subcommands {get;}

			/// <summary>
			/// nIndex selects an entry of Subcommands and is expected to be within its bounds.
			/// </summary>
			string[] CreateBatchArguments(int nIndex);
		}
		[ReleasedInterface]
		public interface IListCommand2 : IListCommand
		{
			string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu);
		}
		[ReleasedInterface]
		public interface IListCommand3 : IListCommand2
		{
			/// <summary>
			/// Expected to line up with Subcommands index by index.
			/// </summary>
			System.Drawing.Icon[] SubcommandIcons { get; }
		}
		[ReleasedInterface]
		public interface IListCommand4 : IListCommand3
		{
			/// <summary>
			/// Index of the default item.
			/// </summary>
			int DefaultIndex {get;}
		}
		[ReleasedInterface]
		public interface ITextCommand : ICommand
		{
			/// <summary>
			/// The style of the drop-down list.
			/// </summary>
			DropDownListStyle DropDownListStyle {get;}

			/// <summary>
			/// The predefined items that can be chosen in a combo box.
			/// </summary>
			string[] ListItems {get;}

			/// <summary>
			/// The manager passes non-null text; see ICommandManager2.ExecuteTextCommand.
			/// </summary>
			string[] CreateBatchArguments(string stText);
		}
		[ReleasedInterface]
		public interface ITextCommand2 : ITextCommand
		{
			string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu);
		}
		[ReleasedInterface]
		public interface ITextCommand3 : ITextCommand2
		{
			/// <summary>
			/// The current value of the edit field.
			/// </summary>
			string CurrentText { get; }
		}
		[ReleasedInterface]
		public interface IToggleCommand : ICommand
		{
			bool RadioCheck {get;}
			bool Checked {get;}

			string[] CreateBatchArguments();
		}
		[ReleasedInterface]
		public interface IToggleCommand2 : IToggleCommand
		{
			string[] CreateBatchArguments(bool bInvokedByContextMenu);
		}

		/// <summary>
		/// Contains metadata about a command line option or a command line switch.
		/// </summary>
		[ReleasedInterface]
		public interface ICommandLineDescription
		{
			/// <summary>
			/// Gets whether only a single command line option/switch of the registered type is supported/allowed.
			/// </summary>
			bool Unique { get; }
			/// <summary>
			/// Gets the name of the command line option/switch (to be used when specifing options/switches on a command line).
			/// </summary>
			string CmdName { get; }
			/// <summary>
			/// Gets a command line option/switch description text displayed on the command line.
			/// </summary>
			string CmdDescription { get; }
			/// <summary>
			/// Gets if the command line option has to be specified on the command line (bool).
			/// Has no meaning for switches.
			/// </summary>
			bool Mandatory { get;}
			/// <summary>
			/// The base name of command line option. Allows client code to handle
			/// a pair of command line arguments similarly.
			/// </summary>
			string AliasFor { get;}
		}

		[ReleasedInterface]
		public interface ICommandLineOptionDescription : ICommandLineDescription
		{
			/// <summary>
			/// Gets a default value for the command line option (if it has any).
			/// </summary>
			string DefaultValue { get;}

			/// <summary>
			/// Validates a supplied value for the option. Failure handling belongs to the
			/// implementation.
			/// </summary>
			void Check(string value);
		}

		[ReleasedInterface()]
		public interface ICustomizedHasContextlessName
		{
			string GetContextlessName(ICommand originalCommand);
		}

		[ReleasedInterface()]
		public interface IHasContextlessName
		{
			string ContextlessName { get; }
		}	

		/// <summary>
		/// A replacement layer over an original command. Every member receives the original so it
		/// can delegate to it, and OriginalCommandGuid links this layer to that command.
		/// </summary>
		[ReleasedInterface]
		public interface ICustomizedCommand
		{
			System.Guid OriginalCommandGuid { get;}			
			void AddedToUI(ICommand originalCommand);
			void RemovedFromUI(ICommand originalCommand);
			Guid GetCategory(ICommand originalCommand);
			string GetName(ICommand originalCommand);
			string GetDescription(ICommand originalCommand);
			string GetToolTipText(ICommand originalCommand);
			System.Drawing.Icon GetSmallIcon(ICommand originalCommand);
			System.Drawing.Icon GetLargeIcon(ICommand originalCommand);
			bool GetEnabled(ICommand originalCommand);
			bool IsVisible(bool bContextMenu, ICommand originalCommand);
			string[] GetBatchCommand(ICommand originalCommand);
			void ExecuteBatch(string[] arguments, ICommand originalCommand);
		}

		[ReleasedInterface]
		public interface ICustomizedListCommand : ICustomizedCommand
		{
			string[] GetSubcommands(IListCommand originalCommand);
			string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu, IListCommand originalCommand);
		}
		/// <summary>
		/// Base interfaces are repeated only for explicitness; this has no effect on the members.
		/// </summary>
		[ReleasedInterface]
		public interface ICustomizedListCommand2 : ICustomizedListCommand, ICustomizedCommand
		{
			System.Drawing.Icon[] GetSubcommandIcons(IListCommand2 originalCommand);
		}
		[ReleasedInterface]
		public interface ICustomizedListCommand3 : ICustomizedListCommand2, ICustomizedListCommand, ICustomizedCommand
		{
			int GetDefaultIndex(IListCommand4 originalCommand);
		}

		[ReleasedInterface]
		public interface ICustomizedStandardCommand : ICustomizedCommand
		{
			string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand);
		}

		[ReleasedInterface]
		public interface ICustomizedTextCommand : ICustomizedCommand
		{
			DropDownListStyle GetDropDownListStyle(ITextCommand originalCommand);
			string[] GetListItems(ITextCommand originalCommand);
			string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu, ITextCommand originalCommand);
		}
		
		[ReleasedInterface]
		public interface ICustomizedTextCommand2 : ICustomizedTextCommand, ICustomizedCommand
		{
			string GetCurrentText(ITextCommand3 originalCommand);
		}

		/// <summary>
		/// Member order fixes the numeric values; because the members are released, reordering them
		/// would change stored or compared values.
		/// </summary>
		public enum DropDownListStyle
		{
			[ReleasedEnumMember]
			None,
			[ReleasedEnumMember]
			DropDown,
			[ReleasedEnumMember]
			DropDownList,
			// The drop-down shown as a context menu (the HMI project wizard's application list, 504).
			ContextMenu = 11650
		}

		[ReleasedInterface]
		public interface ICustomizedToggleCommand : ICustomizedCommand
		{
			bool GetRadioCheck(IToggleCommand originalCommand);
			bool GetChecked(IToggleCommand originalCommand);
			string[] CreateBatchArguments(bool bInvokedByContextMenu, IToggleCommand originalCommand);
		}
	}

	[ReleasedInterface]
	public interface ICommandLineManager
	{
		string[] Subjects { get;}

		/// <summary>
		/// The early switches and options are registered before the rest, so they can be read
		/// before all components are loaded.
		/// </summary>
		void Initialize(System.Collections.Generic.IEnumerable<Commands.ICommandLineSwitchDescription> earlySwitches, 
			System.Collections.Generic.IEnumerable<Commands.ICommandLineOptionDescription> earlyOptions);
		List<string> CreateCommandLineInfoCache();

		List<Commands.ICommandLineSwitchDescription> Switches { get;}
		List<Commands.ICommandLineOptionDescription> Options { get;}

		bool HasSwitch(string stName);
		string GetOption(string stName);
		/// <summary>
		/// Conversion to T is left to the implementation.
		/// </summary>
		T GetOption<T>(string stName);
	}
}
