// Stand-in for the IDE platform's command manager (the host that loads the plug-in parts is not
// rebuilt): the engine hands it out; it knows the command plug-ins of the loaded parts by their type
// guids and groups them by category, and runs a command by its guid with its batch arguments (the
// UI's handlers first ask the command for them). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   public static class EngineCommandManager
   {
      extension(IEngine engine)
      {
         /// <summary>
         /// The command manager of the engine: the system instance of ICommandManager.
         /// </summary>
         public ICommandManager CommandManager => ComponentManager.Singleton.GetSystemInstance<ICommandManager>();
      }
   }

   [SystemInterface("PELTELOR.ElreVia.Core.ICommandManager")]
   public sealed class HostCommandManager : ICommandManager2
   {
      private readonly Dictionary<Guid, ICommand> _commands = new Dictionary<Guid, ICommand>();
      private readonly Dictionary<Guid, ICommandCategory> _categories = new Dictionary<Guid, ICommandCategory>();

      /// <summary>
      /// Creates each command and category plug-in class of the loaded parts once.
      /// </summary>
      private void Load()
      {
         foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
         {
            Type[] types;
            try
            {
               types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
               types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types.Where(t => t.IsClass && !t.IsAbstract && (typeof(ICommand).IsAssignableFrom(t) || typeof(ICommandCategory).IsAssignableFrom(t))))
            {
               TypeGuidAttribute typeGuid = (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
               if (typeGuid == null || _commands.ContainsKey(typeGuid.Guid) || _categories.ContainsKey(typeGuid.Guid))
                  continue;
               object instance = ComponentManager.Singleton.CreateInstance(typeGuid.Guid);
               if (instance is ICommand)
                  _commands.Add(typeGuid.Guid, (ICommand)instance);
               else
                  _categories.Add(typeGuid.Guid, (ICommandCategory)instance);
            }
         }
      }

      public ICommandCategory[] Categories
      {
         get
         {
            Load();
            return _categories.Values.ToArray();
         }
      }

      public ICommandCategory GetCategory(Guid categoryGuid)
      {
         Load();
         ICommandCategory category;
         return _categories.TryGetValue(categoryGuid, out category) ? category : null;
      }

      public ICommand[] Commands
      {
         get
         {
            Load();
            return _commands.Values.ToArray();
         }
      }

      public ICommand GetCommand(Guid commandGuid)
      {
         Load();
         ICommand command;
         return _commands.TryGetValue(commandGuid, out command) ? command : null;
      }

      public ICommand[] GetCommands(Guid categoryGuid)
      {
         Load();
         return _commands.Values.Where(c => c.Category == categoryGuid).ToArray();
      }

      /// <summary>Raised by no command here: the stand-in runs no command from a menu.</summary>
      public event EventHandler<CommandExecutingEventArgs> CommandExecuting;

      public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

      /// <summary>Runs the command with the arguments; a guid of no loaded command is refused.</summary>
      public void ExecuteCommand(Guid commandGuid, params string[] batchArguments)
      {
         ICommand command = GetCommand(commandGuid);
         if (command == null)
            throw new ArgumentException("No command has the guid " + commandGuid, nameof(commandGuid));
         command.ExecuteBatch(batchArguments);
      }

      // The handlers of the four command kinds: the command makes its batch arguments; none (null) means it does not run.
      public void ExecuteStandardCommand(Guid commandGuid, bool bInvokedByContextMenu)
      {
         var command = (IStandardCommand)GetCommand(commandGuid);
         ExecuteIfArguments(commandGuid, command is IStandardCommand2 command2 ? command2.CreateBatchArguments(bInvokedByContextMenu) : command.CreateBatchArguments());
      }

      public void ExecuteToggleCommand(Guid commandGuid, bool bInvokedByContextMenu)
      {
         var command = (IToggleCommand)GetCommand(commandGuid);
         ExecuteIfArguments(commandGuid, command is IToggleCommand2 command2 ? command2.CreateBatchArguments(bInvokedByContextMenu) : command.CreateBatchArguments());
      }

      public void ExecuteListCommand(Guid commandGuid, int nIndex, bool bInvokedByContextMenu)
      {
         var command = (IListCommand)GetCommand(commandGuid);
         ExecuteIfArguments(commandGuid, command is IListCommand2 command2 ? command2.CreateBatchArguments(nIndex, bInvokedByContextMenu) : command.CreateBatchArguments(nIndex));
      }

      public void ExecuteTextCommand(Guid commandGuid, string stText, bool bInvokedByContextMenu)
      {
         var command = (ITextCommand)GetCommand(commandGuid);
         ExecuteIfArguments(commandGuid, command is ITextCommand2 command2 ? command2.CreateBatchArguments(stText, bInvokedByContextMenu) : command.CreateBatchArguments(stText));
      }

      private void ExecuteIfArguments(Guid commandGuid, string[] batchArguments)
      {
         if (batchArguments != null)
            ExecuteCommand(commandGuid, batchArguments);
      }

      public ICommand GetBatchCommand(string[] tokens)
      {
         Load();
         return _commands.Values.FirstOrDefault(c => c.BatchCommand != null && c.BatchCommand.Length <= tokens.Length && c.BatchCommand.SequenceEqual(tokens.Take(c.BatchCommand.Length), StringComparer.OrdinalIgnoreCase));
      }
   }
}
