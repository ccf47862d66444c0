using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Presenter;


namespace Lanrovel.Motion.Implementations.Presenter
{
	/// <summary>
	/// CommandManager is used to maintain a list of commands, the associations between commands and views and commands and handlers.
	/// </summary>
	public class CommandManager : ICommandManager, IManager
	{
		/// <summary>
		/// The command map.
		/// </summary>
		private readonly Dictionary<CommandContext2, IView> commandMap;


		/// <summary>
		/// Initializes a new instance of the <see cref="CommandManager"/> class.
		/// </summary>
		public CommandManager()
		{
			this.commandMap = new Dictionary<CommandContext2, IView>();
		}

		#region Public Events

		/// <summary>
		/// Fires when commands have been added or removed from the manager.
		/// </summary>
		public event EventHandler<CommandCollectionChangedEventArgs> CommandCollectionChanged;

		#endregion

		#region Interface Methods

		/// <summary>
		/// Method for the CommandManager to get initialized.
		/// </summary>
		/// <param name="session">
		/// IPresenterSessionBase that has been used to initialize this interface.
		/// </param>
		public void Initialize(IPresenterSession session)
		{
			// Typically, we will do little to nothing here.
		}

		/// <summary>
		/// Associates the given command with the given view and adds it.
		/// </summary>
		/// <param name="command">
		/// Command that should be added.
		/// </param>
		/// <param name="view">
		/// View that should be associated with the command.
		/// </param>
		/// <returns>
		/// The command added.
		/// </returns>
		public CommandContext2 RegisterCommand(CommandContext2 command, IView view)
		{
			// Dictionary.Add throws when the same command is registered twice, so a command cannot
			// be moved to a second view this way.
			this.commandMap.Add(command, view);

			if (this.CommandCollectionChanged != null)
			{
				this.CommandCollectionChanged(
				                              this,
				                              new CommandCollectionChangedEventArgs
				                              {
				                              Command = command
				                              });
			}

			return command;
		}

		/// <summary>
		/// Get the View related to a command.
		/// </summary>
		/// <param name="command"> Command for which the related view should be got. </param>
		/// <returns> IView which is associated to input command. </returns>
		public IView GetRelatedView(CommandContext2 command)
		{
			IView view = null;

			// A null or unregistered command gives null rather than throwing.
			if (command != null && this.commandMap.ContainsKey(command))
			{
				view = this.commandMap[command];
			}

			return view;
		}

		public CommandContext2 GetCommand(string commandName, string viewName)
		{
			CommandContext2 command = null;

			if (!string.IsNullOrEmpty(commandName) && !string.IsNullOrEmpty(viewName))
			{
				// When nothing matches, FirstOrDefault returns a default pair whose Key is null,
				// so the result is null. A registered null view makes the ViewName access throw.
				command =
				this.commandMap
				    .Select(x => x)
				    .FirstOrDefault(x => x.Key.Name == commandName && x.Value.ViewName == viewName)
				    .Key;
			}

			return command;
		}

		/// <summary>
		/// Returns null for a null or empty name, but an empty sequence when the name is valid and
		/// nothing matches. The query is lazy, so it reflects the map at enumeration time.
		/// </summary>
		public IEnumerable<CommandContext2> GetGenericCommands(string commandName)
		{
			if (!string.IsNullOrEmpty(commandName))
			{
				var commands =
				this.commandMap
				    .Select(x => x.Key)
				    .Where(x => x.Name == commandName && x.CommandType==CommandType.Generic);
				return commands;
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Fires the <see cref="CommandCollectionChanged"/> event if there are listeners for it.
		/// </summary>
		/// <param name="command">
		/// Command that has been added or removed.
		/// </param>
		private void FireCommandCollectionChanged(CommandContext2 command)
		{
			// Same notification as RegisterCommand raises inline.
			if (this.CommandCollectionChanged != null)
			{
				this.CommandCollectionChanged(
				                              this,
				                              new CommandCollectionChangedEventArgs
				                              {
				                              Command = command
				                              });
			}
		}
	}
}
