/*
 * Event-argument classes carry a command's guid, command object, customized command and batch
 * arguments to the command manager's execution and query events, and they add per-event state: a
 * first-wins cancellation exception, an outcome exception and cancel flag, a display-message flag,
 * and one-way disable or hide votes. A second group is the batch exception hierarchy, whose
 * Message overrides fill a localized resource string with the batch command joined by spaces plus
 * the numbers or texts stored at construction. The last group declares customizer interfaces that
 * mirror the ICustomizedCommand family but also receive the original command's guid and return an
 * out bHandled flag.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
	/// <summary>
	/// Values are set once in the constructor and exposed read-only; nothing is null-checked, so
	/// command, customized command and batch arguments may each be null, and the query subclasses
	/// always pass null arguments.
	/// </summary>
	[ReleasedClass] 
 	public abstract class AbstractCommandExecutionEventArgs : EventArgs
	{
		private Guid _commandGuid = Guid.Empty;
		private PELTELOR.ElreVia.Core.Commands.ICommand _command;
		private PELTELOR.ElreVia.Core.Commands.ICustomizedCommand _customizedCommand;
		private string[] _batchArguments;

		public AbstractCommandExecutionEventArgs(Guid commandGuid, PELTELOR.ElreVia.Core.Commands.ICommand command,
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand, string[] batchArguments)
		{
			_commandGuid = commandGuid;
			_command = command;
			_customizedCommand = customizedCommand;
			_batchArguments = batchArguments;
		}

		public System.Guid CommandGuid 
		{
			get
			{
				return _commandGuid;
			}
		}

		public PELTELOR.ElreVia.Core.Commands.ICommand Command 
		{
			get
			{
				return _command;
			}
		}

		public PELTELOR.ElreVia.Core.Commands.ICustomizedCommand CustomizedCommand
		{
			get
			{
				return _customizedCommand;
			}
		}

		/// <summary>
		/// Returns the stored array reference itself, so a handler that changes an element changes
		/// what every later handler and the caller see.
		/// </summary>
		public string[] BatchArguments 
		{
			get
			{
				return _batchArguments;
			}
		}
	}

	[ReleasedClass] 
	public class CommandExceptionEventArgs : CommandExecutedEventArgs
	{
		private bool _bDisplayMessage = false;

		public CommandExceptionEventArgs(Guid commandGuid, PELTELOR.ElreVia.Core.Commands.ICommand command,
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand, string[] batchArguments, 
			Exception exception,
			bool bExecutionCancelled)
			: base(commandGuid, command, customizedCommand, batchArguments, 
			exception, bExecutionCancelled)
		{
			// The type is matched by its full name string, not by a type reference, so only that
			// exact type counts as silent and a subclass of it still shows a message; a null
			// exception also gives DisplayMessage true.
			bool bIsSilent = exception != null && exception.GetType().FullName == "PELTELOR.ElreVia.Core.Objects.SilentOperationCancelledException";
			_bDisplayMessage = !bIsSilent;
		}

		public bool DisplayMessage
		{
			get { return _bDisplayMessage; }
		}

		/// <summary>
		/// One-way: nothing sets the flag back to true, so once any handler suppresses the message
		/// it stays suppressed for the rest of the event.
		/// </summary>
		public void SuppressMessage()
		{
			_bDisplayMessage = false;
		}
	}

	/// <summary>
	/// Exception and the cancel flag are stored independently, so a receiver may see an exception
	/// with or without cancellation and must check both.
	/// </summary>
	[ReleasedClass] 
	public class CommandExecutedEventArgs : AbstractCommandExecutionEventArgs
	{
		private Exception _exception = null;
		private bool _bExecutionCancelled = false;

		public CommandExecutedEventArgs(Guid commandGuid, PELTELOR.ElreVia.Core.Commands.ICommand command,
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand, string[] batchArguments, 
			Exception exception, 
			bool bExecutionCancelled)
			: base(commandGuid, command, customizedCommand, batchArguments)
		{
			_exception = exception;
			_bExecutionCancelled = bExecutionCancelled;
		}

		public Exception Exception
		{
			get 
			{
				return _exception;
			}
		}

		/// <summary>
		/// Indicates whether the command was cancelled by a CommandExecuting event handler.
		/// </summary>
		public bool ExcecutionCancelled
		{
			get { return _bExecutionCancelled;}
		}
	}


	/// <summary>
	/// Contains event data of a CommandExecuting event.
	/// </summary>
	[ReleasedClass] 
	public class CommandExecutingEventArgs : AbstractCommandExecutionEventArgs
	{
		/// <summary>
		/// Stays null until Cancel is called, so a non-null Exception is the only sign that a
		/// CommandExecuting handler cancelled.
		/// </summary>
		private Exception _exception = null;

		public CommandExecutingEventArgs(Guid commandGuid, PELTELOR.ElreVia.Core.Commands.ICommand command,
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand, 
			string[] batchArguments)
			: base (commandGuid, command, customizedCommand, batchArguments )
		{
		}

		public Exception Exception
		{
			get { return _exception; }
		}

		/// <summary>
		/// Cancels the execution.
		/// </summary>
		/// <param name="exception">Exception object specifying the cancellation reason.</param>
		public void Cancel(Exception exception)
		{
			// Rejecting null keeps the rule that cancellation is always recorded as a non-null
			// exception; a null here would otherwise be indistinguishable from not cancelled.
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}

			// First cancellation wins: if handler A cancels with e1 and handler B later with e2,
			// Exception stays e1 and e2 is dropped without error.
			if (_exception == null)
			{
				_exception = exception;
			}
		}
	}

	/// <summary>
	/// Carries no batch arguments; handlers of the enabled query can only vote to disable, never to
	/// re-enable.
	/// </summary>
	[ReleasedClass] 
	public class QueryCommandEnabledEventArgs : AbstractCommandExecutionEventArgs
	{
		public QueryCommandEnabledEventArgs(
			Guid commandGuid, 
			PELTELOR.ElreVia.Core.Commands.ICommand command, 
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand)
			: base(commandGuid, command, customizedCommand, null)
		{
			// Starts as enabled; SetWillBeDisabled flips it and nothing flips it back, so one
			// handler's vote is final.
			this.WillBeDisabled = false;
		}

		public bool WillBeDisabled { get; private set; }

		public void SetWillBeDisabled()
		{
			this.WillBeDisabled = true;
		}
	}

	/// <summary>
	/// ContextMenu records whether the visibility query comes from a context menu about to open, so
	/// handlers can hide a command there only.
	/// </summary>
	[ReleasedClass] 
	public class QueryCommandVisibleEventArgs : AbstractCommandExecutionEventArgs
	{
		public QueryCommandVisibleEventArgs(
			Guid commandGuid,
			PELTELOR.ElreVia.Core.Commands.ICommand command,
			PELTELOR.ElreVia.Core.Commands.ICustomizedCommand customizedCommand,
			bool contextMenu)
			: base(commandGuid, command, customizedCommand, null)
		{
			this.ContextMenu = contextMenu;
			// Starts visible; SetWillBeHidden is one-way like the enabled query's vote.
			this.WillBeHidden = false;
		}

		public bool ContextMenu { get; private set; }
		public bool WillBeHidden { get; private set; }

		public void SetWillBeHidden()
		{
			this.WillBeHidden = true;
		}
	}
}

namespace PELTELOR.ElreVia.Core.Commands
{
	/// <summary>
	/// Base class of all exceptions concerning the batch language.
	/// </summary>
    [ReleasedClass]
	public abstract class BatchException : ApplicationException
	{
		/// <summary>
		/// May be null; GetBatchCommandString then returns null, which string.Format renders as
		/// empty text in the messages.
		/// </summary>
		private string[] _batchCommand;
		
		public BatchException(string[] batchCommand)
		{
			_batchCommand = batchCommand;
		}

		public string[] BatchCommand
		{
			get
			{
				return _batchCommand;
			}
		}

		/// <summary>
		/// Formats a message string according to the arguments and with the help of 
		/// a resource file.
		/// </summary>
		protected string FormatMessage(params object[] args)
		{
			// A new ResourceManager is built on every call from the Resources type's name and
			// assembly, and the key is the runtime class's simple name, so a subclass needs a
			// resource entry named exactly like itself; with no entry, GetString returns null and
			// String.Format throws ArgumentNullException. The lookup uses the current UI culture,
			// not Resources.Culture.
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ELREVIA.Commands.Properties.Resources));
			string resource = rm.GetString(this.GetType().Name);
			return String.Format(resource, args);		
		}

		/// <summary>
		/// Returns a string of the batch command. For instance, arguments "a", "b", "c" 
		/// produce the string "a b c".
		/// </summary>
		protected string GetBatchCommandString()
		{
			if (_batchCommand == null)
			{
				return null;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < _batchCommand.Length; ++i)
			{
				// A space goes before every token but the first, so {"x"} gives "x", an empty
				// array gives "", and a null token adds nothing but keeps its separator.
				if (i > 0)
				{
					sb.Append(' ');
				}
				sb.Append(_batchCommand[i]);
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// This exception is thrown when a command tried to be batch-executed raised an exception.
	/// </summary>
	[ReleasedClass] 
	public class BatchExecutionException : BatchException
	{
		/// <summary>
		/// Free text giving why the batch-executed command failed; it becomes the second format
		/// argument of Message.
		/// </summary>
		private string _stReason;

		public BatchExecutionException(string[] batchCommand, string stReason)
			: base(batchCommand)
		{
			_stReason = stReason;
		}

		public string Reason
		{
			get { return _stReason; }
		}

		public override string Message
		{
			get
			{
				// The resource string receives the joined batch command as argument 0 and the
				// reason as argument 1; this reads Resources directly, so Resources.Culture
				// applies, unlike FormatMessage.
				return string.Format(
					ELREVIA.Commands.Properties.Resources.BatchExecutionException, 
					GetBatchCommandString(), 
					_stReason);
			}
		}
	}

	/// <summary>
	/// This exception is thrown when a batch command could not be executed by itself because
	/// it must be executed within a dropped-down command.
	/// </summary>
	[ReleasedClass] 
	public class BatchInteractiveException : BatchException
	{
		
		/// <summary>
		/// Carries only the batch command; Message formats the interactive resource string with the
		/// joined command as its single argument.
		/// </summary>
		public BatchInteractiveException(string[] batchCommand)
			: base(batchCommand)
		{
		}

		public override string Message
		{
			get
			{
				return string.Format(
					ELREVIA.Commands.Properties.Resources.BatchInteractiveException, 
					this.GetBatchCommandString());
			}
		}
	}

	/// <summary>
	/// This exception is thrown when the command name in a batch command is followed by 
	/// too less arguments.
	/// </summary>
	[ReleasedClass] 
	public class BatchTooFewArgumentsException : BatchException
	{
		private int _nArgsFound;
		private int _nArgsRequired;

		public BatchTooFewArgumentsException(string[] batchCommand, int nArgsFound, 
			int nArgsRequired)
			: base(batchCommand)
		{
			_nArgsFound = nArgsFound;
			_nArgsRequired = nArgsRequired;
		}

		public int ArgsFound
		{
			get { return _nArgsFound; }
		}

		public int ArgsRequired
		{
			get { return _nArgsRequired; }
		}

		public override string Message
		{
			get
			{
				// Only the joined command and the required count are formatted: for {"open","x"}
				// with 2 required, arguments are "open x" and 2; ArgsFound is reachable only
				// through its property.
				return String.Format(
					ELREVIA.Commands.Properties.Resources.BatchTooFewArgumentsException,
					GetBatchCommandString(),
					_nArgsRequired);
			}
		}
	}

	/// <summary>
	/// This exception is thrown when the command name in a batch command is followed by 
	/// too much arguments.
	/// </summary>
	[ReleasedClass] 
	public class BatchTooManyArgumentsException : BatchException
	{
		private int _nArgsFound;
		private int _nArgsRequired;

		public BatchTooManyArgumentsException(string[] batchCommand, int nArgsFound, 
			int nArgsRequired)
			: base(batchCommand)
		{
			_nArgsFound = nArgsFound;
			_nArgsRequired = nArgsRequired;
		}

		public int ArgsFound
		{
			get { return _nArgsFound; }
		}

		public int ArgsRequired
		{
			get { return _nArgsRequired; }
		}

		public override string Message
		{
			get
			{
				// Same argument order as the too-few case: joined command, then required count;
				// the found count is not part of the message.
				return String.Format(
					ELREVIA.Commands.Properties.Resources.BatchTooManyArgumentsException,
					GetBatchCommandString(),
					_nArgsRequired);
			}
		}
	}

	/// <summary>
	/// This exception is thrown when the command name in a batch command is followed by 
	/// an argument of wrong type, like a string instead of an integer or vice versa.
	/// </summary>
	[ReleasedClass] 
	public class BatchWrongArgumentTypeException : BatchException
	{
		private int _nArgIndex;		
		private string _stRequiredType;

		public BatchWrongArgumentTypeException(string[] batchCommand, 
			int nArgIndex, string stRequiredType)
			: base(batchCommand)
		{
			_nArgIndex = nArgIndex;
			_stRequiredType = stRequiredType;
		}

		public int ArgIndex
		{
			get { return _nArgIndex; }
		}

		public string RequiredType
		{
			get { return _stRequiredType; }
		}

		public override string Message
		{
			get
			{
				// Formats three arguments in order: joined command, the argument index as stored
				// by the thrower, and the required type name text.
				return string.Format(
					ELREVIA.Commands.Properties.Resources.BatchWrongArgumentTypeException,
					GetBatchCommandString(),
					_nArgIndex,
					_stRequiredType);
			}
		}
	}
}

namespace ELREVIA.Commands
{
    /// <summary>
    /// Each method receives the original command and its guid and must assign bHandled before
    /// returning, as C# requires for out parameters; the return value of a non-void method is
    /// paired with that flag.
    /// </summary>
    [ReleasedInterfaceAttribute]
	public interface ICommandsCustomizer
	{
		void AddedToUI(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		void RemovedFromUI(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand,
			System.Guid guidOriginalCommand, out bool bHandled);
		Guid GetCategory(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string GetName(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string GetDescription(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string GetToolTipText(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		System.Drawing.Icon GetSmallIcon(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		System.Drawing.Icon GetLargeIcon(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		bool GetEnabled(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		bool IsVisible(bool bContextMenu, PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string[] GetBatchCommand(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		void ExecuteBatch(string[] arguments, PELTELOR.ElreVia.Core.Commands.ICommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
	}

	/// <summary>
	/// Parameter types rise with the feature: icons take IListCommand2 and the default index takes
	/// IListCommand4, matching the list command interface levels that add those members.
	/// </summary>
	[ReleasedInterfaceAttribute]
	public interface IListCommandsCustomizer : ICommandsCustomizer
	{
		string[] GetSubcommands(PELTELOR.ElreVia.Core.Commands.IListCommand originalCommand, 
			Guid guidOriginalCommand, out bool bHandled);
		string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu, 
			PELTELOR.ElreVia.Core.Commands.IListCommand originalCommand, System.Guid guidOriginalCommand, 
			out bool bHandled);
		System.Drawing.Icon[] GetSubcommandIcons(PELTELOR.ElreVia.Core.Commands.IListCommand2 originalCommand, 
			Guid guidOriginalCommand, out bool bHandled);
		int GetDefaultIndex(PELTELOR.ElreVia.Core.Commands.IListCommand4 originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
	}

	/// <summary>
	/// Adds only batch-argument creation for standard commands, with the context-menu flag passed
	/// through.
	/// </summary>
	[ReleasedInterfaceAttribute]
	public interface IStandardCommandsCustomizer : ICommandsCustomizer
	{
		string[] CreateBatchArguments(bool bInvokedByContextMenu, 
			PELTELOR.ElreVia.Core.Commands.IStandardCommand originalCommand, System.Guid guidOriginalCommand, 
			out bool bHandled);
	}

	/// <summary>
	/// GetCurrentText takes ITextCommand3 because only that level exposes CurrentText; the other
	/// members take the base text command.
	/// </summary>
	[ReleasedInterfaceAttribute]
	public interface ITextCommandsCustomizer : ICommandsCustomizer
	{
		PELTELOR.ElreVia.Core.Commands.DropDownListStyle GetDropDownListStyle(PELTELOR.ElreVia.Core.Commands.ITextCommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string[] GetListItems(PELTELOR.ElreVia.Core.Commands.ITextCommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu, 
			PELTELOR.ElreVia.Core.Commands.ITextCommand originalCommand, System.Guid guidOriginalCommand, out bool bHandled);
		string GetCurrentText(PELTELOR.ElreVia.Core.Commands.ITextCommand3 originalCommand,
			Guid guidOriginalCommand, out bool bHandled);
	}
	
	/// <summary>
	/// Radio-check and checked state come with the same original command and guid as the
	/// batch-argument creation, each with its own bHandled flag.
	/// </summary>
	[ReleasedInterfaceAttribute]
	public interface IToggleCommandsCustomizer : ICommandsCustomizer
	{
		bool GetRadioCheck(PELTELOR.ElreVia.Core.Commands.IToggleCommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		bool GetChecked(PELTELOR.ElreVia.Core.Commands.IToggleCommand originalCommand, 
			System.Guid guidOriginalCommand, out bool bHandled);
		string[] CreateBatchArguments(bool bInvokedByContextMenu, 
			PELTELOR.ElreVia.Core.Commands.IToggleCommand originalCommand, System.Guid guidOriginalCommand, 
			out bool bHandled);
	}
}
